/*
 * Drives one level button on the level map. It shows the button's title, thumbnail, stars and buy,
 * lock or download state, and on click checks permissions before queuing downloads, unzips and
 * file checks. When that queue finishes, it loads the level's first scene. LevelListUI sets the
 * public fields, calls InitInfo, and later calls UpdateBtnStatus once resource info is known.
 * Queue callbacks feed OnUpdateStatus, Progress, OnQueueComplete and OnQueueQuit, which switch the
 * progress bar, spinner and status icon. A download counter shared through LevelResService, raised
 * once per started queue and lowered on completion or quit, decides whether a finished queue may
 * load its scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DragonBones;

public class LevelItem : MonoBehaviour
{
	public Text textTitle;

	public Text textIndex;

	public Image imgThumb;

	public GameObject  bottomFrame;

	public Image imgBottomFrame;

	public GameObject imgStatus;

	public GameObject levelMask;

	public GameObject levelProgress;

	public Image imgProgress;

	public Text textProgress;

	public GameObject levelLoading;

	public Text textLoading;

	public GameObject curStudying;

	public Sprite sStudingBg;

	public Sprite sStudingStatus;

	public Sprite spriteBuy;

	public Sprite spriteDownload;

	public Sprite spriteLock;

	public GameObject Star1;

	public GameObject Star2;

	public GameObject Star3;

	/// <summary>
	/// Level id of this item; queue callbacks, progress reports and update messages for other ids
	/// are ignored.
	/// </summary>
	[HideInInspector]
	public int LevelId;

	/// <summary>
	/// Classify items broadcast Msg_UpdateStatus when their download finishes; non-classify items
	/// listen for it and refresh when the id matches.
	/// </summary>
	[HideInInspector]
	public bool IsClassify;

	/// <summary>
	/// When false, any level other than 1 shows the buy icon in UpdateBtnStatus.
	/// </summary>
	[HideInInspector]
	public bool IsBuy;

	/// <summary>
	/// The level the player is currently studying: an equal LevelId gets the studying highlight,
	/// and bought levels at or below it are unlocked.
	/// </summary>
	[HideInInspector]
	public int StudyLevel;

	/// <summary>
	/// When true, a bought level is never shown locked, whatever StudyLevel holds.
	/// </summary>
	public bool FreeStudy;

	[HideInInspector]
	public AudioSource audioDub;

	private int ItemIndex;

	/// <summary>
	/// Set in OnDestroy so queue callbacks that arrive after destruction leave the UI alone.
	/// </summary>
	private bool isDestory;

	/// <summary>
	/// Blocks a second BeginLevel while one attempt runs; it is cleared whenever an attempt ends
	/// without loading a scene.
	/// </summary>
	private bool isClicking;

	/// <summary>
	/// Created on the first download attempt and reused afterwards, so its event handlers are
	/// attached only once.
	/// </summary>
	private BatchDownloadQueue levelQueue = default(BatchDownloadQueue);

	private Dictionary<string, bool> dicTask = default(Dictionary<string, bool>);

	private LevelListInfo levelInfo = default(LevelListInfo);

	private static string Msg_UpdateStatus = "Msg_List_UpdateStatusForClassify";

	private void Start()
	{
		// Only non-classify items subscribe, matching the condition used for removal in OnDestroy.
		if (!this.IsClassify)
		{
			Messenger<int>.AddListener(LevelItem.Msg_UpdateStatus, new Action<int>(this.UpdateStatusForClassify));
		}
	}
	
	private void Update()
	{
		// Spins the loading icon at 200 degrees per second while it is visible.
		if (levelLoading.activeInHierarchy)
		{
			levelLoading.transform.Rotate(0, 0, 200 * Time.deltaTime);
		}
	}

	private void OnDestroy()
	{
		isDestory = true;
		if (!this.IsClassify)
		{
			// Removal with a new delegate works because delegates to the same method on the same
			// instance compare equal.
			Messenger<int>.RemoveListener(LevelItem.Msg_UpdateStatus, new Action<int>(this.UpdateStatusForClassify));
		}
	}

    /// <summary>
    /// Refreshes this item when a classify item finishes the same level; nothing happens after
    /// destruction or for other ids.
    /// </summary>
    private void UpdateStatusForClassify(int levelId)
	{
		if (this.isDestory)
		{
		}
		else
		{
			if (this.LevelId != levelId)
			{
			}
			else
			{
				this.UpdateBtnStatus();
			}
		}
	}

    public void InitInfo(int itemIndex, LevelListInfo levelInfo)
	{
		this.levelInfo = levelInfo;
		// The shown number is one-based: itemIndex 0 displays 1.
		this.textIndex.text = (itemIndex+1).ToString();

		// Only status "prod" gets the real name and the remote thumbnail; any other status gets
		// the placeholder sprite and text.
		if (levelInfo.scene_status == "prod")
		{
			this.textTitle.text = levelInfo.name;
			AsyncImageBehaviour.GetInstance().SetImage(levelInfo.image, this.imgThumb, null);
		}
		else
		{
			//未开发  备用
			Sprite bg = Resources.Load<Sprite>("Sprites/Level/level_developing");
			this.textTitle.text = "开发中...";
			this.imgThumb.sprite = bg;
		}
	}

    public void UpdateBtnStatus()
	{
		if (StudyLevel == LevelId)
		{
			gameObject.GetComponent<Image>().sprite = sStudingBg;
			imgBottomFrame.sprite = sStudingStatus;
			curStudying.SetActive(true);
		}
		// Stars are switched on cumulatively and never off: Star 2 activates Star1 and Star2.
		StudyProgressInfo studyProgressInfo = StudyProgressService.getInstance().GetProgress(LevelId);
		if (studyProgressInfo != null)
		{
			if (studyProgressInfo.Star > 0)
			{
				Star1.SetActive(true);
			}
			if (studyProgressInfo.Star > 1)
			{
				Star2.SetActive(true);
			}
			if (studyProgressInfo.Star > 2)
			{
				Star3.SetActive(true);
			}
		}
		// Level 1 never shows the status frame. An unbought level shows the buy icon. For a bought
		// level, missing Game info shows the download icon and a locked level shows the lock icon.
		// An unlocked level shows the download icon until Game and any Video resource are
		// complete.
		if (LevelId == 1)
		{
			bottomFrame.SetActive(false);
		}
		else if (!IsBuy)
		{
			bottomFrame.SetActive(true);
			imgStatus.SetActive(true);
			imgStatus.GetComponent<Image>().sprite = spriteBuy;
		}
		else
		{
			LevelResInfo resInfo = LevelResService.getInstance().GetResInfo(LevelId, global::LevelResType.Game);
			if (resInfo != null)
			{
				bool isLocked = true;
				// Example: StudyLevel 5 with FreeStudy false unlocks levels up to 5 and locks
				// level 6.
				if (FreeStudy || StudyLevel >= LevelId)
				{
					isLocked = false;
				}
				if (isLocked)
				{
					bottomFrame.SetActive(true);
					imgStatus.SetActive(true);
					imgStatus.GetComponent<Image>().sprite = spriteLock;
				}
				else
				{
					LevelResInfo videoResInfo = LevelResService.getInstance().GetResInfo(LevelId, global::LevelResType.Video);
					// A missing Video entry counts as ready; only an existing, incomplete one
					// forces the download icon.
					bool isVideoOk = true;
					if (videoResInfo != null)
					{
						if (videoResInfo.DownloadStatus != DownloadStatus.DownloadComplete)
						{
							isVideoOk = false;
						}
					}
					if (resInfo.DownloadStatus != DownloadStatus.DownloadComplete || !isVideoOk)
					{
						bottomFrame.SetActive(true);
						imgStatus.SetActive(true);
						imgStatus.GetComponent<Image>().sprite = spriteDownload;
					}
					else
					{
						this.bottomFrame.SetActive(false);
						this.imgStatus.SetActive(false);
					}
				}
			}
			else
			{
				this.bottomFrame.SetActive(true);
				this.imgStatus.SetActive(true);
				this.imgStatus.GetComponent<Image>().sprite = this.spriteDownload;
			}
		}
	}

    public void ClickItem()
	{
		// The guide flag defaults to 0; until it is set, clicks on any level other than 1 are
		// ignored.
		int guideShown = PlayerPrefs.GetInt(UserDefaultKey.IsShowGuide, 0);
		if (this.LevelId != 1)
		{
			if(guideShown == 0)
				return;
		}
		
		// Reached only for level 1 or after the guide flag is set, so the first accepted click on
		// level 1 marks the guide as shown.
		PlayerPrefs.SetInt(UserDefaultKey.IsShowGuide, 1);
        if (this.isClicking)
        {
			return;
        }
        this.isClicking = true;
        this.BeginLevel();
		
	}

    /// <summary>
    /// Storing the id in LevelSceneHelper lets LevelListUI scroll back to this level on return. The
    /// stats click is recorded after the load is requested.
    /// </summary>
    private void LoadScene(int levelId)
	{
        LevelListInfo levelInfo = LevelListInfoService.getInstance().GetInfo(levelId);
        LevelSceneHelper.LevelId = levelId;
		LevelSceneHelper.LoadFirstScene(levelInfo.name);
		StatsService.GetInstance().ModuleClick(StatsService.ModuleType.Game, LevelSceneHelper.LevelId, StatsService.SubModuleType.None);
	}
	
    private void BeginLevel()
	{
		// A refused check has already shown its own message inside CheckPermissions, so only the
		// click guard is released.
		if (!this.CheckPermissions(this.LevelId))
		{
			this.isClicking = false;
		}
		else if (this.LevelId == 1) //等于1直接加载
		{
			this.LoadScene(1);
		}
		else
		{
			// Background downloads are stopped before this level's queue is created or reused.
			LevelBGDownload.getInstance().StopDownload(); //停止下载
			if (this.levelQueue == null)
			{
				this.levelQueue = new BatchDownloadQueue();
				this.levelQueue.OnQueueComplete += new Action<int>(this.OnQueueComplete);
				this.levelQueue.OnQueueQuit += new Action<int, string>(this.OnQueueQuit);
				this.levelQueue.OnUpdateStatus += new Action<int, BatchItemType, BatchItemStatus>(this.OnUpdateStatus);
			}
			else
			{
				// Stops any earlier run of the reused queue before new items are added.
				this.levelQueue.Stop();
			}
			this.levelQueue.LevelId = this.LevelId;
			// Queue order is: video download if incomplete, game download if incomplete, video
			// unzip if video info exists, game unzip, then existence checks for the scene_1 asset
			// bundle and the level DLL.
			LevelResInfo videoResInfo = LevelResService.getInstance().GetResInfo(this.LevelId, LevelResType.Video);
			if (videoResInfo != null && videoResInfo.DownloadStatus != DownloadStatus.DownloadComplete)
			{
				string saveVideoFilePath = LevelResService.getInstance().GetDownloadSavePath(videoResInfo.LevelFile);
				videoResInfo.SavePath = saveVideoFilePath;
				BatchDownloadItem downloadVideoItem = new BatchDownloadItem(videoResInfo, false);
				downloadVideoItem.ActionSaveConfig = new Action(this.SaveConfig);
				downloadVideoItem.ActionProgress = new Action<string, int, string, float, int, int>(this.Progress);
				downloadVideoItem.Identify = "Video";
				this.levelQueue.AddItem(downloadVideoItem);
			}
			LevelResInfo resInfo = LevelResService.getInstance().GetResInfo(this.LevelId, LevelResType.Game);
			if (resInfo == null)
			{
				// Without Game info the queue is not started; the resource list is fetched again
				// in the background.
				this.ReRequestResInfo();
				GameManager.Instance.ShowMsg("未获取到场景资源信息", null, TextAnchor.MiddleCenter, null , null);
				this.isClicking = false;
			}
			else {
				if (resInfo.DownloadStatus != DownloadStatus.DownloadComplete)
				{
					string saveFilePath = LevelResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);
					resInfo.SavePath = saveFilePath;
					BatchDownloadItem downloadItem = new BatchDownloadItem(resInfo, false);
					downloadItem.ActionSaveConfig = new Action(this.SaveConfig);
					downloadItem.ActionProgress = new Action<string, int, string, float, int, int>(this.Progress);
					downloadItem.Identify = "Game";
					this.levelQueue.AddItem(downloadItem);
				}
				// The unzip and file-exist steps are queued on every start, whether or not a
				// download was needed.
				if (videoResInfo != null)
				{
					string videoZipPath = LevelResService.getInstance().GetDownloadSavePath(videoResInfo.LevelFile);
					string videoPath = LevelResService.getInstance().GetVideoPath(this.LevelId);
					BatchUnZipItem unZipVideoItem = new BatchUnZipItem(videoResInfo, false, videoZipPath, videoPath);
					unZipVideoItem.ActionSaveConfig = new Action(this.SaveConfig);
					this.levelQueue.AddItem(unZipVideoItem);
				}
				string savePath = LevelResService.getInstance().GetGamePath(this.LevelId);
				string gameZipPath = LevelResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);
				BatchUnZipItem unZipItem = new BatchUnZipItem(resInfo, false, gameZipPath, savePath);
				unZipItem.ActionSaveConfig = new Action(this.SaveConfig);
				this.levelQueue.AddItem(unZipItem);
				string assetBundlePath = LevelResService.getInstance().GetAssetBundleFilePath(this.LevelId, "scene_1");
				BatchFileExistItem fileExistItem = new BatchFileExistItem(resInfo, false, assetBundlePath, "关卡资源");
				fileExistItem.ActionSaveConfig = new Action(this.SaveConfig);
				this.levelQueue.AddItem(fileExistItem);
				string dllFilePath = LevelResService.getInstance().GetDllFilePath(this.LevelId);
				BatchFileExistItem checkAssemblyItem = new BatchFileExistItem(resInfo, false, dllFilePath, "程序集");
				checkAssemblyItem.ActionSaveConfig = new Action(this.SaveConfig);
				this.levelQueue.AddItem(checkAssemblyItem);
				this.levelQueue.Start();
				// Each started queue adds 1 to the shared count; OnQueueComplete and queueQuit
				// subtract it again.
				LevelResService.getInstance().SetDownloadCount(1);
			}
		}
	}

    private void OnQueueQuit(int levelId, string errMsg)
	{
		Debug.Log("OnQueueQuit msg="+ errMsg);
        if (this.LevelId != levelId)
        {
			return;
        }
		// The no-network message gets the dedicated alert, any other non-empty message is shown as
		// a toast, and an empty one shows nothing.
		if(errMsg == AppConst.NoNetworkAlertMsg)
        {
			GameManager.Instance.ShowNetworkAlert(AppConst.NoNetworkAlertMsg);
        }
		else if (!String.IsNullOrEmpty(errMsg))
		{
			GameManager.Instance.ShowMsg(errMsg,null, TextAnchor.MiddleCenter, null, null);
		}
		// A destroyed item (the map was left) starts no cleanup, as LevelListUI.OnDestroy has reset
		// the count; otherwise the cleanup waits one frame before the count is released and the
		// badge is reset.
		if (this.isDestory)
		{
			return;
		}
		StartCoroutine(queueQuit(levelId));
		
	}

    /// <summary>
    /// After the one-frame wait, lowers the shared count, restores the icons through
    /// SetDownloadError and allows clicking again.
    /// </summary>
    private IEnumerator queueQuit(int levelId)
	{
		yield return null;
		LevelResService.getInstance().SetDownloadCount(-1);
        this.SetDownloadError();
        this.isClicking = false;
    }

    /// <summary>
    /// Loads the scene only when no other queue is still counted. For example, if the count drops
    /// from 2 to 1, the item just re-enables clicking and stays on the map.
    /// </summary>
    private void OnQueueComplete(int levelId)
	{
        if (this.isDestory)
        {
			return;
        }
        this.SetDownloadComplete();
		int downloadingCount = LevelResService.getInstance().SetDownloadCount(-1);
        if (downloadingCount > 0)
        {
            this.isClicking = false;
			return;
        }
        this.LoadScene(this.levelQueue.LevelId);
	}

    /// <summary>
    /// Performs the same steps as OnQueueComplete, deferred by one frame.
    /// </summary>
    private IEnumerator queueComplete(int levelId)
	{
		yield return null;
		this.SetDownloadComplete();
		int downloadingCount = LevelResService.getInstance().SetDownloadCount(-1);
        if (downloadingCount > 0)
        {
			this.isClicking = false;
			yield break;
        }
		this.LoadScene(this.levelQueue.LevelId);
	}

    /// <summary>
    /// Only Loading status for this level changes the UI: downloads show the progress bar with
    /// empty text, and unzips show the spinner with text. LoadRes, FileExist and any other type
    /// change nothing.
    /// </summary>
    private void OnUpdateStatus(int levelId, BatchItemType itemType, BatchItemStatus itemStatus)
	{
        if (this.isDestory)
        {
			return;
        }
        if (this.LevelId != levelId)
	    {
			return;
		}
        if (itemStatus != BatchItemStatus.Loading)
	    {
			return;
		}
        switch (itemType)
        {
        case BatchItemType.Download:
            this.SetDownloading("");
            return;
        case BatchItemType.UnZip:
            this.SetLoading("资源解压中...");
            return;
        default:
		{
			if (itemType != BatchItemType.LoadRes)
			{
				if (itemType != BatchItemType.FileExist)
				{
					return;
				}
			}
			break;
		}
		}
	}

    private void Progress(string moduleName, int itemId, string identify, float progress, int downloadLength, int totalLength)
	{
        if (this.isDestory)
        {
			return;
        }
        if (moduleName != AppConst.LevelModuleName)
        {
			return;
        }
        if (this.LevelId != itemId)
        {
			return;
        }
        this.imgProgress.fillAmount = progress;
		// Byte counts become decimal megabytes, e.g. 2500000 of 5000000 bytes reads "2.5/5.0MB"
		// after the prefix.
		float downloadLengthMB = downloadLength / 1000000f;
		float totalLengthMB = totalLength / 1000000f;
		string identifyText;
        // The Identify set on the download item picks the prefix; any value other than Game or
        // Video gets the generic one.
        if (identify == "Game")
		{
			identifyText = "练习下载：";
		}
        else if (identify == "Video")
		{
			identifyText = "教学下载：";
		}
        else
		{
			identifyText = "已下载：";
		}
		this.textProgress.text = string.Concat(new string[]
		{
			identifyText,
			downloadLengthMB.ToString("0.0"),
			"/",
			totalLengthMB.ToString("0.0"),
			"MB"
		});
	}

    /// <summary>
    /// Persists LevelResService state; every queue item receives it as ActionSaveConfig.
    /// </summary>
    private void SaveConfig()
	{
		LevelResService.getInstance().SaveConfig();
	}

    /// <summary>
    /// Shows the progress bar and hides the spinner together with its text.
    /// </summary>
    public void SetDownloading(string text)
	{
		Debug.Log("SetDownloading");
		this.textProgress.text = text;
		this.levelProgress.SetActive(true);
		this.levelLoading.SetActive(false);
		this.textLoading.gameObject.SetActive(false);
	}

    /// <summary>
    /// Does the opposite of SetDownloading: the spinner and its text are shown and the progress bar
    /// is hidden.
    /// </summary>
    public void SetLoading(string text)
	{
		this.textLoading.text = text;
		this.levelProgress.SetActive(false);
		this.levelLoading.SetActive(true);
		this.textLoading.gameObject.SetActive(true);
	}

    public void SetDownloadComplete()
	{
		Debug.Log("SetDownloadComplete");
        // A classify item tells the non-classify items showing the same level to refresh their
        // status.
        if (this.IsClassify)
        {
			Messenger<int>.Broadcast(LevelItem.Msg_UpdateStatus, this.LevelId);
        }
		this.levelProgress.SetActive(false);
		this.levelLoading.SetActive(false);
		this.textLoading.text = "";
		this.bottomFrame.SetActive(false);
	}

    /// <summary>
    /// Recomputes the icons from the current resource info rather than showing a fixed error state.
    /// </summary>
    public void SetDownloadError()
	{
		Debug.Log("SetDownloadError");
		this.levelProgress.SetActive(false);
		this.UpdateBtnStatus();
	}

    /// <summary>
    /// Checks run in order and the first refusal wins. Level 1 always passes, a "test" scene is
    /// refused, and a non-VIP user gets a purchase prompt behind a parental gate. Sequential mode
    /// refuses levels beyond the studying level. Then the daily LevelLimit of 1 or 2 refuses levels
    /// not yet completed once StudyTimeService reports the limit reached; a limit of 0 allows
    /// everything.
    /// </summary>
    private bool CheckPermissions(int levelId)
	{
        if (levelId == 1)  //第一关不加限制
        {
			return true;
        }
        if (this.levelInfo != null && this.levelInfo.scene_status == "test")
		{
			
			GameManager.Instance.ShowMsg("正在开发中，敬请期待！", null, TextAnchor.MiddleCenter, null, null);
			return false;
		}
		if (!Membership.GetInstance().Vip && levelId > 1)
        {
            GameManager.Instance.ShowConfirmBox("购买课程后，才能继续学习后面的内容", delegate
			{
                GameManager.Instance.ShowParentalgate(delegate ()
				{
					SceneManager.LoadScene("VipScene");
				}, null, null);
			}, null, TextAnchor.MiddleCenter, "购买", "取消", null);
			AudioHelper.PlayAudio(this.audioDub, "level/guide_vip", null);
			return false;
		}
        // FreeModeIndex defaults to 1, so only an explicit 0 enforces level order.
        if (PlayerPrefs.GetInt(UserDefaultKey.FreeModeIndex, 1) == 0)
		{
			int studyingLevel = StudyProgressService.getInstance().StudyingLevel();
            if (levelId > studyingLevel)
            {
				GameManager.Instance.ShowMsg("要先完成上一关，才能继续学习后面的内容", null, TextAnchor.MiddleCenter, null, null);
				AudioHelper.PlayAudio(audioDub, "level/level_previous", null);
				return false;
			}
		}
		int levelLimit = PlayerPrefs.GetInt(UserDefaultKey.LevelLimit, 0);
        if (levelLimit == 0)
        {
			return true;
        }
        if (levelLimit == 1)
        {
            if (StudyTimeService.getInstance().IsCompleteOnce() && !StudyProgressService.getInstance().CompleteGame(levelId))
            {
				GameManager.Instance.ShowMsg("一天只能学习一个关卡，明天再来玩吧", null, TextAnchor.MiddleCenter, null, null);
				AudioHelper.PlayAudio(audioDub, "level/level_daycomplete", null);
				return false;
			}
        }
        else if (levelLimit == 2 && StudyTimeService.getInstance().IsCompleteTwo() && !StudyProgressService.getInstance().CompleteGame(levelId))
        {
			GameManager.Instance.ShowMsg("一天只能学习两个关卡，明天再来玩吧", null, TextAnchor.MiddleCenter, null, null);
			AudioHelper.PlayAudio(this.audioDub, "level/level_daycomplete", null);
			return false;
		}
		return true;
	}

    /// <summary>
    /// Fetches the resource list again, and on success stamps LocalResTime with ResTime before
    /// updating LevelResService, the same way LevelListUI.RequestLevelResList does.
    /// </summary>
    private void ReRequestResInfo()
	{
		LevelDal levelDal = new LevelDal();
        StartCoroutine(levelDal.GetResList(delegate (bool isOk, string msg, IList<LevelResInfo> resList)
		{
            if (isOk)
            {
				CacheTimeInfo cacheTime = CacheTimeService.getInstance().CacheTime;
				cacheTime.LocalResTime = cacheTime.ResTime;
				CacheTimeService.getInstance().SaveConfig();
				LevelResService.getInstance().UpdateList(resList);
			}
		}));
	}
}
