/*
 * A LevelQueue holds QueueItem steps, each a coroutine that records failure in Error instead of
 * throwing. Run waits on each step in turn; it stops at the first Error and raises OnQueueQuit, or
 * raises OnQueueComplete once every step has passed. Steps that fail through ResetRes put the
 * package back to WaitDownload and save through ActionSaveConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Runs a module's items (download, unzip, file checks) in order on the GameManager's coroutines;
/// the first item that fails stops the queue and reports its message through OnQueueQuit.
/// </summary>
public class LevelQueue
{
    public delegate void CompleteHandler(object sender, EventArgs e);

    public delegate void QuitHandler(object sender, MsgEventArgs e);

    public event CompleteHandler OnQueueComplete;

    public event QuitHandler OnQueueQuit;

    public int LevelId;

    private List<QueueItem> items = new List<QueueItem>();

    public void AddItem(QueueItem item)
    {
        items.Add(item);
    }

    public void Start()
    {
        // Start works on a copy and empties the list, so items added after Start belong to the
        // next run, and the same queue can be started again.
        List<QueueItem> list = new List<QueueItem>(items);
        items.Clear();
        GameManager.Instance.StartCoroutine(Run(list));
    }

    private IEnumerator Run(List<QueueItem> list)
    {
        foreach (QueueItem item in list)
        {
            // Unity runs the nested enumerator to its end before this loop resumes.
            yield return item.Run();
            if (item.Error != null)
            {
                if (OnQueueQuit != null)
                {
                    // A background step quits with a null message; its error text stays only in
                    // item.Error.
                    OnQueueQuit(this, new MsgEventArgs(item.IsBackground ? null : item.Error));
                }
                yield break;
            }
        }
        if (OnQueueComplete != null)
        {
            OnQueueComplete(this, EventArgs.Empty);
        }
    }
}

/// <summary>One step of a LevelQueue; Run sets Error when the step fails.</summary>
public abstract class QueueItem
{
    /// <summary>
    /// This is optional; when it is null, state changes stay in memory only.
    /// </summary>
    public Action ActionSaveConfig;

    public ModuleResInfo ResInfo;

    public bool IsBackground;

    /// <summary>
    /// Null means the step passed; LevelQueue checks it after Run ends.
    /// </summary>
    public string Error;

    protected QueueItem(ModuleResInfo resInfo, bool isBackground)
    {
        ResInfo = resInfo;
        IsBackground = isBackground;
    }

    public abstract IEnumerator Run();

    /// <summary>Marks the package as needing a new download, so the next tap fetches it again.</summary>
    protected void ResetRes(string error)
    {
        Error = error;
        ResInfo.DownloadStatus = DownloadStatus.WaitDownload;
        ResInfo.IsUnZiped = false;
        SaveConfig();
    }

    protected void SaveConfig()
    {
        if (ActionSaveConfig != null)
        {
            ActionSaveConfig();
        }
    }
}

/// <summary>Downloads the package to ResInfo.SavePath and checks its MD5.</summary>
public class DownloadQueueItem : QueueItem
{
    public string Msg;

    public DownloadQueueItem(ModuleResInfo resInfo, bool isBackground) : base(resInfo, isBackground)
    {
    }

    public override IEnumerator Run()
    {
        // With no network the step fails at once, without ResetRes, so the package keeps its
        // status.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Error = AppConst.NoNetworkAlertMsg;
            yield break;
        }
        ResInfo.DownloadStatus = DownloadStatus.Downloading;
        string tempPath = ResInfo.SavePath + ".tmp";
        // The body goes to a .tmp file first, so a failed download never replaces the file at
        // SavePath.
        using (UnityWebRequest request = new UnityWebRequest(ResInfo.FileUrl, UnityWebRequest.kHttpVerbGET, new DownloadHandlerFile(tempPath), null))
        {
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log("download failed " + ResInfo.FileUrl + " " + request.error);
                File.Delete(tempPath);
                // Msg names the package in the message; a null Msg adds nothing to the text.
                ResetRes(Msg + "下载失败，请检查网络后重试");
                yield break;
            }
        }
        File.Delete(ResInfo.SavePath);
        File.Move(tempPath, ResInfo.SavePath);
        // The MD5 is compared with the file name, so SavePath must end in the package's MD5, as in
        // "<md5>.zip".
        if (!FileUtil.CheckZipMd5(ResInfo.SavePath))
        {
            File.Delete(ResInfo.SavePath);
            ResetRes(Msg + "校验失败，请重新下载");
            yield break;
        }
        ResInfo.DownloadStatus = DownloadStatus.DownloadComplete;
        // Records the version that was just fetched.
        ResInfo.LocalVersion = ResInfo.Version;
        // A fresh zip always needs unzipping, even if an older folder exists.
        ResInfo.IsUnZiped = false;
        SaveConfig();
    }
}

/// <summary>Unzips the downloaded package into its folder unless that was done already.</summary>
public class UnZipResQueueItem : QueueItem
{
    private string zipPath;

    private string unZipPath;

    public UnZipResQueueItem(ModuleResInfo resInfo, bool isBackground, string zipPath, string unZipPath, string title = null) : base(resInfo, isBackground)
    {
        this.zipPath = zipPath;
        this.unZipPath = unZipPath;
    }

    public override IEnumerator Run()
    {
        // Both the flag and the folder are needed. If the folder is gone, unzipping runs again;
        // because the zip was deleted after the first unzip, it fails and resets the package.
        if (ResInfo.IsUnZiped && Directory.Exists(unZipPath))
        {
            yield break;
        }
        string error = FileUtil.UnZip(zipPath, unZipPath);
        if (error != null)
        {
            ResetRes(error);
            yield break;
        }
        ResInfo.IsUnZiped = true;
        SaveConfig();
    }
}

/// <summary>Checks that a file the module needs is on disk after unzipping.</summary>
public class FileExistQueueItem : QueueItem
{
    private string filePath;

    private string fileName;

    public FileExistQueueItem(ModuleResInfo resInfo, bool isBackground, string filePath, string fileName) : base(resInfo, isBackground)
    {
        this.filePath = filePath;
        this.fileName = fileName;
    }

    public override IEnumerator Run()
    {
        // A missing file fails the step through ResetRes, so the queue quits and the package goes
        // back to WaitDownload.
        if (!File.Exists(filePath))
        {
            ResetRes(fileName + "缺失，请重新下载");
        }
        yield break;
    }
}
