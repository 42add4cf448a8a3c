using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The server's last-update times of its lists (CacheTime), kept with the local copies' times in a
/// config file, so a list is fetched again only when the server's time has moved past the local one.
/// </summary>
public class CacheTimeService
{
    private static CacheTimeService _instance;

    protected string ConfigName = "CacheTime";

    private CacheTimeInfo cacheTime;

    public static CacheTimeService getInstance()
    {
        if (_instance == null)
        {
            _instance = new CacheTimeService();
        }
        return _instance;
    }

    private string GetConfigPath()
    {
        return PathHelper.GetConfigPath() + ConfigName + ".txt";
    }

    /// <summary>
    /// Read from the config file on first use; a missing file gives all times 0.
    /// </summary>
    public CacheTimeInfo CacheTime
    {
        get
        {
            if (cacheTime == null)
            {
                string text = FileUtil.LoadFile(GetConfigPath());
                if (!string.IsNullOrEmpty(text))
                {
                    cacheTime = JsonUtility.FromJson<CacheTimeInfo>(text);
                }
                if (cacheTime == null)
                {
                    cacheTime = new CacheTimeInfo();
                }
            }
            return cacheTime;
        }
    }

    public void SaveConfig()
    {
        FileUtil.WriteToFile(JsonUtility.ToJson(CacheTime), GetConfigPath(), true);
    }

    /// <summary>
    /// Takes the server's times (the local times stay) and saves them; callback runs after the reply,
    /// whether or not it succeeded.
    /// </summary>
    public void RequestCacheTime(Action callback = null)
    {
        GameManager.Instance.StartCoroutine(GetCacheTime(delegate (bool isOk, CacheTimeInfo info)
        {
            if (isOk && info != null)
            {
                info.CopyApiValue(CacheTime);
                SaveConfig();
            }
            if (callback != null)
            {
                callback();
            }
        }));
    }

    protected virtual IEnumerator GetCacheTime(Action<bool, CacheTimeInfo> callback)
    {
        LevelDal dal = new LevelDal();
        return dal.GetCacheTime(callback);
    }
}
