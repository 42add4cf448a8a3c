// The scene and prefab table entries of the exam list and the maths quiz.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterExam()
        {
        }

        /// <summary>An exam's scene_1 is the quiz: it comes after the exam's bundle was loaded. Builds it and answers true then.</summary>
        static bool QuizScene(GameObject camera)
        {
            string bundle = AssetBundle.Loaded.LastOrDefault();
            if (bundle == null || !bundle.Replace('\\', '/').Contains("/Exam/")) return false;
            return true;
        }
    }
}
