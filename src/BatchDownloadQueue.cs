/*
 * Runs a level's package steps one after another (download, unzip, file checks) as a coroutine on
 * GameManager. Start hands a copy of the item list to Run along with a run number; Stop and any
 * later Start raise that number, so an older run ends after its current item without firing
 * events. All items share the level's LevelResInfo and call an optional save callback when they
 * change it. A failing item sets Error, and most failures also reset the package to WaitDownload
 * so the next attempt downloads it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public enum BatchItemType
{
    Download,
    UnZip,
    LoadRes,
    FileExist,
}

public enum BatchItemStatus
{
    Wait,
    Loading,
    Complete,
    Fail,
}

/// <summary>
/// Runs a level's items in order on the GameManager's coroutines; the first item that fails stops
/// the queue and reports its message through OnQueueQuit.
/// </summary>
public class BatchDownloadQueue
{
    /// <summary>
    /// Is passed to every event; the queue never sets it itself.
    /// </summary>
    public int LevelId;

    public event Action<int> OnQueueComplete;

    public event Action<int, string> OnQueueQuit;

    public event Action<int, BatchItemType, BatchItemStatus> OnUpdateStatus;

    private List<BatchItem> items = new List<BatchItem>();

    /// <summary>
    /// A generation counter: a running coroutine compares its own id with this value to know
    /// whether it has been superseded.
    /// </summary>
    private int runId;

    public void AddItem(BatchItem item)
    {
        items.Add(item);
    }

    public void Start()
    {
        runId++;
        // The copy lets AddItem and Stop change items while a run is looping, which would
        // otherwise break the foreach. Example: run 1 is active and Start is called again, so
        // runId becomes 2 and run 1 exits after its current item.
        GameManager.Instance.StartCoroutine(Run(runId, new List<BatchItem>(items)));
    }

    /// <summary>Ends a running queue (its events no longer fire) and removes its items.</summary>
    public void Stop()
    {
        runId++;
        // Items are cleared, so calling Start again without adding items completes at once and
        // fires OnQueueComplete.
        items.Clear();
    }

    private IEnumerator Run(int id, List<BatchItem> list)
    {
        foreach (BatchItem item in list)
        {
            UpdateStatus(item.ItemType, BatchItemStatus.Loading);
            // Reports Loading, then waits one frame before the item runs.
            yield return null;
            yield return item.Run();
            // The item has already run and may have changed ResInfo; a superseded run only skips
            // the status update and the events.
            if (id != runId)
            {
                yield break;
            }
            if (item.Error != null)
            {
                UpdateStatus(item.ItemType, BatchItemStatus.Fail);
                // Stop bumps runId and drops the remaining items, so the caller must add items
                // again before retrying.
                Stop();
                if (OnQueueQuit != null)
                {
                    // Background items quit with a null message, and the reason stays in
                    // item.Error.
                    OnQueueQuit(LevelId, item.IsBackground ? null : item.Error);
                }
                yield break;
            }
            UpdateStatus(item.ItemType, BatchItemStatus.Complete);
        }
        // A successful run also empties the list.
        items.Clear();
        if (OnQueueComplete != null)
        {
            OnQueueComplete(LevelId);
        }
    }

    private void UpdateStatus(BatchItemType type, BatchItemStatus status)
    {
        if (OnUpdateStatus != null)
        {
            OnUpdateStatus(LevelId, type, status);
        }
    }
}

/// <summary>One step of a BatchDownloadQueue; Run sets Error when the step fails.</summary>
public abstract class BatchItem
{
    /// <summary>
    /// Optional; when null, changes to ResInfo are not saved.
    /// </summary>
    public Action ActionSaveConfig;

    public LevelResInfo ResInfo;

    public bool IsBackground;

    /// <summary>
    /// Null means the step succeeded; Run checks it after each item.
    /// </summary>
    public string Error;

    public abstract BatchItemType ItemType { get; }

    protected BatchItem(LevelResInfo resInfo, bool isBackground)
    {
        ResInfo = resInfo;
        IsBackground = isBackground;
    }

    public abstract IEnumerator Run();

    /// <summary>Marks the package as needing a new download, so the next tap fetches it again.</summary>
    protected void ResetRes(string error)
    {
        // Resets the download status and the unzip flag together, so the next run repeats both
        // steps.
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
public class BatchDownloadItem : BatchItem
{
    /// <summary>
    /// Arguments: module name, level id, Identify, fraction done, bytes so far, and a total of
    /// max(Size, bytes so far). Example: Size 0 with 500 bytes so far reports a total of 500.
    /// </summary>
    public Action<string, int, string, float, int, int> ActionProgress;

    public string Identify;

    public BatchDownloadItem(LevelResInfo resInfo, bool isBackground) : base(resInfo, isBackground)
    {
    }

    public override BatchItemType ItemType { get { return BatchItemType.Download; } }

    public override IEnumerator Run()
    {
        // With no network, the step fails before any request, and the package state is left as it
        // was.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Error = AppConst.NoNetworkAlertMsg;
            yield break;
        }
        // Downloading to a .tmp file means a partial download never takes the place of SavePath.
        string tempPath = ResInfo.SavePath + ".tmp";
        using (UnityWebRequest request = new UnityWebRequest(ResInfo.FileUrl, UnityWebRequest.kHttpVerbGET, new DownloadHandlerFile(tempPath), null))
        {
            UnityWebRequestAsyncOperation op = request.SendWebRequest();
            while (!op.isDone)
            {
                Progress(request.downloadProgress, (int)request.downloadedBytes);
                yield return null;
            }
            // On a network or HTTP error, only the temp file is removed; ResInfo is not reset, so
            // a finished package stays marked as finished.
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.Log("download failed " + ResInfo.FileUrl + " " + request.error);
                File.Delete(tempPath);
                Error = AppConst.NoNetworkAlertMsg;
                yield break;
            }
            Progress(1f, (int)request.downloadedBytes);
        }
        // File.Move throws when the target exists, so the old file is deleted first; File.Delete
        // does not throw when the file is missing.
        File.Delete(ResInfo.SavePath);
        File.Move(tempPath, ResInfo.SavePath);
        // A failed MD5 check deletes the file and resets the package to WaitDownload.
        if (!FileUtil.CheckZipMd5(ResInfo.SavePath))
        {
            File.Delete(ResInfo.SavePath);
            ResetRes("资源校验失败，请重新下载");
            yield break;
        }
        ResInfo.DownloadStatus = DownloadStatus.DownloadComplete;
        // A fresh package is marked as not unzipped, so a following unzip step extracts it again
        // instead of skipping it.
        ResInfo.IsUnZiped = false;
        SaveConfig();
    }

    private void Progress(float progress, int downloadLength)
    {
        if (ActionProgress != null)
        {
            ActionProgress(AppConst.LevelModuleName, ResInfo.LevelId, Identify, progress, downloadLength, Math.Max(ResInfo.Size, downloadLength));
        }
    }
}

/// <summary>Unzips the downloaded package into its folder unless that was done already.</summary>
public class BatchUnZipItem : BatchItem
{
    private string zipPath;

    private string unZipPath;

    public BatchUnZipItem(LevelResInfo resInfo, bool isBackground, string zipPath, string unZipPath) : base(resInfo, isBackground)
    {
        this.zipPath = zipPath;
        this.unZipPath = unZipPath;
    }

    public override BatchItemType ItemType { get { return BatchItemType.UnZip; } }

    public override IEnumerator Run()
    {
        // Skips only when the flag is set and the folder still exists; if the folder was deleted,
        // the package is unzipped again.
        if (ResInfo.IsUnZiped && Directory.Exists(unZipPath))
        {
            yield break;
        }
        // UnZip returns null on success; any other value becomes Error and resets the package.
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

/// <summary>Checks that a file the level needs is on disk after unzipping.</summary>
public class BatchFileExistItem : BatchItem
{
    private string filePath;

    private string fileName;

    public BatchFileExistItem(LevelResInfo resInfo, bool isBackground, string filePath, string fileName) : base(resInfo, isBackground)
    {
        this.filePath = filePath;
        this.fileName = fileName;
    }

    public override BatchItemType ItemType { get { return BatchItemType.FileExist; } }

    public override IEnumerator Run()
    {
        // A missing file resets the whole package, so the next run downloads and unzips it again.
        if (!File.Exists(filePath))
        {
            ResetRes(fileName + "缺失，请重新下载");
        }
        yield break;
    }
}
