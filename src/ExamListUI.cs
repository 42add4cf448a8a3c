/*
 * Shows the exam levels as pages of eight cards in a horizontally paged scroll view and drives
 * each card from its resource state to the running exam. The level list and its resource info each
 * come from a local cache, or from the server when the cache is empty or its local timestamp is
 * zero or older than the server's. Each request calls BindingList, which builds the pages only
 * once both have finished. Clicking a card checks unlock and membership rules, then starts, pauses
 * or verifies a download, or runs a queue that unzips the level and checks its manifest before
 * loading the exam scene. Downloader callbacks are filtered by module name and routed to cards
 * through dicExamItem, keyed by level id. clickList holds ids with an action in progress so repeat
 * clicks are ignored until a path removes the id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExamListUI : MonoBehaviour
{
	public GameObject scrollContent;

	public PageControl pageControl;

	/// <summary>
	/// Set when the level list is ready; BindingList needs this and requestResComplete both true.
	/// </summary>
	private bool requestListComplete;

	private bool requestResComplete;

	private IList<ExamListInfo> examList;

	private ExamDal examDal;

	/// <summary>
	/// Level ids whose click is still being handled; each finishing or failing path removes its id
	/// so the card can be clicked again.
	/// </summary>
	private IDictionary<int, bool> clickList;

	int pageSize;
	private LevelQueue levelQueue;
	//scrollview
	public PageView pageView;
	/// <summary>
	/// Card scripts by level id, filled by BindingList and used by every download, verify and queue
	/// callback to update the matching card.
	/// </summary>
	private Dictionary<int, ExamListItem> dicExamItem;
	/// <summary>
	/// Count of downloads started here and not yet verified, failed or paused; a verified download
	/// starts its level only when this drops to zero.
	/// </summary>
	int downloadNum = 0;
	/// <summary>
	/// Blocks a second level queue while one is already unzipping or checking files.
	/// </summary>
	bool playingGame = false;
	private int firstVisit;

	private GameObject guideMask;
	private GameObject DrTip;
	private bool canTouch;
	/// <summary>
	/// Set in OnDestroy so a verification result arriving later on the main thread does not touch
	/// destroyed cards.
	/// </summary>
	private bool isDestory;
	private void Start()
	{
		pageSize = 8;
		clickList = new Dictionary<int, bool>();
		downloadNum = 0;
		playingGame = false;

		dicExamItem = new Dictionary<int, ExamListItem>();
		pageView.OnPageChanged = pageChanged;
		examDal = new ExamDal();
		// Callbacks are set on the shared Downloader before any download can start, and OnDestroy
		// clears them again.
		Downloader.getInstance().CompleteCallback = DownloadComplete;
		Downloader.getInstance().ProgressCallback = DownloadProgress;
		Downloader.getInstance().ErrorCallback = DownloadError;
		// Both requests may finish at once from cache; the first BindingList call then finds
		// requestResComplete still false, and only the second one builds the pages.
		RequestExamList();
		RequestResList();
		StatsService.GetInstance().ModuleClick(StatsService.ModuleType.Exam, 0);

	}

	/// <summary>
	/// 请求关卡列表
	/// </summary>
	private void RequestExamList()
	{
		examList = ExamListService.getInstance().GetList();
		CacheTimeInfo cacheTimeInfo = CacheTimeService.getInstance().CacheTime;
		requestListComplete = false;
		// For example, LocalExamTime 5 with ExamTime 7 forces a fetch, while equal nonzero times
		// reuse the cached list.
		if (examList == null || examList.Count == 0 || cacheTimeInfo.LocalExamTime == 0 || cacheTimeInfo.LocalExamTime < cacheTimeInfo.ExamTime)
		{

			GameManager.Instance.ShowLoading("正在获取同步测试列表");
			StartCoroutine(examDal.GetList((isOk, msg, list) =>
			{
				if (isOk)
				{
					CacheTimeInfo currCacheTime = CacheTimeService.getInstance().CacheTime;
					// The local time is advanced only after a successful fetch, so a failed fetch
					// tries again on the next visit.
					currCacheTime.LocalExamTime = currCacheTime.ExamTime;
					CacheTimeService.getInstance().SaveConfig();
					ExamListService.getInstance().SetList(list);
					examList = list;
					requestListComplete = true;
					BindingList();
				}
				else if (examList != null && examList.Count > 0)
				{
					requestListComplete = true;
					BindingList();
				}
				else
				{
					GameManager.Instance.HideLoading();
					GameManager.Instance.ShowMsg("获取同步测试列表信息失败");
				}
			}));
		}
		else
		{
			requestListComplete = true;
			BindingList();
		}
	}

	/// <summary>
	/// 关卡资源
	/// </summary>
	public void RequestResList()
	{
		IList<ModuleResInfo> list = ExamListResService.getInstance().GetList();
		CacheTimeInfo cacheTimeInfo = CacheTimeService.getInstance().CacheTime;
		requestResComplete = false;
		if (list == null || list.Count == 0 || cacheTimeInfo.LocalExamResTime == 0 || cacheTimeInfo.LocalExamResTime < cacheTimeInfo.ExamResTime)
		{
			GameManager.Instance.ShowLoading("正在获取同步测试资源信息");
			// The failure branch tests `list`, the cache read before the request, to decide
			// whether stale resource info is still usable.
			StartCoroutine(examDal.GetResList(delegate (bool isOk, string msg, IList<ModuleResInfo> resList)
			{
				if (isOk)
				{
					CacheTimeInfo currCacheTime = CacheTimeService.getInstance().CacheTime;
					currCacheTime.LocalExamResTime = currCacheTime.ExamResTime;
					CacheTimeService.getInstance().SaveConfig();
					ExamListResService.getInstance().UpdateList(resList);
					requestResComplete = true;
					BindingList();
				}
				else if (list != null && list.Count > 0)
				{
					requestResComplete = true;
					BindingList();
				}
				else
				{
					GameManager.Instance.HideLoading();
					GameManager.Instance.ShowMsg("获取同步测试资源信息失败");
				}
			}));
		}
		else
		{
			requestResComplete = true;
			BindingList();
		}
	}

	/// <summary>
	/// 监听单个中翻页事件
	/// </summary>
	/// <param name="index"></param>
	void pageChanged(int index)
	{
		Debug.Log("pageChange index=" + index);
		pageControl.pageChanged(index);
	}

	/// <summary>
	/// 关卡列表
	/// </summary>
	private void BindingList()
	{
		// Runs only after both requests have completed, whichever of them finishes second.
		if (requestResComplete && requestListComplete)
		{
			GameManager.Instance.HideLoading();
			if (examList != null && examList.Count > 0)
			{
				// A rebuild (the retry for missing resource info) first drops the pages and items
				// built before.
				foreach (Transform child in scrollContent.transform)
				{
					Destroy(child.gameObject);
				}
				// Destroy takes effect only at the end of the frame, so detaching keeps the old
				// pages out of the new layout.
				scrollContent.transform.DetachChildren();
				dicExamItem.Clear();
				//绑定显示列表
				float scrollW = 970;
				float scrollH = 565;
				// Integer division before the float store, for example 17 levels gives (16 / 8) +
				// 1 = 3 pages and a content width of 2910.
				float pageCount = (examList.Count - 1) / pageSize + 1;
				Debug.Log("pageCount=" + pageCount);
				scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector3(scrollW * pageCount, scrollH);
				GameObject pagePrefab = Resources.Load<GameObject>("Prefabs/ExamList/ExamListPage");
				GameObject prefab = Resources.Load<GameObject>("Prefabs/ExamList/ExamListItem");
				GameObject goPage = null;

				float itemW = 206;
				float itemH = 252;
				float posLeft = 0;
				int pageIndex = 0;
				float itemPosLeft = 0;//item水平位置
				float itemPosTop = 0;
				// Four columns of 206 in a 970 page leave five equal gaps of (970 - 824) / 5 =
				// 29.2.
				float paddingLeft = (scrollW - itemW * 4) / 5;// 左右间距
				float paddingTop = 0;

				// Within a page, cursor 0 to 3 fill the top row at 40 and cursor 4 to 7 the lower
				// row at 252 + 80 = 332. Left positions run 29.2, 264.4, 499.6 and 734.8, and
				// reset after cursor 3.
				for (int i = 0; i < examList.Count; i++)
				{
					//一页一页的显示,如果循环到一页的第一项则创建单独的
					if (i % pageSize == 0)
					{
						posLeft = scrollW * pageIndex;
						goPage = Instantiate(pagePrefab);
						goPage.name = "page" + pageIndex;
						goPage.transform.parent = scrollContent.transform;
						RectTransform rectTransform = goPage.GetComponent<RectTransform>();
						rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, posLeft, scrollW);
						rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, scrollH);
						rectTransform.localScale = Vector3.one;

						pageIndex++;
						itemPosLeft = 0;
						paddingTop = 0;

					}
					itemPosLeft += paddingLeft;
					int cursor = i % pageSize;
					if (cursor > 3)
					{
						paddingTop = itemH + 80;
					}
					else
					{
						paddingTop = 40;
					}

					GameObject goItem = Instantiate(prefab);
					goItem.transform.parent = goPage.transform;
					goItem.transform.localScale = Vector3.one;
					RectTransform rectTransformItem = goItem.GetComponent<RectTransform>();
					rectTransformItem.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, itemPosLeft, itemW);
					rectTransformItem.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop, itemH);

					goItem.name = "Item" + i;
					ExamListInfo info = examList[i];
					ExamListItem script = goItem.GetComponent<ExamListItem>();
					script.InitUI(info, (i + 1).ToString());
					script.actionClick = ActionClickItem;
					ModuleResInfo resInfo = ExamListResService.getInstance().GetResInfo(info.LevelId);
					script.UpdateBtnStatus(resInfo);
					// When a level id repeats, only its first card receives download and verify
					// updates.
					if (!dicExamItem.ContainsKey(info.LevelId))
					{
						dicExamItem.Add(info.LevelId, script);
					}

					if (cursor == 3)
					{
						itemPosLeft = 0;
					}
					else
					{
						itemPosLeft += itemW;
					}
				}
				pageView.BindingData();
				// pageIndex now equals the number of pages created.
				pageControl.BindingPage(pageIndex);
				canTouch = true;
			}
		}
	}

	/// <summary>
	/// 点击列表项
	/// </summary>
	/// <param name="itemId"></param>
	public void ActionClickItem(int itemId)
	{
		// canTouch stays false until BindingList has built the cards.
		if (!canTouch)
		{
			return;
		}
		if (clickList.ContainsKey(itemId))
		{
			Debug.Log("ActionClickItem return");
			return;
		}
		clickList.Add(itemId, true);
		Debug.Log("ActionClickItem gameId=" + itemId);
		canTouch = true;
		pageView.GetComponent<ScrollRect>().enabled = true;
		Destroy(guideMask);
		Destroy(DrTip);

		// A refused permission check releases the id so the card can be clicked again.
		if (!CheckPermissions(itemId))
		{
			clickList.Remove(itemId);
			return;
		}
		BeginLevel(itemId);

	}

	/// <summary>
	/// 开始同步测试
	/// </summary>
	/// <param name="examId"></param>
	private void BeginLevel(int examId)
	{
		ModuleResInfo resInfo = ExamListResService.getInstance().GetResInfo(examId);
		if (resInfo == null)
		{
			// The retry sets requestListComplete and refetches only resource info, so BindingList
			// rebuilds every card once that arrives.
			GameManager.Instance.ShowConfirmBox("未获取到资源信息", delegate
			{
				requestListComplete = true;
				RequestResList();
			}, null, TextAnchor.MiddleCenter, "重新获取", "取消");
			clickList.Remove(examId);
		}
		else
		{
			if (resInfo.DownloadStatus == DownloadStatus.DownloadComplete)
			{
				if (dicExamItem.ContainsKey(examId))
				{
					Debug.Log("正在文件初始化");
				}
				PlayGame(examId, resInfo);
			}
			else if (resInfo.DownloadStatus == DownloadStatus.WaitVerify)
			{
				VerifyFile(resInfo);

			}
			else if (resInfo.DownloadStatus == DownloadStatus.Downloading)
			{
				Downloader.getInstance().Stop(resInfo);
				downloadNum--;
				if (dicExamItem.ContainsKey(examId))
				{
					dicExamItem[examId].SetDownloadPause();
					resInfo.DownloadStatus = DownloadStatus.WaitDownload;
				}
				clickList.Remove(examId);

			}
			else
			{
				// The download starts either when the check returns true at once or when its
				// callback later reports isPass.
				if (DownloadHelper.CheckPermissions(delegate (bool isPass)

				{
					if (isPass)
					{
						DownloadRes(resInfo);

					}
				}))
                {
					DownloadRes(resInfo);

				}
				// The id is released right away so a later click on the downloading card reaches
				// the pause branch.
				clickList.Remove(examId);

			}
		}
	}
	private void DownloadRes(ModuleResInfo resInfo)
    {
		downloadNum++;
		// The save path must be set before the item is handed to the Downloader.
		resInfo.SavePath = ExamListResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);
		ExamListResService.getInstance().CreateResPath(resInfo.LevelId);
		Downloader.getInstance().Add(resInfo);
		Downloader.getInstance().StartDownload();

		if (dicExamItem.ContainsKey(resInfo.LevelId))
		{
			dicExamItem[resInfo.LevelId].SetDownloading();
			Debug.Log("正在下载");
		}
	}
	/// <summary>
	/// 资源下载完成
	/// </summary>
	/// <param name="moduleName"></param>
	/// <param name="itemId"></param>
	private void DownloadComplete(string moduleName, int itemId)
	{
		if (moduleName != AppConst.ExamListModuleName)
		{
			return;
		}
		// Verification runs only for levels that have a card in this list.
		if (dicExamItem.ContainsKey(itemId))
		{
			dicExamItem[itemId].SetDownloadComplete();
			ModuleResInfo resInfo = ExamListResService.getInstance().GetResInfo(itemId);

			VerifyFile(resInfo);
		}
	}

	/// <summary>
	/// 下载资源中...
	/// </summary>
	/// <param name="moduleName"></param>
	/// <param name="itemId"></param>
	/// <param name="progress"></param>
	/// <param name="downloadLength"></param>
	/// <param name="totalLength"></param>
	private void DownloadProgress(string moduleName, int itemId, float progress, int downloadLength, int totalLength)
	{
		if (moduleName != AppConst.ExamListModuleName)
		{
			return;
		}
		if (dicExamItem.ContainsKey(itemId))
		{
			dicExamItem[itemId].SetProgress(progress, downloadLength, totalLength);
		}
	}
	/// <summary>
	/// 资源下载失败
	/// </summary>
	/// <param name="moduleName"></param>
	/// <param name="itemId"></param>
	/// <param name="error"></param>
	private void DownloadError(string moduleName, int itemId, string error)
	{
		if (moduleName != AppConst.ExamListModuleName)
		{
			return;
		}
		if (dicExamItem.ContainsKey(itemId))
		{
			dicExamItem[itemId].SetDownloadError();
		}
		// A failed download no longer counts as active, and its card can be clicked again.
		downloadNum--;
		clickList.Remove(itemId);
	}

	/// <summary>
	/// 进入关卡
	/// </summary>
	/// <param name="assessmentId"></param>
	/// <param name="resInfo"></param>
	private void PlayGame(int assessmentId, ModuleResInfo resInfo)
	{
		if (playingGame)
		{
			clickList.Remove(assessmentId);
			return;
		}
		playingGame = true;
		LoadingCtrl.getInstance().RemoveScene();
		// The queue first unzips the downloaded file into the level folder, then checks that the
		// levelresources bundle exists; it finishes in OnQueueComplete or OnQueueQuit.
		levelQueue = new LevelQueue();
		levelQueue.OnQueueComplete += OnQueueComplete;
		levelQueue.OnQueueQuit += OnQueueQuit;
		levelQueue.LevelId = assessmentId;
		string levelResPath = ExamListResService.getInstance().GetItemPath(assessmentId);
		string zipPath = ExamListResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);
		UnZipResQueueItem unZipResQueueItem = new UnZipResQueueItem(resInfo, false, zipPath, levelResPath);
		unZipResQueueItem.ActionSaveConfig = SaveConfig;
		levelQueue.AddItem(unZipResQueueItem);
		string manifestPath = ExamListResService.getInstance().GetAssetBundleFilePath(assessmentId, "levelresources");
		FileExistQueueItem fileExistQueueItem = new FileExistQueueItem(resInfo, false, manifestPath, "同步测试资源");
		fileExistQueueItem.ActionSaveConfig = SaveConfig;
		levelQueue.AddItem(fileExistQueueItem);
		levelQueue.Start();
	}

	/// <summary>
	/// 保存该模块下载信息
	/// </summary>
	private void SaveConfig()
	{
		ExamListResService.getInstance().SaveConfig();
	}

	/// <summary>
	/// 序列队列执行完成
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnQueueComplete(object sender, EventArgs e)
	{
		ExamListItem script = dicExamItem[levelQueue.LevelId];
		// Maps the level id to the scene id stored as text; if several entries match, the last one
		// wins, and if none match, ExamSceneHelper.LevelId keeps its previous value.
		foreach (ExamListInfo examListInfo in examList)
		{
			if (examListInfo.LevelId == levelQueue.LevelId)
			{
				ExamSceneHelper.LevelId = int.Parse(examListInfo.SceneId);
			}
		}
		Debug.Log("进入同步测试中... ExamSceneHelper.LevelId" + ExamSceneHelper.LevelId);
		ExamSceneHelper.ItemId = levelQueue.LevelId;
		ExamSceneHelper.LoadScene("scene_1");
		this.playingGame = false;
		StatsService.GetInstance().ModuleClick(StatsService.ModuleType.Exam, ExamSceneHelper.ItemId);
	}

	/// <summary>
	/// 序列队列退出
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnQueueQuit(object sender, MsgEventArgs e)
	{
		this.playingGame = false;
		// A null or empty message closes the queue without a dialog; the no-network message gets
		// the dedicated network alert.
		if (null != e.Msg && "" != e.Msg)
		{
			if (e.Msg == AppConst.NoNetworkAlertMsg)
			{
				GameManager.Instance.ShowNetworkAlert(AppConst.NoNetworkAlertMsg);
			}
			else
			{
				GameManager.Instance.ShowMsg(e.Msg, null, TextAnchor.MiddleLeft);
			}
		}
		clickList.Remove(levelQueue.LevelId);
		Debug.Log("clickList.Remove OnQueueQuit");
	}

	/// <summary>
	/// 效验文件
	/// </summary>
	/// <param name="resInfo"></param>
	private void VerifyFile(ModuleResInfo resInfo)
    {
		if (dicExamItem.ContainsKey(resInfo.LevelId))
		{
			ExamListItem script = dicExamItem[resInfo.LevelId];
			Debug.Log("正在文件效验...");
			script.SetLoading();
		}
		string localPath = ExamListResService.getInstance().GetDownloadSavePath(resInfo.LevelFile);
		// The MD5 check runs off the main thread; its result is applied on the main thread because
		// it updates cards and shared state.
		Loom.RunAsync(() =>
		{
			bool isCheckOk = FileUtil.CheckZipMd5(localPath);
			Loom.QueueOnMainThread(() =>
			{
				if (isDestory)
				{
					return;
				}
				if (isCheckOk)
				{
					// A passing check marks the resource as installed at its current version.
					resInfo.DownloadStatus = DownloadStatus.DownloadComplete;
					resInfo.LocalVersion = resInfo.Version;
					if (dicExamItem.ContainsKey(resInfo.LevelId))
					{
						dicExamItem[resInfo.LevelId].UpdateBtnStatus(resInfo);
					}
				}
				else
				{
					// A failing check sends the level back to needing a download.
					resInfo.DownloadStatus = DownloadStatus.WaitDownload;
					downloadNum--;
					if (dicExamItem.ContainsKey(resInfo.LevelId))
					{
						dicExamItem[resInfo.LevelId].SetDownloadError();
						Debug.Log("文件效验失败");
					}
				}
				ExamListResService.getInstance().SaveConfig();
				clickList.Remove(resInfo.LevelId);
				// Only the last pending download starts its level, for example two downloads
				// verified in turn leave counts 1 and then 0, so only the second one begins.
				if (isCheckOk)
				{
					downloadNum--;
					if (downloadNum <= 0)
					{
						BeginLevel(resInfo.LevelId);
					}
				}
				Debug.Log("clickList.Remove VerifyFile");
			});
		});
	}

	/// <summary>
	/// 检查是否能进入评测
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	private bool CheckPermissions(int itemId)
	{
		// Every level requires the study game with the same id to be completed.
		if (!StudyProgressService.getInstance().CompleteGame(itemId))
		{
			GameManager.Instance.ShowMsg("需要学习完第" + ApplicationUtil.GetChineseNum(itemId) + "关，才能解锁这个测试关卡");
			return false;
		}
		// Level 1 is free, and every other level also requires membership.
		if (itemId != 1 && !Membership.GetInstance().Vip)
		{
			GameManager.Instance.ShowMsg("购买课程后，才能进入这关评测");
			return false;
		}
		return true;
	}

	public void OnClickBack()
    {
		// Download state is saved after every download has stopped.
		Downloader.getInstance().StopAll(delegate
		{
			SaveConfig();
		});
		PackageSceneHelper.LoadScene();
    }

	private void OnDestroy()
	{
		isDestory = true;
		// The Downloader is shared, so its callbacks are cleared to stop it calling into this
		// destroyed object.
		Downloader.getInstance().CompleteCallback = null;
		Downloader.getInstance().ProgressCallback = null;
		Downloader.getInstance().ErrorCallback = null;
	}

}
