using System.IO;
using UnityEngine;

/// <summary>
/// Loads a level's resources by their path with its file extension ("audios/1/0.mp3"): from the
/// level's resource bundle when the level has one on disk, else from the app's Resources, where
/// the name is the path without the extension.
/// </summary>
public class ResourcesUtil
{
    private static string bundlePath;
    private static AssetBundle bundle;

    public static T Load<T>(string path) where T : Object
    {
        T asset = null;
        AssetBundle levelBundle = GetBundle();
        if (levelBundle != null)
        {
            asset = levelBundle.LoadAsset<T>(path);
        }
        if (asset == null)
        {
            int dot = path.LastIndexOf('.');
            asset = Resources.Load<T>(dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path);
        }
        return asset;
    }

    private static AssetBundle GetBundle()
    {
        string path = null;
        if (LevelSceneHelper.LevelId > 0)
        {
            path = LevelResService.getInstance().GetAssetBundleFilePath(LevelSceneHelper.LevelId, "levelresources");
        }
        else if (ExamSceneHelper.ItemId > 0)
        {
            path = ExamListResService.getInstance().GetAssetBundleFilePath(ExamSceneHelper.ItemId, "levelresources");
        }
        if (path != bundlePath)
        {
            if (bundle != null)
            {
                bundle.Unload(false);
            }
            bundle = null;
            bundlePath = path;
            if (path != null && File.Exists(path))
            {
                bundle = AssetBundle.LoadFromFile(path);
            }
        }
        return bundle;
    }
}
