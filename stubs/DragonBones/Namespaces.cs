// Stands in for the two renamed copies of the DragonBones Unity runtime (namespaces DragonBonesDORSAVIK and DragonBonesQPX), thin types over the shared DragonBones stand-in.
namespace DragonBonesDORSAVIK
{
    public class EventObject : DragonBones.EventObject { }
    public class UnityArmatureComponent : DragonBones.UnityArmatureComponentBase<EventObject> { }
    public class UnityFactory : DragonBones.UnityFactory { }
}

namespace DragonBonesQPX
{
    public class EventObject : DragonBones.EventObject { }
    public class UnityArmatureComponent : DragonBones.UnityArmatureComponentBase<EventObject> { }
}
