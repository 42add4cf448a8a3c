/*
 * Builds the learning progress page. Start initializes GameManager and calls ProgressInit, which
 * shows the member's avatar and nickname and lays out one ProgressItem per level from
 * LevelListInfoService, five to a row. It then requests the user's progress statistics; when the
 * response arrives, the slider value, the registration text and each matching item are filled in.
 * The slider's maximum is the level count, and OnSliderHandler turns a slider value into the
 * learned and remaining lesson texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class LearningProgressMain : MonoBehaviour
{
    public GameObject       ProgressContent;
    public GameObject       bgContent;
    public Text             progressIndexText;
    public Text             progressFinishText;
    public Text             nickNameText;
    public Text             registerTimeText;
    public Slider           progressSlider;
    public CircleImage      avatarImg;

    private IList<LevelListInfo> progressList;
    private List<GameObject>    progressItemList;

    // Use this for initialization
    void Start()
    {
        progressItemList = new List<GameObject>();
        GameManager.Instance.Init();
        ProgressInit();
    }

    /// <summary>
    /// 进度条数值改变触发事件
    /// </summary>
    /// <param name="value"></param>
    public void OnSliderHandler(float value)
    {
        // Remaining lessons are maxValue minus value: with 20 levels and 6 learned, the text
        // reports 14 left of 20.
        progressIndexText.text = "已学" + value + "课";

        progressFinishText.text = "剩<color=red>" +
            (progressSlider.maxValue - value) +"</color>课,共<color=red>" + 
            progressSlider.maxValue + "</color>课";
    }

    /// <summary>
    /// 分享按钮
    /// </summary>
    public void OnShareBtn()
    {
        GameManager.GetInstance().ShowMsg("加班加点开发中");
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    public void OnBackBtn()
    {
        Debug.Log("返回设置中心");
        PackageSceneHelper.LoadScene("SettingScene");
    }

    /// <summary>
    /// 进度条内容初始化
    /// </summary>
    private void ProgressInit()
    {
        //头像和名字初始化
        if (!string.IsNullOrEmpty(Membership.GetInstance().Avatar))
        {
            Debug.Log("Avatar:" + Membership.GetInstance().Avatar);
            // The avatar loads asynchronously, and avatarImg changes only when the callback
            // delivers a sprite.
            StartCoroutine(
                AsyncImageBehaviour.GetInstance().SetImageBlock(Membership.GetInstance().Avatar, (sprite) =>
                    avatarImg.sprite = sprite
                )
            );
        }
        else
        {
            Debug.Log("头像URL为空");
        }
        nickNameText.text = Membership.GetInstance().Nickname;
        Debug.Log("Name:" + Membership.GetInstance().Nickname);

        //进度条Item列表初始化
        progressList = LevelListInfoService.getInstance().GetList();
        // With an empty level list, nothing is laid out and no progress request is sent.
        if (progressList.Count > 0)
        {
            //设置进度条总数值
            progressSlider.maxValue = progressList.Count;
            Debug.Log("Count:" + progressList.Count);

            float contentHeight = 2100.0f;
            RectTransform progressRect = ProgressContent.GetComponent<RectTransform>();
            RectTransform bgRect = bgContent.GetComponent<RectTransform>();

            //设置进度条高度
            contentHeight = 530 + 252 * ((progressList.Count)/5 + 1);
            progressRect.sizeDelta = new Vector2(1220, contentHeight);
            bgRect.sizeDelta = new Vector2(1220, contentHeight);

            //设置List列表
            GameObject obj = Resources
                .Load<GameObject>("Prefabs/Progress/progressItem");
            float posX = 225;
            float posY = -595;
            for (int i = 0; i < progressList.Count; i++)
            {
                GameObject newObj = Instantiate(obj);
                newObj.transform.parent = ProgressContent.transform;

                //ProgressItem脚本初始化
                ProgressItem itemScript = newObj.GetComponent<ProgressItem>();
                itemScript.levelTitle.text = "第" + progressList[i].LevelId + "课";
                itemScript.levelName.text = progressList[i].name;

                //设置Item的位置，1行5个
                if (i%5 == 0 && i != 0)
                {
                    // Every fifth item after the first starts a new row 252 units lower, back at x
                    // 225. Items within a row are 193.5 apart, so item 4 sits at x 999 and item 5
                    // wraps to (225, -847).
                    posY = posY - 252;
                    posX = 225;
                }

                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = new Vector3(posX, posY, 0);
                posX = posX + 193.5f;

                //保存为进度条List集合
                progressItemList.Add(newObj);
            }

            //获取个人进度条数据
            StartCoroutine(GetProgressItemInfoList((isOk, msg, progressItemInfoList, registerTime, days) =>
            {
                // isOk reflects an API code of 0, not just a completed request.
                if (isOk)
                {
                    string time = DataConverter.TimeStampToString(registerTime, "yyyy/MM/dd");
                    Debug.Log("progressItemInfos:" + progressItemInfoList.Count);
                    Debug.Log("time:" + time);
                    if (time != null)
                    {
                        registerTimeText.text = "从" + time + "开始学习，累计学习" + days + "天";
                    }
                    if (progressItemInfoList.Count > 0)
                    {
                        // The slider value is the number of progress records returned, not a count
                        // of finished levels.
                        progressSlider.value = progressItemInfoList.Count;
                        for (int i = 0; i < progressItemInfoList.Count; i++)
                        {
                            // Records map to items by a 1-based levelId, so levelId 3 updates
                            // progressItemList[2]. A levelId of 0 or one above the level count is
                            // skipped.
                            if(progressItemInfoList[i].levelId != 0 &&
                                progressItemInfoList[i].levelId <= progressList.Count)
                            {
                                ProgressItem itemScript = progressItemList[progressItemInfoList[i].levelId - 1].GetComponent<ProgressItem>();
                                itemScript.itemInfo = progressItemInfoList[i];
                                itemScript.ItemInit();
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("学习进度无数据");
                        // With no records, the texts are still filled in as zero learned.
                        OnSliderHandler(0);
                    }
                }
                else
                {
                    GameManager.GetInstance().ShowMsg(msg);
                }
            }));
        }
        else
        {
            Debug.Log("关卡列表为空");
        }
    }

    /// <summary>
    /// 获取个人学习进度
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetProgressItemInfoList(Action<bool, string, IList<ProgressItemInfo>, int, int> callback)
    {
        int userId = Membership.GetInstance().UserId;
        // The request is keyed only by the member's user id.
        string url = AppConst.ApiHost + "v1/progress/progress-statistics?user_id=" + userId;
        NetworkService netService = new NetworkService();
        yield return netService.CallAPI(url, (isOk, text) => {
            Debug.Log("text:" + text);
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelListInfo<ProgressItemInfo> infos = helper.GetModelList<ProgressItemInfo>(isOk, text);
            int registerTime = 0;
            int days = 0;
            // register_time and days stay 0 unless the request succeeded, and missing keys also
            // fall back to 0.
            if (isOk)
            {
                LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(text);
                registerTime = JsonDataConverter.GetInt(jsonData, "register_time", 0);
                days = JsonDataConverter.GetInt(jsonData, "days", 0);
            }
            // The success flag passed on is the parsed response code being 0; ErrMsg and Data are
            // passed on as parsed.
            callback(infos.Code == 0 ? true : false, infos.ErrMsg, infos.Data, registerTime, days);
            });
    }
}
