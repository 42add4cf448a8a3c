/*
 * Resolves and creates the app's save directories. In the editor it uses a Temps folder beside the
 * project, and elsewhere it uses persistentDataPath. InitPath creates the Config folder under that
 * root, so it must run before config files are written there.
 */
using System;
using System.IO;
using UnityEngine;

public class PathHelper
{

    #region Directory

    public static string ConfigDirectory = "Config";
    #endregion

    public static void InitPath()
    {
        if (Application.isEditor)
        {
            if (!Directory.Exists(Application.streamingAssetsPath))
            {
                Directory.CreateDirectory(Application.streamingAssetsPath);
            }
        }

        if (!Directory.Exists(GetConfigPath()))
        {
            Directory.CreateDirectory(GetConfigPath());
        }
    }

    public static string GetConfigPath()
    {
        // In a build this resolves to persistentDataPath + "/Config/". In the editor it resolves
        // to dataPath + "/../Temps/Config/".
        return GetSaveDirectory() + ConfigDirectory + "/";
    }

    public static string GetSaveDirectory()
    {
        string savePath;
        if (Application.isEditor)
        {
            savePath = Application.dataPath + "/../Temps/";
        }
        else
        {
            savePath = Application.persistentDataPath + "/";
        }

        return savePath;
    }

    public static string AddFileProtocol(string path)
    {
        string head = string.Empty;
        // Paths under streamingAssetsPath are returned unchanged, and every other path gets
        // GlobalConst.FileProtocolAndroid prepended.
        if (path.StartsWith(Application.streamingAssetsPath))
        {
            head = string.Empty;
        }
        else
        {
            head = GlobalConst.FileProtocolAndroid;
        }
        return head + path;
    }
}
