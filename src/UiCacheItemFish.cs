/*
 * Drives one button that shows whether the fish module's resources are downloaded and deletes them
 * along with the fish save data. InitResInfo looks up the module info in the SingleResService
 * singleton and enables the button only for a completed download. After confirmation,
 * OnDeleteAllFishView removes the module folder, resets and saves the module info, then deletes
 * six config text files and three save folders. Each step checks that its target exists and logs a
 * caught exception instead of throwing, so one failure does not stop the later steps.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UiCacheItemFish : MonoBehaviour
{
    /// <summary>
    /// Sprite used when deletion is possible; cantDelbg is used when it is not. Both go onto this
    /// GameObject's own Image.
    /// </summary>
    public Sprite canDelbg;
    public Sprite cantDelbg;

    /// <summary>
    /// Only InitResInfo and SetdelBtnStatusOff write this. OnDeleteAllFishView never reads it and
    /// goes ahead whenever the info is non-null.
    /// </summary>
    bool haveRes = false;
    void Start()
    {

    }

    /// <summary>
    /// haveRes is cleared first, so each call shows the current download state.
    /// </summary>
    public void InitResInfo()
    {
        haveRes = false;
        // A null result means the module has no record and leaves the button disabled.
        ModuleResInfo saveInfo = SingleResService.getInstance().GetResInfo(FishModule.FishModuleId);
        if (saveInfo!=null && saveInfo.DownloadStatus == DownloadStatus.DownloadComplete)
        {
            haveRes = true;
        }
        if (haveRes)
        {
            // Image and Button are read from this same GameObject. If either is missing,
            // GetComponent returns null and the assignment throws a NullReferenceException.
            this.gameObject.GetComponent<Image>().sprite =canDelbg;
            this.gameObject.GetComponent<Button>().enabled =true;
            
        }
        else
        {
            SetdelBtnStatusOff();
        }

    }

    public void SetdelBtnStatusOff()
    {
        this.gameObject.GetComponent<Image>().sprite = cantDelbg;
        this.gameObject.GetComponent<Button>().enabled = false;

        haveRes = false;
    }

    /// <summary>
    /// 删除所有关卡资源按钮
    /// </summary>
    public void OnClearAllCacheFish()
    {
        
            //提示是否删除
        GameManager.Instance.ShowConfirmBox("删除所有关卡资源后，下次打开关卡需要重新下载，确定删除？", delegate
        {
            // OnDeleteAllFishView is public, so other callers can reach it without this
            // confirmation.
            OnDeleteAllFishView();
        });
        
    }
    /// <summary>
    /// 删除所有关卡资源 
    /// </summary>
    public void OnDeleteAllFishView()
    {
        ModuleResInfo info = SingleResService.getInstance().GetResInfo(FishModule.FishModuleId);
        if (info != null)
        {
            // The module folder is deleted before the status reset. A failed delete therefore
            // still leaves the saved config at WaitDownload.
            DeleteDirFishView();
            info.DownloadStatus = DownloadStatus.WaitDownload;
            info.IsUnZiped = false;
            info.IsNoBgDownload = true;
            SingleResService.getInstance().SaveConfig();
            // The config files and save folders are removed after the config is saved, so their
            // failures cannot affect the saved status.
            DeleteFishConfig();
            DelFishDir();
            SetdelBtnStatusOff();
            // Only the module folder is checked here. Failures in DeleteFishConfig or DelFishDir
            // are only logged and never change this message.
            GameManager.Instance.ShowMsg(Directory.Exists(SingleResService.getInstance().GetItemPath(FishModule.FishModuleId)) ? "删除失败" : "删除成功");
            Debug.Log("所有鱼缸资源删除成功");
        }
        else
        {
            // With no info, nothing is deleted, no config is saved, and the button keeps its
            // state.
            Debug.Log("获取鱼缸资源失败");
        }

    }
    /// <summary>
    /// 删除所有的鱼缸资源模块
    /// </summary>
    private void DeleteDirFishView()
    {
        // This is the same path that OnDeleteAllFishView checks afterwards to choose its message.
        string path = SingleResService.getInstance().GetItemPath(FishModule.FishModuleId);
        if (Directory.Exists(path))
        {
            try
            {
                try
                {
                    // Recursive delete: the folder's files and subfolders go with it.
                    Directory.Delete(path, true);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(new System.Exception("删除鱼缸模块文件失败，文件路径=" + path, e));
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件夹失败，文件夹路径=" + path, e));
            }

        }
        else
        {
            Debug.Log("鱼缸模块路径不存在");
        }
    }

    
    /// <summary>
    /// 删除所有的鱼缸配置文件
    /// </summary>
    private void DeleteFishConfig()
    {
        // The names are appended straight to GetConfigPath, so it must end with a separator. For
        // example, ".../Config/" gives ".../Config/FishRes.txt".
        string fishPath=PathHelper.GetConfigPath()+"FishRes.txt";
        string tankPath=PathHelper.GetConfigPath()+"TankRes.txt";
        string decoratePath=PathHelper.GetConfigPath()+"decorateRes.txt";
        string fishBackPack=PathHelper.GetConfigPath()+"FishBackpack.txt";
        string decorateBackPack=PathHelper.GetConfigPath()+"DecorateBackpack.txt";
        string fishBowlBackPack = PathHelper.GetConfigPath() + "FishBowlBackpack.txt";
        // All six files follow the same pattern. A missing file is only logged, and a failed
        // delete is logged with its path.
        if (File.Exists(fishPath))
        {
            try
            {
                File.Delete(fishPath);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + fishPath, e));
            }
        }
        else
        {
            Debug.Log("鱼缸FishRes.txt不存在");
        }
        if (File.Exists(tankPath))
        {
            try
            {
                File.Delete(tankPath);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + tankPath, e));
            }
        }
        else
        {
            Debug.Log("鱼缸TankRes.txt不存在");
        }
        if (File.Exists(decoratePath))
        {
            try
            {
                File.Delete(decoratePath);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + decoratePath, e));
            }
        }
        else
        {
            Debug.Log("鱼缸decorate.txt不存在");
        }
        if (File.Exists(fishBackPack))
        {
            try
            {
                File.Delete(fishBackPack);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + fishBackPack, e));
            }
        }
        else
        {
            Debug.Log("鱼缸fishBackpack.txt不存在");
        }
        if (File.Exists(decorateBackPack))
        {
            try
            {
                File.Delete(decorateBackPack);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + decorateBackPack, e));
            }
        }
        else
        {
            Debug.Log("鱼缸decorateBackpack.txt不存在");
        }
        if (File.Exists(fishBowlBackPack))
        {
            try
            {
                File.Delete(fishBowlBackPack);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + fishBowlBackPack, e));
            }
        }
        else
        {
            Debug.Log("鱼缸fishBowlBackpack.txt不存在");
        }

    }
    /// <summary>
    /// 删除所有鱼缸配置文件夹
    /// </summary>
    private void DelFishDir()
    {
        // As with the config files, these names are joined to GetSaveDirectory without adding a
        // separator.
        string fishPath=PathHelper.GetSaveDirectory()+ "Fish";
        string decoratePath = PathHelper.GetSaveDirectory() + "Decorate";
        string tankPath = PathHelper.GetSaveDirectory() + "Tank";
        if (Directory.Exists(fishPath))
        {
            try
            {
                // Recursive, so everything saved under the folder is removed. A missing folder is
                // only logged.
                Directory.Delete(fishPath,true);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + fishPath, e));
            }
        }
        else
        {
            Debug.Log("鱼缸fishPath文件夹不存在");
        }
        if (Directory.Exists(decoratePath))
        {
            try
            {
                Directory.Delete(decoratePath, true);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + decoratePath, e));
            }
        }
        else
        {
            Debug.Log("鱼缸decorate文件夹不存在");
        }
        if (Directory.Exists(tankPath))
        {
            try
            {
                Directory.Delete(tankPath, true);
            }
            catch (System.Exception e)
            {
                Debug.LogException(new System.Exception("删除资源文件失败，文件路径=" + tankPath, e));
            }
        }
        else
        {
            Debug.Log("鱼缸tank文件夹不存在");
        }
    }

}
