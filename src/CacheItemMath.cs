/*
 * One row of a level-resource cache list: InitResInfo reads the level's record from
 * ExamListResService and shows either an enabled delete button or a disabled not-downloaded state.
 * Delete asks for confirmation, then DelLevel removes the level folder, resets and saves the
 * record, and reports the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class CacheItemMath : MonoBehaviour
{
	public Text statusText;
	public Button delBtn;

	public Sprite canDelbg;
	public Sprite cantDelbg;
	public int levelId;
	private bool haveRes;

	private bool canDel;

	void Start()
	{

	}

	/// <summary>
	/// levelId must be set first; haveRes is true only when a record exists and its status is
	/// DownloadComplete.
	/// </summary>
	public void InitResInfo()
	{
		haveRes = false;
		ModuleResInfo modInfo = ExamListResService.getInstance().GetResInfo(levelId);
		if (modInfo != null)
		{
			if (modInfo.DownloadStatus == DownloadStatus.DownloadComplete)
			{
				haveRes = true;
			}
		}

		if (haveRes)
		{
			statusText.text = "删除";
			// The Button component is enabled or disabled to allow or block presses, with a
			// matching sprite.
			delBtn.GetComponent<Image>().sprite = canDelbg;
			delBtn.GetComponent<Button>().enabled = true;
		}
		else
		{
			SetdelBtnStatusOff();
		}

	}

	public void SetdelBtnStatusOff()
	{
		statusText.text = "未下载";
		delBtn.GetComponent<Image>().sprite = cantDelbg;
		delBtn.GetComponent<Button>().enabled = false;
		haveRes = false;
	}

	public void OnDelBtn()
	{
		// DelLevel runs only from the confirm action; the cancel action is null.
		GameManager.GetInstance().ShowConfirmBox("删除关卡资源后，下次打开关卡需要重新下载，确定删除？", () =>
		 {
			 DelLevel();
		 }, null, TextAnchor.MiddleCenter);
	}

    /// <summary>
    /// The folder is removed only if the content was marked complete, but the record is always
    /// reset to WaitDownload, marked not unzipped and saved; the message says whether the folder is
    /// gone.
    /// </summary>
    void DelLevel()
    {
        ModuleResInfo modInfo = ExamListResService.getInstance().GetResInfo(levelId);

        if (haveRes && modInfo != null)
        {
          canDel = true;
        }

        if (canDel)
        {
            DelRes();
        }

        if(modInfo != null)
        {
            modInfo.DownloadStatus = DownloadStatus.WaitDownload;
            modInfo.IsNoBgDownload = true;
            modInfo.IsUnZiped = false;
        }
        
        haveRes = false;
        ExamListResService.getInstance().SaveConfig();
        // Success is judged only by whether the folder is gone afterwards, so a folder that never
        // existed also counts as deleted.
        GameManager.GetInstance().ShowMsg(Directory.Exists(ExamListResService.getInstance().GetItemPath(levelId)) ? "删除失败" : "删除成功", null, TextAnchor.MiddleCenter);
        statusText.text = "未下载";
        delBtn.GetComponent<Image>().sprite = cantDelbg;
        delBtn.GetComponent<Button>().enabled = false;
    }

    /// <summary>
    /// Removes the level folder recursively; a missing folder is only logged.
    /// </summary>
    private void DelRes()
    {
        string folderPath = ExamListResService.getInstance().GetItemPath(levelId);
        if (Directory.Exists(folderPath))//如果文件夹存在
        {
            //删除文件夹
            try
            {
                Directory.Delete(folderPath, true);
            }
            catch (System.Exception e)
            {
                // A delete failure is logged and reported by DelLevel; the record is still reset.
                Debug.LogException(new System.Exception("删除资源文件夹失败，Path=" + folderPath, e));
            }
        }
        else
        {
            Debug.Log("文件夹不存在");
        }
    }
}
