// The scene and prefab table entries of the login screens.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterLogin()
        {
        }
    }
}
