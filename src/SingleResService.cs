using System.Collections.Generic;

/// <summary>
/// The single modules' packages (such as the fish bowl) and where they live on disk: one folder per
/// module (GetItemPath) holding its unzipped scene bundles and Game.dll.
/// </summary>
public class SingleResService : ListService<ModuleResInfo>
{
    private static SingleResService _instance;

    public static SingleResService getInstance()
    {
        if (_instance == null)
        {
            _instance = new SingleResService();
            _instance.ConfigName = "SingleRes";
        }
        return _instance;
    }

    public ModuleResInfo GetResInfo(int moduleId)
    {
        return GetInfo(moduleId);
    }

    /// <summary>
    /// Takes the server's list; a package whose MD5 is unchanged keeps its local download state.
    /// </summary>
    public void UpdateList(IList<ModuleResInfo> newList)
    {
        if (newList == null)
        {
            return;
        }
        foreach (ModuleResInfo info in newList)
        {
            ModuleResInfo old = GetInfo(info.LevelId);
            if (old != null && old.Md5 == info.Md5)
            {
                info.DownloadStatus = old.DownloadStatus;
                info.LocalVersion = old.LocalVersion;
                info.IsUnZiped = old.IsUnZiped;
                info.IsNoBgDownload = old.IsNoBgDownload;
                info.SavePath = old.SavePath;
            }
        }
        SetList(newList);
    }

    public string GetDownloadSavePath(string levelFile)
    {
        return PathHelper.GetSaveDirectory() + "Download/" + levelFile;
    }

    public string GetItemPath(int moduleId)
    {
        return PathHelper.GetSaveDirectory() + "Module/" + moduleId + "/";
    }

    public string GetAssetBundleFilePath(int moduleId, string bundleName)
    {
        return GetItemPath(moduleId) + bundleName;
    }

    public string GetDllFilePath(int moduleId)
    {
        return GetItemPath(moduleId) + "Game.dll";
    }
}
