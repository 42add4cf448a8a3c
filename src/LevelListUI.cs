/*
 * Builds the horizontal level map. Awake picks a level to scroll to, offsets the camera for the
 * screen width, reads login and VIP state, then loads the level list from cache or server.
 * BindingList creates one LevelItem per level with a per-index vertical offset and scrolls to the
 * chosen item. It then shows either the first-run guide or a pending VIP dialog. After that,
 * resource info is loaded the same way and every item refreshes its status. OnDestroy resets the
 * download counter shared by the items' queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DragonBonesDORSAVIK;

public class LevelListUI : MonoBehaviour
{
    //id
    public int CategoryId = 0;

    public ScrollRect scrollRect;

    public GameObject scrollContent;

    public RectTransform rectViewport;

    public RectTransform rectScrollContent;

    public AudioSource audioDub;

    private LevelQueue levelQueue;

    private bool stopBgDownload;

    private bool isRequestResInfo;

    private IList<LevelListInfo> levelList;

	private IList<LevelResInfo> levelResList;

    private bool isBuy;

	private bool isLogin;

	/// <summary>
	/// Left inset applied to the scroll content; stays 0 when no item is targeted.
	/// </summary>
	float left;

	/// <summary>
	/// Vertical offsets indexed by item position, filled on first use.
	/// </summary>
	private IList<float> positionY;

	/// <summary>
	/// Level to scroll to; 0 means none, leaving the content at its left edge.
	/// </summary>
	private int locationId;

	public GameObject MainCanvas;
	private GameObject GuideFinger;
	private GameObject GuideMask;

	private void Awake()
    {
		// A positive id left by LevelItem.LoadScene returns the map to the level just played.
		// Otherwise the studying level is used, unless it is the last level and already complete,
		// in which case no item is targeted.
		if (LevelSceneHelper.LevelId > 0)
        {
			locationId = LevelSceneHelper.LevelId;
		}
        else
        {
			locationId = StudyProgressService.getInstance().StudyingLevel();
			if (locationId == AppConst.MaxLevelCount && StudyProgressService.getInstance().CompleteGame(locationId))
            {
				locationId = 0;
			}
		}
		// Cleared so the stored id applies to one return only.
		LevelSceneHelper.LevelId = 0;
		float scaleFactor = ApplicationUtil.GetScaleFactor();
		// Half the gap between the design width and the scaled screen width; the camera moves left
		// by that amount divided by 100.
		float paddingLeft = (ApplicationUtil.DesignWidth - Screen.width / scaleFactor) * 0.5f;
		GameObject camera = GameObject.Find("Main Camera");
		camera.transform.position = new Vector3(-paddingLeft / 100, 0, -10);
		this.isLogin = Membership.Instance.IsLogin;
		// A logged-out user counts as not having bought, whatever the VIP flag holds.
		if (this.isLogin)
		{
			this.isBuy = Membership.GetInstance().Vip;
		}
		else
		{
			this.isBuy = false;
		}
		RquestList();
	}

    /// <summary>
    /// Finds the target item by its name and sets the left inset so that item sits at half the
    /// scaled screen width. The content width is fixed at 9800, and the callback runs one frame
    /// later.
    /// </summary>
    private IEnumerator LocationStar(Action callback = null)
    {
        if (locationId > 0)
        {
			GameObject go = GameObject.Find("levelItem" + locationId);
			RectTransform rt = go.GetComponent<RectTransform>();
			Vector3 vec = rt.localPosition;
			// Example: an item at x 1000 with a scaled screen width of 1600 gives left = -1000 +
			// 800 = -200.
			left = -vec.x + Screen.width / ApplicationUtil.GetScaleFactor() * 0.5f;
			Debug.Log("left=" + left);
        }
		Debug.Log("left=1");
		rectScrollContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, left, 9800f);
		Debug.Log("left=2");
		yield return null;
        if (callback != null)
        {
            callback();
        }
	}

    private void OnDestroy()
    {
		// Items destroyed with the map skip their own decrement, so the shared counter is reset
		// here instead.
		LevelResService.getInstance().ResetDownloadCount();
    }

    private void Start()
    {
    }

	//列表
    public void RquestList()
	{
        levelList = LevelListInfoService.getInstance().GetList();
		CacheTimeInfo cacheTime = CacheTimeService.getInstance().CacheTime;
        // The list is fetched again when the cache is empty or older than the server timestamp; if
        // the fetch fails, the cached list is still bound, and with none cached the failure is shown.
        if (levelList == null || levelList.Count == 0 || cacheTime.LocalSceneTime == 0L || cacheTime.LocalSceneTime < cacheTime.SceneTime)
        {
            MainDal mainDal = new MainDal();
            StartCoroutine(mainDal.GetLevelList(delegate (bool isOk, string msg, IList<LevelListInfo> list)
            {
                if (isOk)
                {
                    CacheTimeInfo currCacheTime = CacheTimeService.getInstance().CacheTime;
                    currCacheTime.LocalSceneTime = currCacheTime.SceneTime;
                    CacheTimeService.getInstance().SaveConfig();
                    LevelListInfoService.getInstance().SetList(list);
                    levelList = list;
                }
                else if (levelList == null || levelList.Count == 0)
                {
                    GameManager.Instance.HideLoading();
                    GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleCenter, null, null);
                }
                this.RquestListComplete();
            }));
        }
        else
        {
            this.RquestListComplete();
        }
	}

    private void RquestListComplete()
    {
        this.BindingList();
    }

	//绑定列表  生成滚动条
    private void BindingList()
	{
        // With no list, no items are built and resource info is not requested.
        if (this.levelList != null)
        {
			int studyingLevelId = StudyProgressService.getInstance().StudyingLevel(); //知道进度
			// FreeModeIndex defaults to 1, so free mode is on unless it is set to 0.
			bool isFreeStudy = (PlayerPrefs.GetInt(UserDefaultKey.FreeModeIndex, 1) == 1);
			GameObject levelItemPrefab = Resources.Load<GameObject>("Prefabs/Level/LevelItem");
			// Items start at inset 150, are 232 wide and step by 308, so item i sits at 150 +
			// 308*i; index 2 lands at 766.
			float x = 150f;
			float itemWidth = 232f;
			for (int i = 0; i < levelList.Count; i++)
			{
                LevelListInfo levelInfo = levelList[i];
				GameObject item = UnityEngine.Object.Instantiate(levelItemPrefab);
				item.transform.parent = this.scrollContent.transform;
				item.transform.localScale = Vector3.one;
				RectTransform itemRect = item.GetComponent<RectTransform>();
				itemRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, x, itemWidth);
				Vector3 loc = itemRect.localPosition;
				loc.y = GetItemPositionY(i);
				itemRect.localPosition = loc;

                // The name lets LocationStar find this item by level id.
                item.name = "levelItem" + levelInfo.LevelId;
				LevelItem levelItem = item.GetComponent<LevelItem>();
				levelItem.LevelId = levelInfo.LevelId;
				levelItem.audioDub = this.audioDub;
				levelItem.StudyLevel = studyingLevelId;
				levelItem.FreeStudy = isFreeStudy;
				levelItem.InitInfo(i, levelInfo);
				// The first item always counts as bought; the others use the account's purchase
				// state.
				if (i == 0)
				{
					levelItem.IsBuy = true;
				}
				else
				{
					levelItem.IsBuy = this.isBuy;
				}
				x += 308f; 
			}

			this.StartCoroutine(this.LocationStar(delegate
            {
				int guideShown = PlayerPrefs.GetInt(UserDefaultKey.IsShowGuide, 0);
				// Anyone with a completed level is treated as having seen the guide.
				if (StudyProgressService.getInstance().GetTotalComplete() > 0)
				{
					guideShown = 1;
					PlayerPrefs.SetInt(UserDefaultKey.IsShowGuide, 1);
				}
				if (guideShown == 0)
				{
					this.LoadGuide();
				}
                else
                {
					int vipDialogType = PlayerPrefs.GetInt(UserDefaultKey.IsShowVipDialogCheck);   //1 去领取;2去购买;0无状态
					if (vipDialogType == 1)
					{
						 GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Vip/VipWelfare"), MainCanvas.transform);
						 dialog.GetComponent<VipDialogWelfare>().actionClose = delegate { };
					}
					else if (vipDialogType == 2)
					{
						GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Vip/VipProduct"), MainCanvas.transform);
						dialog.GetComponent<VipDialogProduct>().actionClose = delegate { };
					}
					// The VIP dialog flag is cleared after every check, so a dialog appears at
					// most once per setting.
					PlayerPrefs.SetInt(UserDefaultKey.IsShowVipDialogCheck, 0);
				}
			}));
			// Resource info is requested after all items exist, so RequestResComplete can refresh
			// every item.
			this.RequestLevelResList();
		}
	}

	private void LoadGuide()
	{
		// Scrolling is turned off while the guide is shown.
		this.scrollRect.enabled = false;
		// After 1.5 seconds, places the guide mask over the first item and plays the finger
		// animation once. When that animation's duration has passed, a voice prompt plays and
		// animation "2" loops.
		AsyncThread.AsyncEvent._instance.Create(delegate
		{
			GameObject levelBreathGuide = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Main/GuideMask"), MainCanvas.transform);
			levelBreathGuide.GetComponent<RectTransform>().anchoredPosition = rectScrollContent.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
			UnityArmatureComponent guideFinger = levelBreathGuide.transform.GetChild(4).GetComponent<UnityArmatureComponent>();
			guideFinger.animation.Play("1", 1);
			AsyncThread.AsyncEvent._instance.Create(delegate
			{
				AudioHelper.PlayAudio(this.audioDub, "Main/main_click_here", null);
				guideFinger.GetComponent<UnityArmatureComponent>().animation.Play("2", 0);
			}, guideFinger.GetComponent<UnityArmatureComponent>().animation.GetState("1")._duration, true);
		}, 1.5f, true);
	}

    private void RequestLevelResList()
    {
        this.levelResList = LevelResService.getInstance().GetList();
		CacheTimeInfo cacheTime = CacheTimeService.getInstance().CacheTime;
        // Uses the same cache rule as RquestList, but with the resource timestamps.
        if (this.levelResList == null || this.levelResList.Count == 0 || cacheTime.LocalResTime == 0L || cacheTime.LocalResTime < cacheTime.ResTime)
        {
            LevelDal levelDal = new LevelDal();
            StartCoroutine(levelDal.GetResList(delegate (bool isOk, string msg, IList<LevelResInfo> resList)
            {
                if (isOk)
                {
                    CacheTimeInfo currCacheTime = CacheTimeService.getInstance().CacheTime;
                    currCacheTime.LocalResTime = currCacheTime.ResTime;
                    CacheTimeService.getInstance().SaveConfig();
                    LevelResService.getInstance().UpdateList(resList);
					levelResList = resList;


				}
				// Runs even when the fetch fails; levelResList then still holds the cached list,
				// if any.
				this.RequestResComplete();
            }));
        }
        else
        {
            this.RequestResComplete();
        }
    }

    private void RequestResComplete()
    {
		GameManager.Instance.HideLoading();
		// Items are refreshed only when some resource info exists; an empty or missing list shows
		// a failure message instead.
		if (this.levelResList != null && this.levelResList.Count > 0)
        {
			// Every child of the content is treated as a level item, so each one must carry a
			// LevelItem component.
			for (int i = 0; i < this.scrollContent.transform.childCount; i++)
			{
				GameObject item = this.scrollContent.transform.GetChild(i).gameObject;
				LevelItem levelItem = item.GetComponent<LevelItem>();
				levelItem.UpdateBtnStatus();
			}
		}
        else
        {
            GameManager.Instance.HideLoading();
			Debug.Log("获取资源失败");
			GameManager.Instance.ShowMsg("获取关卡资源信息失败", null, TextAnchor.MiddleCenter, null, null);
		}
	}

    private float GetItemPositionY(int index)
    {
        if (positionY == null)
        {
			positionY = new List<float>();
			positionY.Add(60f);
			positionY.Add(-30f);
			positionY.Add(10f);
			positionY.Add(50f);
			positionY.Add(-20f);
			positionY.Add(40f);
			positionY.Add(-50f);
			positionY.Add(-30f);
			positionY.Add(40f);
			positionY.Add(-60f);
			positionY.Add(10f);
			positionY.Add(-70f);
			positionY.Add(-20f);
			positionY.Add(30f);
			positionY.Add(-30f);
			positionY.Add(20f);
			positionY.Add(-20f);
			positionY.Add(10f);
			positionY.Add(50f);
			positionY.Add(-20f);
			positionY.Add(50f);
			positionY.Add(-40f);
			positionY.Add(40f);
			positionY.Add(60f);
			positionY.Add(-20f);
			positionY.Add(30f);
			positionY.Add(-40f);
			positionY.Add(-10f);
			positionY.Add(10f);
			positionY.Add(-30f);
		}
        // Indexes past the table get a random entry from it, so later items still get an offset
        // but it varies between visits.
        if (positionY.Count > index)
        {
			return positionY[index];
        }
		int i = UnityEngine.Random.Range(0, positionY.Count);
		return positionY[i];
    }
}
