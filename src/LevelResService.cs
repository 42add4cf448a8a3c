using System;
using System.Collections.Generic;

public enum LevelResType
{
    Game,
    Video,
}

/// <summary>
/// One package of a level (v1/res/package): the game zip or the video zip, and its local state.
/// </summary>
[Serializable]
public class LevelResInfo : ListItemInfo
{
    public int Id;

    public LevelResType Type;

    public string FileUrl;

    /// <summary>The zip's file name, "md5.zip", as FileUtil.CheckZipMd5 checks it.</summary>
    public string LevelFile;

    public string Md5;

    public int Size;

    public int Version;

    public string SavePath;

    public DownloadStatus DownloadStatus = DownloadStatus.WaitDownload;

    public bool IsUnZiped;

    public bool IsNoBgDownload;

    public override void JsonMap(LitJson.JsonData data)
    {
        Id = JsonDataConverter.GetInt(data, "id");
        LevelId = JsonDataConverter.GetInt(data, "scene_id");
        Type = JsonDataConverter.GetString(data, "type") == "video" ? LevelResType.Video : LevelResType.Game;
        FileUrl = JsonDataConverter.GetString(data, "file_url");
        LevelFile = JsonDataConverter.GetString(data, "file_name");
        Md5 = JsonDataConverter.GetString(data, "md5");
        Size = JsonDataConverter.GetInt(data, "size");
        Version = JsonDataConverter.GetInt(data, "version");
    }
}

/// <summary>
/// The levels' packages and where they live on disk: one folder per level (GetItemPath) holding
/// the unzipped game (Game/: the scene bundles and Game.dll) and video (Video/: lesson.mp4).
/// </summary>
public class LevelResService : ListService<LevelResInfo>
{
    private static LevelResService _instance;

    private int downloadCount;

    public static LevelResService getInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelResService();
            _instance.ConfigName = "LevelRes";
        }
        return _instance;
    }

    public LevelResInfo GetResInfo(int levelId, LevelResType type)
    {
        IList<LevelResInfo> list = GetList();
        if (list != null)
        {
            foreach (LevelResInfo info in list)
            {
                if (info.LevelId == levelId && info.Type == type)
                {
                    return info;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the server's list; a package whose MD5 is unchanged keeps its local download state.
    /// </summary>
    public void UpdateList(IList<LevelResInfo> newList)
    {
        if (newList == null)
        {
            return;
        }
        foreach (LevelResInfo info in newList)
        {
            LevelResInfo old = GetResInfo(info.LevelId, info.Type);
            if (old != null && old.Md5 == info.Md5)
            {
                info.DownloadStatus = old.DownloadStatus;
                info.IsUnZiped = old.IsUnZiped;
                info.IsNoBgDownload = old.IsNoBgDownload;
                info.SavePath = old.SavePath;
            }
        }
        SetList(newList);
    }

    /// <summary>
    /// Fetches the list when there is none or the server's resource cache time has moved.
    /// </summary>
    public void RequestResList()
    {
        IList<LevelResInfo> list = GetList();
        CacheTimeInfo cacheTime = CacheTimeService.getInstance().CacheTime;
        if (list != null && list.Count > 0 && cacheTime.LocalResTime != 0L && cacheTime.LocalResTime >= cacheTime.ResTime)
        {
            return;
        }
        LevelDal levelDal = new LevelDal();
        GameManager.Instance.StartCoroutine(levelDal.GetResList(delegate (bool isOk, string msg, IList<LevelResInfo> resList)
        {
            if (isOk)
            {
                CacheTimeInfo currCacheTime = CacheTimeService.getInstance().CacheTime;
                currCacheTime.LocalResTime = currCacheTime.ResTime;
                CacheTimeService.getInstance().SaveConfig();
                UpdateList(resList);
            }
        }));
    }

    public string GetDownloadSavePath(string levelFile)
    {
        return PathHelper.GetSaveDirectory() + "Download/" + levelFile;
    }

    public string GetItemPath(int levelId)
    {
        return PathHelper.GetSaveDirectory() + "Level/" + levelId + "/";
    }

    public string GetVideoPath(int levelId)
    {
        return GetItemPath(levelId) + "Video/";
    }

    public string GetGamePath(int levelId)
    {
        return GetItemPath(levelId) + "Game/";
    }

    /// <summary>The game folder of the level being played.</summary>
    public string GetGamePath()
    {
        return GetGamePath(LevelSceneHelper.LevelId);
    }

    public string GetAssetBundleFilePath(int levelId, string bundleName)
    {
        return GetGamePath(levelId) + bundleName;
    }

    public string GetDllFilePath(int levelId)
    {
        return GetGamePath(levelId) + "Game.dll";
    }

    /// <summary>Adds change to the count of level queues running and returns the new count.</summary>
    public int SetDownloadCount(int change)
    {
        downloadCount = Math.Max(0, downloadCount + change);
        return downloadCount;
    }

    public void ResetDownloadCount()
    {
        downloadCount = 0;
    }
}
