using System.Collections.Generic;
using System.IO;

/// <summary>
/// The exams' packages (v1/test/package) and where they live on disk: the zip under Download/ and
/// one unzipped folder per exam under Exam/ (the levelresources bundle and Json/).
/// </summary>
public class ExamListResService : ListService<ModuleResInfo>
{
    private static ExamListResService _instance;

    public static ExamListResService getInstance()
    {
        if (_instance == null)
        {
            _instance = new ExamListResService();
            _instance.ConfigName = "ExamRes";
        }
        return _instance;
    }

    public ModuleResInfo GetResInfo(int itemId)
    {
        return GetInfo(itemId);
    }

    /// <summary>
    /// Takes the server's list; a package whose file (named by its MD5) is unchanged keeps its
    /// local download state.
    /// </summary>
    public void UpdateList(IList<ModuleResInfo> newList)
    {
        if (newList == null)
        {
            return;
        }
        foreach (ModuleResInfo info in newList)
        {
            ModuleResInfo old = GetResInfo(info.LevelId);
            if (old != null && old.LevelFile == info.LevelFile)
            {
                info.DownloadStatus = old.DownloadStatus == DownloadStatus.Downloading ? DownloadStatus.WaitDownload : old.DownloadStatus;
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

    public string GetItemPath(int itemId)
    {
        return PathHelper.GetSaveDirectory() + "Exam/" + itemId + "/";
    }

    public string GetAssetBundleFilePath(int itemId, string bundleName)
    {
        return GetItemPath(itemId) + bundleName;
    }

    public void CreateResPath(int itemId)
    {
        Directory.CreateDirectory(GetItemPath(itemId));
        Directory.CreateDirectory(PathHelper.GetSaveDirectory() + "Download/");
    }
}
