// The scene and prefab table entries of the applist screens.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterAppList()
        {
        }
    }
}
