// The scene and prefab table entries of the exam screens.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterExam()
        {
        }
    }
}
