using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scenes built into the app (not the downloaded level scenes); with no name it goes
/// home to MainScene.
/// </summary>
public class PackageSceneHelper
{
    public static string MainSceneName = "MainScene";

    public static void LoadScene()
    {
        LoadScene(MainSceneName);
    }

    /// <summary>
    /// isAsync loads in the background (on GameManager), leaving the current scene up meanwhile.
    /// </summary>
    public static void LoadScene(string sceneName, bool isAsync = false)
    {
        if (isAsync)
        {
            GameManager.Instance.StartCoroutine(LoadSceneAsync(sceneName));
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    public static void LoadMainScene()
    {
        LoadScene(MainSceneName);
    }

    private static System.Collections.IEnumerator LoadSceneAsync(string sceneName)
    {
        yield return SceneManager.LoadSceneAsync(sceneName);
    }
}
