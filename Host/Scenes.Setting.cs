// The scene and prefab table entries of the setting screens.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterSetting()
        {
        }
    }
}
