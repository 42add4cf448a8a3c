/*
 * Prepares and launches the fish bowl module. EnterLevel looks up the module's resource entry,
 * fills a new LevelQueue with a download step (only when the entry is not fully downloaded), an
 * unzip step and existence checks for the scene bundle and the DLL, and then starts the queue.
 * When the entry is missing, ReRequestResInfo fetches the resource list, and its callback calls
 * EnterLevel again. Completing the queue only invokes ActionPlay, and quitting it shows the
 * queue's message. Every queued item gets SaveConfig, so the resource service can persist its
 * config as items update the shared resInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单元应用-鱼缸模块
/// </summary>
public class FishModule
{
    /// <summary>
    /// This id is used as the queue's LevelId and for every path lookup below. It is public and
    /// static, so a change made elsewhere affects later EnterLevel calls.
    /// </summary>
    public static int FishModuleId = 1;  
    /// <summary>
    /// This is set by the caller and invoked when the queue completes. If it is left null,
    /// completion does nothing.
    /// </summary>
    public System.Action ActionPlay;
 
    //加载资源队列
    private LevelQueue levelQueue;
    //标识：是否在重新请求资源信息
    private bool isRequestResInfo;

    /// <summary>
    /// 进入模块,执行模块加载准备
    /// </summary>
    public void EnterLevel()
    {
        if (!CheckPermissions())
        {
            return;
        }
        // A fresh queue and fresh handlers are created on each call, including the re-entry made
        // from ReRequestResInfo.
        levelQueue = new LevelQueue();
        levelQueue.OnQueueComplete += new LevelQueue.CompleteHandler(OnQueueComplete);
        levelQueue.OnQueueQuit += new LevelQueue.QuitHandler(OnQueueQuit);
        levelQueue.LevelId = FishModuleId;
        ModuleResInfo resInfo = SingleResService.getInstance().GetResInfo(FishModuleId);
        if (resInfo == null)
        {
            // Refreshes the list and calls EnterLevel again when the request finishes, even on
            // failure; a still-missing entry then only shows the message.
            if (!isRequestResInfo)
            {
                ReRequestResInfo();
            }
            GameManager.Instance.ShowMsg("未获取到模块资源信息", null, TextAnchor.MiddleCenter);
            return;
        }
       
        //下载资源
        if (resInfo.DownloadStatus != DownloadStatus.DownloadComplete)
        {
            string fileSavePath = SingleResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);            
            resInfo.SavePath = fileSavePath;
            DownloadQueueItem downloadQueueItem = new DownloadQueueItem(resInfo, false);
            downloadQueueItem.ActionSaveConfig = SaveConfig;
            downloadQueueItem.Msg = "鱼缸资源";
            levelQueue.AddItem(downloadQueueItem);
        }
        //资源解压
        string title = "提示";
        string fileSaveFolder = SingleResService.getInstance().GetItemPath(FishModuleId);
        string unZipFilePath=SingleResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);
        // The unzip step and both existence checks are queued on every entry, even when the
        // download step above is skipped.
        UnZipResQueueItem unZipResQueueItem = new UnZipResQueueItem(resInfo, false, unZipFilePath, fileSaveFolder, title);
        unZipResQueueItem.ActionSaveConfig = SaveConfig;
        levelQueue.AddItem(unZipResQueueItem);
        //检查资源文件
        string assetBundlePath = SingleResService.getInstance().GetAssetBundleFilePath(FishModuleId, "FishBowlScene");
        // The bundle is looked up under "FishBowlScene", the same name Play later passes to
        // FishSceneHelper.LoadScene.
        FileExistQueueItem fileExistQueueItemForBundle = new FileExistQueueItem(resInfo, false, assetBundlePath,"鱼缸资源");
        fileExistQueueItemForBundle.ActionSaveConfig = SaveConfig;
        levelQueue.AddItem(fileExistQueueItemForBundle);
            //检查DLL文件
            string dllPath = SingleResService.getInstance().GetDllFilePath(FishModuleId);
        FileExistQueueItem fileExistQueueItemForDll = new FileExistQueueItem(resInfo, false, dllPath, "程序集");
        fileExistQueueItemForDll.ActionSaveConfig = SaveConfig;
        levelQueue.AddItem(fileExistQueueItemForDll); 
        // Start is called only after all items are added, so the queue sees the whole sequence.
        levelQueue.Start();
    }
    private void SaveConfig()
    {
        SingleResService.getInstance().SaveConfig();
    }
    void OnQueueComplete(object sender, EventArgs e)
    {
      
        if (ActionPlay != null)
        { 
            ActionPlay();
        } 
    }
 
    /// <summary>
    /// 游戏进入资源下载完成,进入场景
    /// </summary>
    public void Play()
    {
        // The Fish type is sent to the stats service as "fish" before the scene starts loading.
        StatsService.GetInstance().ModuleClick(StatsService.ModuleType.Fish);
        FishSceneHelper.LoadScene("FishBowlScene");
    }
    void OnQueueQuit(object sender, MsgEventArgs e)
    {
        if (!string.IsNullOrEmpty(e.Msg))
        {
            // Only an exact match with AppConst.NoNetworkAlertMsg opens the network alert. Other
            // non-empty messages are shown left-aligned, and a null or empty message shows
            // nothing.
            if (e.Msg == AppConst.NoNetworkAlertMsg)//无网络提示
            {
                GameManager.Instance.ShowNetworkAlert(AppConst.NoNetworkAlertMsg);
            }
            else
            {
                GameManager.Instance.ShowMsg(e.Msg, null, TextAnchor.MiddleLeft);
            }
            
        }


    }
    private void ReRequestResInfo()
    {
        this.isRequestResInfo = true;
        SingleModuleDal dal = new SingleModuleDal();
        // FishModule is not a MonoBehaviour, so the request coroutine runs on GameManager.
        GameManager.Instance.StartCoroutine(dal.GetResList(delegate (bool isOk, string msg, IList<ModuleResInfo> list)
        {
            //更新本地数据
            if (isOk)
            {
                CacheTimeInfo currCacheTime = CacheTimeService.getInstance().CacheTime;
                // Setting the local time equal to the server time makes RequestResList in
                // SingleModuleService treat the list as fresh.
                currCacheTime.LocalSingleModuleTime = currCacheTime.SingleModuleTime;
                CacheTimeService.getInstance().SaveConfig();
                SingleResService.getInstance().UpdateList(list);
            }
            // EnterLevel runs even when isOk is false, so a failed request still ends in the
            // missing-entry message.
            EnterLevel();
            // The flag is cleared only after the nested EnterLevel returns. That nested call
            // therefore still sees it as true and does not start a second request.
            this.isRequestResInfo = false;
        }));
    }

    /// <summary>
    /// 检查该应用的权限
    /// </summary>
    /// <returns></returns>
    private bool CheckPermissions()
    {
        // The check returns true unconditionally, so EnterLevel always continues.
        return true;
    }
}
