using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts an exam's quiz: loads the exam's levelresources bundle (the quiz loads its questions and
/// art through it) and then the quiz scene.
/// </summary>
public class ExamSceneHelper
{
    /// <summary>The lesson (scene id) the exam belongs to; its score is saved against it.</summary>
    public static int LevelId;

    /// <summary>The exam (test id) being played.</summary>
    public static int ItemId;

    private static AssetBundle bundle;

    public static void LoadScene(string sceneName)
    {
        if (bundle != null)
        {
            bundle.Unload(false);
        }
        bundle = AssetBundle.LoadFromFile(ExamListResService.getInstance().GetAssetBundleFilePath(ItemId, "levelresources"));
        SceneManager.LoadScene(sceneName);
    }
}
