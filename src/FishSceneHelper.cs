using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the fish module: loads the module's scene bundle from its unzipped folder, then the scene.
/// </summary>
public class FishSceneHelper
{
    private static AssetBundle bundle;

    public static void LoadScene(string sceneName)
    {
        if (bundle != null)
        {
            bundle.Unload(false);
        }
        bundle = AssetBundle.LoadFromFile(SingleResService.getInstance().GetAssetBundleFilePath(FishModule.FishModuleId, sceneName));
        SceneManager.LoadScene(sceneName);
    }
}
