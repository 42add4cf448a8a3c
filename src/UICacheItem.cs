/*
 * Shows, for one level, whether its game or video resources are downloaded, and lets the user
 * delete them. InitLevelResInfo reads both resource infos from the LevelResService singleton,
 * keeps them in fields, and sets flags that pick the button's text, sprite and enabled state.
 * OnDelBtn asks for confirmation and then runs DelLevel, which relies on the flags and cached
 * infos from the latest InitLevelResInfo call. DelRes removes the level folder and marks the
 * cached infos as waiting to download.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class UICacheItem : MonoBehaviour
{
    public Text statusText;
    public Button delBtn;
    public Sprite canDelbg;
    public Sprite cantDelbg;
    /// <summary>
    /// Key for both GetResInfo lookups and for the folder path from GetItemPath.
    /// </summary>
    public int levelId;
    
    bool haveGameRes=false;
    bool haveVideoRes=false;
    /// <summary>
    /// Set to true in DelLevel; no code here sets it back to false.
    /// </summary>
    bool canDel = false;
    /// <summary>
    /// DelRes edits these objects in place, so they must come from the latest InitLevelResInfo
    /// call.
    /// </summary>
    LevelResInfo gameResInfo =null;
    LevelResInfo videoResInfo=null;
    void Start()
    {

    }

    /// <summary>
    /// The flags are cleared first, so each call shows the current download state.
    /// </summary>
    public void InitLevelResInfo()
    {
        haveGameRes=false;
        haveVideoRes=false;
        gameResInfo=LevelResService.getInstance().GetResInfo(levelId, LevelResType.Game);
        if(gameResInfo!=null&&gameResInfo.DownloadStatus==DownloadStatus.DownloadComplete)
        {
            haveGameRes=true;
        }

         videoResInfo=LevelResService.getInstance().GetResInfo(levelId, LevelResType.Video);
        if(videoResInfo!=null&&videoResInfo.DownloadStatus==DownloadStatus.DownloadComplete)
        {
            haveVideoRes=true;
        }
        // Either download is enough: a complete game resource with a null video info still enables
        // the button.
        if(haveGameRes || haveVideoRes)
        {
            statusText.text="删除";
            delBtn.GetComponent<Image>().sprite=canDelbg;
            delBtn.GetComponent<Button>().enabled=true;
        }
        else
        {
            SetdelBtnStatusOff();
        }
    }

    public void SetdelBtnStatusOff()
    {
        statusText.text="未下载";
        delBtn.GetComponent<Image>().sprite=cantDelbg;
        delBtn.GetComponent<Button>().enabled=false;

        haveGameRes=false;
        haveVideoRes=false;
    }


    public void OnDelBtn()
    {
        GameManager.GetInstance().ShowConfirmBox("删除关卡资源后，下次打开关卡需要重新下载，确定删除？", delegate
        {
            DelLevel();
        });
    }
    
    private void DelLevel()
    {
        if (haveGameRes && gameResInfo != null)
        {
            canDel = true;
        }
        if (haveVideoRes && videoResInfo != null)
        {
            canDel = true;
        }
        if (canDel)
        {
            // DelRes removes the whole level folder, so both resources go even if only one was
            // complete.
            DelRes();
        }
        // The config is saved even when nothing was deleted, and the disabled button is shown in
        // every case; the message says whether the level folder is gone.
        LevelResService.getInstance().SaveConfig();
        // If a caught delete error leaves the folder in place, the failure message is shown.
        GameManager.GetInstance().ShowMsg(Directory.Exists(LevelResService.getInstance().GetItemPath(levelId)) ? "删除失败" : "删除成功");
        statusText.text = "未下载";
        delBtn.GetComponent<Image>().sprite = cantDelbg;
        delBtn.gameObject.GetComponent<Button>().enabled = false;
    }
    
    /// <summary>
    /// 删除对应的关卡资源文件以及相关的下载信息文件夹
    /// </summary>
    private void DelRes()
    {
        string path = LevelResService.getInstance().GetItemPath(levelId);
        if (Directory.Exists(path))
        {
            try
            {
                // A failed delete is logged and DelLevel reports it; the statuses below are still
                // reset, so the config may say WaitDownload while files remain.
                Directory.Delete(path,true);
            }catch (Exception e)
            {
                Debug.LogException(new Exception("删除资源文件夹失败，Path="+path, e));
            }
        }
        else
        {
            Debug.Log("文件夹不存在");
        }

        // These fields are reset even when the folder delete failed.
        if (gameResInfo != null)
        {
            gameResInfo.DownloadStatus = DownloadStatus.WaitDownload;
            gameResInfo.IsNoBgDownload = true;
            gameResInfo.IsUnZiped = false;
        }
        
        if (videoResInfo != null)
        {
            videoResInfo.DownloadStatus = DownloadStatus.WaitDownload;
            videoResInfo.IsNoBgDownload = true;
            videoResInfo.IsUnZiped = false;
        }
        
        haveGameRes = false;
        haveVideoRes = false;
    }

    void Update()
    {

    }
}
