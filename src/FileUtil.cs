using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Small file helpers for config files and downloaded packages.
/// </summary>
public class FileUtil
{
    /// <summary>
    /// The whole file as text, or null when it does not exist.
    /// </summary>
    public static string LoadFile(string path)
    {
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// <summary>
    /// Writes text to path, making its folder; overwrite false appends.
    /// </summary>
    public static void WriteToFile(string text, string path, bool overwrite)
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        if (overwrite)
        {
            File.WriteAllText(path, text);
        }
        else
        {
            File.AppendAllText(path, text);
        }
    }

    /// <summary>
    /// A package is saved under its MD5 as the file name ("md5.zip"); the check compares the MD5 of
    /// the file's bytes with that name. A missing file fails.
    /// </summary>
    public static bool CheckZipMd5(string path)
    {
        if (!File.Exists(path))
        {
            return false;
        }
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            string hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            return string.Equals(hash, Path.GetFileNameWithoutExtension(path), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Unzips a downloaded package into its folder and deletes the zip. Gives null when done, else
    /// the message to show (the zip is missing, or could not be unzipped and is deleted).
    /// </summary>
    public static string UnZip(string zipPath, string unZipPath)
    {
        if (!File.Exists(zipPath))
        {
            return "资源文件不存在，请重新下载";
        }
        try
        {
            ZipFile.ExtractToDirectory(zipPath, unZipPath, true);
        }
        catch (Exception e)
        {
            Debug.Log("unzip failed " + zipPath + " " + e.Message);
            File.Delete(zipPath);
            return "资源解压失败，请重新下载";
        }
        File.Delete(zipPath);
        return null;
    }
}
