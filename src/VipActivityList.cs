/*
 * Shows the activity list filtered for the user's membership and opens the chosen activity. Awake
 * applies a cached background image and Start requests the list. The filtered copy in
 * activityListdata is what the horizontal list and its click indices refer to. On Android, a click
 * opens a mini program or a web scene; on every platform it is then reported to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 会员活动列表
/// </summary>
public class VipActivityList : MonoBehaviour
{
    public UIHorizontal activityList;
    public Image imgBg; // 背景图

    /// <summary>
    /// Holds only entries that passed the showRule filter, so click indices point into this list,
    /// not the server's.
    /// </summary>
    IList<ActivityListInfo> activityListdata;  //列表数据

    void Awake()
    {
        string bgImageUrl = PlayerPrefs.GetString(UserDefaultKey.ActivityBgImage);
        if (!string.IsNullOrEmpty(bgImageUrl))
        {
            // The sprite arrives later from the coroutine; a null sprite leaves the existing
            // background.
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(bgImageUrl, (sp) =>
            {
                if (sp != null)
                {
                    imgBg.sprite = sp;
                }
            }));
        }
    }

    // Use this for initialization
    void Start()
    {
        RquestActivityList();
    }


    /// <summary>
    /// 获取活动列表
    /// </summary>
    public void RquestActivityList()
    {
        ActivityListDal dal = new ActivityListDal();
        GameManager.Instance.ShowLoading("正在加载...");
        StartCoroutine(dal.GetActivityList((isOk, msg, list) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                activityListdata = new List<ActivityListInfo>();
                bool isVip = Membership.GetInstance().Vip;
                // Example: for a non-member, items with rules always, vip and default keep the
                // first and the third. Any other rule value is dropped for everyone.
                for (int i = 0; i < list.Count; i++)
                {
                    string showRule = list[i].showRule;
                    //1. 活动列表配置一直显示，会员、非会员都显示
                    //2. 会员活动：会员时显示
                    //3. 非会员活动：用户是非会员时显示
                    if (showRule == "always")
                    {
                        activityListdata.Add(list[i]);
                    }
                    else if (showRule == "vip" && isVip == true)
                    {
                        activityListdata.Add(list[i]);
                    }
                    else if (showRule == "default" && isVip == false)
                    {
                        activityListdata.Add(list[i]);
                    }
                }
                activityList.InitData();
                // Each item is named by its index in the filtered list.
                activityList.InitActivityList(activityListdata.Count, ClickListener, (item, index) =>
                    {
                        item.name = index.ToString();
                    });
                // Thumbnails are set on the first UIHorizontal found in the scene, not through the
                // activityList field.
                FindObjectOfType<UIHorizontal>().SetItemThumb(activityListdata);
            }
            else
            {
                // Retry calls RquestActivityList again, which creates a new data access object and
                // shows the loading box again.
                GameManager.Instance.ShowConfirmBox(msg + "," + "是否重试?", () =>
                    {
                        RquestActivityList();
                    }, null, TextAnchor.MiddleCenter, "确认", "取消");
            }
        }));
    }

    private void ClickListener(int index)
    {
        string appId = activityListdata[index].appId;
        string page = activityListdata[index].page;
        string url = activityListdata[index].linkUrl;
        string linkType = activityListdata[index].linkType;
        int enableMina = activityListdata[index].enableMina;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            bool isWechatInstalled = jo.Call<bool>("IsInstalled", "Wechat");
            Debug.Log("checkWeixinInstall >>>" + isWechatInstalled);
            // The mini program opens only when the entry has enableMina 1, link type mina, and
            // Wechat is reported installed. Otherwise the link type and URL are handed to
            // GiftScene.
            if (enableMina == 1 && linkType == "mina" && isWechatInstalled == true)
            {

                string[] miniProgramInfo = new string[] { appId, page };
                jo.Call("WXLaunchMiniProgram", miniProgramInfo);
            }
            else
            {
                ApplicationUtil.linkType = linkType;

                ApplicationUtil.webviewUrl = url;
                ApplicationUtil.gifLastScene = 2;
                UnityEngine.SceneManagement.SceneManager.LoadScene("GiftScene");
            }
        }
        // The click is recorded on every platform, even where no navigation happens.
        RquestActivityClick(activityListdata[index].activityId);
    }

    /// <summary>
    /// 活动点击记录
    /// </summary>
    /// <param name="activityId"></param>
    public void RquestActivityClick(string activityId)
    {
        ActivityListDal dal = new ActivityListDal();
        StartCoroutine(dal.ActivityClick(activityId));
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void ClickClose()
    {
        PackageSceneHelper.LoadScene("MainScene",true);
    }
}
