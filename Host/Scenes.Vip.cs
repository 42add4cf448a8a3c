// The scene and prefab table entries of the vip screens.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterVip()
        {
        }
    }
}
