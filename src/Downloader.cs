/*
 * Keeps one first-in, first-out queue of packages and runs one coroutine that takes them in turn,
 * with the package being fetched held in current. Stop and StopAll clear current and abort the
 * request; Download then sees that its package is no longer current and drops the partial file
 * without reporting. A finished body moves from the .tmp file to SavePath only after the whole
 * download has arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads module packages one after another on the GameManager's coroutines and reports
/// progress, completion (status WaitVerify: the caller checks the MD5) and errors by module name
/// and item id. Stop pauses one package, StopAll the whole queue.
/// </summary>
public class Downloader
{
    private static Downloader _instance;

    public Action<string, int> CompleteCallback;

    public Action<string, int, float, int, int> ProgressCallback;

    public Action<string, int, string> ErrorCallback;

    /// <summary>
    /// These are the packages still waiting; the one being fetched is taken out of the list.
    /// </summary>
    private List<ModuleResInfo> queue = new List<ModuleResInfo>();

    private ModuleResInfo current;

    private UnityWebRequest request;

    /// <summary>
    /// True while Run's coroutine is alive; it keeps StartDownload from starting a second loop.
    /// </summary>
    private bool running;

    public static Downloader getInstance()
    {
        if (_instance == null)
        {
            _instance = new Downloader();
        }
        return _instance;
    }

    public void Add(ModuleResInfo resInfo)
    {
        // Duplicates are ignored, both while waiting and while being fetched, but the status is
        // set to Downloading on every call.
        if (resInfo != current && !queue.Contains(resInfo))
        {
            queue.Add(resInfo);
        }
        resInfo.DownloadStatus = DownloadStatus.Downloading;
    }

    public void StartDownload()
    {
        if (!running && queue.Count > 0)
        {
            running = true;
            GameManager.Instance.StartCoroutine(Run());
        }
    }

    public void Stop(ModuleResInfo resInfo)
    {
        queue.Remove(resInfo);
        // A package that is still waiting only needs removing; only the current one has a request
        // to abort.
        if (resInfo == current)
        {
            current = null;
            if (request != null)
            {
                request.Abort();
            }
        }
    }

    public void StopAll(Action callback)
    {
        foreach (ModuleResInfo info in queue)
        {
            info.DownloadStatus = DownloadStatus.WaitDownload;
        }
        queue.Clear();
        if (current != null)
        {
            // This is set before Stop because Stop sets current to null.
            current.DownloadStatus = DownloadStatus.WaitDownload;
            Stop(current);
        }
        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator Run()
    {
        while (queue.Count > 0)
        {
            current = queue[0];
            // The package is taken out before the fetch, so Add and Stop reach it only through
            // current.
            queue.RemoveAt(0);
            yield return Download(current);
        }
        current = null;
        running = false;
    }

    private IEnumerator Download(ModuleResInfo info)
    {
        // This is a reference comparison: a package is reported as the exam module only when it is
        // the same object the exam list holds for its id; otherwise it is reported as the single
        // module.
        string module = ExamListResService.getInstance().GetResInfo(info.LevelId) == info ? AppConst.ExamListModuleName : AppConst.SingleModuleName;
        string tempPath = info.SavePath + ".tmp";
        string error = null;
        // The request is kept in the field so Stop can abort it, and the body goes to SavePath
        // plus .tmp, not to SavePath.
        using (request = new UnityWebRequest(info.FileUrl, UnityWebRequest.kHttpVerbGET, new DownloadHandlerFile(tempPath), null))
        {
            UnityWebRequestAsyncOperation op = request.SendWebRequest();
            while (!op.isDone)
            {
                Progress(module, info, request.downloadProgress, (int)request.downloadedBytes);
                yield return null;
            }
            if (request.isNetworkError || request.isHttpError)
            {
                error = string.IsNullOrEmpty(request.error) ? "下载失败" : request.error;
            }
            else
            {
                Progress(module, info, 1f, (int)request.downloadedBytes);
            }
        }
        // Cleared so that a later Stop does not abort a disposed request.
        request = null;
        if (current != info)
        {
            // Stopped (paused) while downloading: the part is dropped and nothing is reported.
            File.Delete(tempPath);
            yield break;
        }
        if (error != null)
        {
            Debug.Log("download failed " + info.FileUrl + " " + error);
            File.Delete(tempPath);
            info.DownloadStatus = DownloadStatus.WaitDownload;
            if (ErrorCallback != null)
            {
                ErrorCallback(module, info.LevelId, error);
            }
            yield break;
        }
        // File.Delete does not throw for a missing file, so a first download and a replacement go
        // the same way.
        File.Delete(info.SavePath);
        File.Move(tempPath, info.SavePath);
        // The status is WaitVerify, not DownloadComplete, because the caller's MD5 check decides;
        // IsUnZiped is cleared because the new zip is not unzipped yet.
        info.DownloadStatus = DownloadStatus.WaitVerify;
        info.IsUnZiped = false;
        if (CompleteCallback != null)
        {
            CompleteCallback(module, info.LevelId);
        }
    }

    private void Progress(string module, ModuleResInfo info, float progress, int downloadLength)
    {
        if (ProgressCallback != null)
        {
            // The total is never below what has arrived: with Size 1000 and 1200 bytes received,
            // it reports 1200 of 1200.
            ProgressCallback(module, info.LevelId, progress, downloadLength, Math.Max(info.Size, downloadLength));
        }
    }
}
