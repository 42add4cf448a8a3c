/*
 * Drives a settings panel. Init loads each option from PlayerPrefs with a default, pushes it into
 * sliders, sprites and toggles, and then writes the loaded values back. After that, each tap
 * handler flips or sets one int field, updates its widget and persists it at once, so the fields
 * mirror stored state. The 4G-download flag gates the parent-check controls through
 * SetPartentCheck, and the learning-time slider maps positions 0–4 to 0, 30, 60, 90 or 120 and
 * broadcasts a change message. The cache and protocol buttons open prefabs as siblings and show
 * panel until their OnClose callback hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LearningSettingCtrl : MonoBehaviour {

    public Button passFBtn;
    public Button passBtn;
    public Button passUBtn;

    public Image time2bg;
    public Image time3bg;
    public Image time4bg;
    public Image time5bg;
    public Slider timeslider;

    public Image limitBtn1Img;
    public Image limitBtn2Img;
    public Image limitBtn3Img;
    public Sprite limitBtnOff;
    public Sprite limitBtnOn;

    public Slider parentslider;
    public Slider freemodeslider;
    public Slider download4Gslider;

    public Button parentBtn;
    public Button freemodeBtn;
    public Image parentFill;
    public Image parentbg1;

    public Button bgAudioBtn;
    public Button effectAudioBtn;
    public Sprite selectSprite;
    public Sprite unselectSprite;

    public GameObject panel;

    /// <summary>
    /// Holds 0, 1 or 2, as set by OnLevelLimitBtn; when the key was never written it defaults to 2.
    /// </summary>
    [HideInInspector]  //临时课程限制选项
    public int levelLimitIndex;

    [HideInInspector]  //临时家长检查选项
    public int parentCheckIndex;

    /// <summary>
    /// 1 allows 4G downloads and makes Init force parentCheckIndex to 0; the default is 1.
    /// </summary>
    [HideInInspector]  //是否允许4G下载课程
    public int allow4GDownloadIndex;

    /// <summary>
    /// Holds 0, 30, 60, 90 or 120, as derived from the slider position by OnLearningTimeChanged;
    /// the default of 30 matches slider position 1.
    /// </summary>
    [HideInInspector]  //临时时间限制
    public int timelimit;

    /// <summary>
    /// Holds 0, 1 or 2, one value per pass button; see OnPassTeachingBtn for which button each
    /// value marks.
    /// </summary>
    [HideInInspector]  //临时跳过课件选项
    public int tempPassIndex;

    /// <summary>
    /// 0 means background music on; the default is 0.
    /// </summary>
    [HideInInspector]  //临时背景音乐选项
    public int tempBgAudio;

    [HideInInspector]  //临时效果音乐选项
    public int tempEffectAudio;

    [HideInInspector]  //临时自由模式
    public int tempFreeModeIndex;

    /// <summary>
    /// True while the narrow pass-button layout from SetPassBtnSize is applied, so that the wide
    /// layout is restored only once after the aspect ratio changes back.
    /// </summary>
    [HideInInspector]
    public bool needChange;

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Each read supplies the value used when the key was never written, and SetCheckInfo
        // persists these defaults at the end of Init.
        timelimit = PlayerPrefs.GetInt(UserDefaultKey.TimeLimit, 30);

        levelLimitIndex = PlayerPrefs.GetInt(UserDefaultKey.LevelLimit, 2);

        tempPassIndex = PlayerPrefs.GetInt(UserDefaultKey.PassTeaching, 0);

        allow4GDownloadIndex = PlayerPrefs.GetInt(UserDefaultKey.Allow4GDownload, 1);

        tempFreeModeIndex = PlayerPrefs.GetInt(UserDefaultKey.FreeModeIndex, 1);

        // With 4G downloads allowed, the parent check is forced to 0 and saved, matching the
        // greyed-out parent controls that SetPartentCheck sets up below.
        if (allow4GDownloadIndex == 1)
        {
            parentCheckIndex = 0;
            PlayerPrefs.SetInt(UserDefaultKey.DownloadCheckByParent, 0);
        }
        else
        {
            parentCheckIndex = PlayerPrefs.GetInt(UserDefaultKey.DownloadCheckByParent, 1);
        }

        tempBgAudio = PlayerPrefs.GetInt(UserDefaultKey.BgAudioIndex, 0);
        if (tempBgAudio == 0)  //选择播放背景音乐
        {
            bgAudioBtn.GetComponent<Button>().image.sprite = selectSprite;
        }
        else   //关闭背景音乐
        {
            bgAudioBtn.GetComponent<Button>().image.sprite = unselectSprite;
        }
        // 1 means effects on (the reverse of background music); never written, they count as off.
        tempEffectAudio = PlayerPrefs.GetInt(UserDefaultKey.EffectAudioIndex, 0);
        effectAudioBtn.GetComponent<Button>().image.sprite = tempEffectAudio == 1 ? selectSprite : unselectSprite;

        // Only the five known values move the slider. Any other stored number leaves the slider
        // where the scene placed it, and OnLearningTimeChanged then overwrites timelimit from that
        // position.
        switch (timelimit)
        {
            case 0:
                timeslider.value = 0;
                break;
            case 30:
                timeslider.value = 1;
                break;
            case 60:
                timeslider.value = 2;
                break;
            case 90:
                timeslider.value = 3;
                break;
            case 120:
                timeslider.value = 4;
                break;
        }

        // Order matters here. Widget values are set first, then SetPartentCheck enables or greys
        // the parent controls and OnLearningTimeChanged derives timelimit from the slider and
        // broadcasts. OnPassTeachingBtn restyles the buttons after SetPassBtnSize has laid them
        // out.
        OnLevelLimitBtn(levelLimitIndex);
        download4Gslider.value = allow4GDownloadIndex;
        parentslider.value = parentCheckIndex;
        freemodeslider.value = tempFreeModeIndex;

        SetPartentCheck(allow4GDownloadIndex);
        OnLearningTimeChanged();
        SetPassBtnSize();
        OnPassTeachingBtn(tempPassIndex);

        // Writes back the values just resolved, including defaults and any timelimit re-derived
        // from the slider position.
        SetCheckInfo();
    }

    /// <summary>
    /// 缓存设置信息
    /// </summary>
    void SetCheckInfo()
    {
        // Covers the six non-audio settings; the audio keys are written by their own tap handlers.
        PlayerPrefs.SetInt(UserDefaultKey.LevelLimit, levelLimitIndex);
        PlayerPrefs.SetInt(UserDefaultKey.Allow4GDownload, allow4GDownloadIndex);
        PlayerPrefs.SetInt(UserDefaultKey.DownloadCheckByParent, parentCheckIndex);
        PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, timelimit);
        PlayerPrefs.SetInt(UserDefaultKey.PassTeaching, tempPassIndex);
        PlayerPrefs.SetInt(UserDefaultKey.FreeModeIndex, tempFreeModeIndex);
    }

    /// <summary>
    /// 设置跳过课件的按钮大小
    /// </summary>
    void SetPassBtnSize()
    {
        // Height over width. For example, 1536 by 2048 gives 0.75, which is above 0.68, so the
        // shorter labels and narrower widths are used; 1080 by 1920 gives 0.5625, which takes the
        // other branch.
        float size = (float)Screen.height / (float)Screen.width;
        Debug.Log("SIZE:" + size);

        if (size > 0.68f)
        {
            // Both buttons are placed relative to passBtn's x: passFBtn is 150 wide at x − 235 and
            // passUBtn is 90 wide at x − 105, each with y reset to 0.
            float passbtnposition = passBtn.GetComponent<RectTransform>().anchoredPosition.x;

            Vector2 passFSize = passFBtn.GetComponent<RectTransform>().sizeDelta;
            passFSize.x = 150;
            passFBtn.GetComponent<RectTransform>().sizeDelta = passFSize;
            passFBtn.transform.GetChild(0).gameObject.GetComponent<Text>().text = "仅首次不能";
            passFBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(passbtnposition - 235, 0);

            Vector2 passUSize = passUBtn.GetComponent<RectTransform>().sizeDelta;
            passUSize.x = 90;
            passUBtn.GetComponent<RectTransform>().sizeDelta = passUSize;
            passUBtn.transform.GetChild(0).gameObject.GetComponent<Text>().text = "不能";
            passUBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(passbtnposition - 105, 0);

            needChange = true;
        }
        else
        {
            // Restoring runs only if the narrow layout was applied earlier. It puts back widths
            // 220 and 130 at offsets −310 and −125, along with the longer labels.
            if (needChange)
            {
                needChange = false;
                float passbtnposition = passBtn.GetComponent<RectTransform>().anchoredPosition.x;

                Vector2 passFSize = passFBtn.GetComponent<RectTransform>().sizeDelta;
                passFSize.x = 220;
                passFBtn.GetComponent<RectTransform>().sizeDelta = passFSize;
                passFBtn.transform.GetChild(0).gameObject.GetComponent<Text>().text = "仅首次不能跳过";
                passFBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(passbtnposition - 310, 0);

                Vector2 passUSize = passUBtn.GetComponent<RectTransform>().sizeDelta;
                passUSize.x = 130;
                passUBtn.GetComponent<RectTransform>().sizeDelta = passUSize;
                passUBtn.transform.GetChild(0).gameObject.GetComponent<Text>().text = "不能跳过";
                passUBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(passbtnposition - 125, 0);
            }
        }
    }

    /// <summary>
    /// 根据需求显示非家长控制的下载限制
    /// </summary>
    /// <param name="needCheck">是否需要4G下载时询问家长</param>
    public void SetPartentCheck(int needCheck)
    {
        // needCheck is the 4G-download flag. A value of 0 enables the parent slider and button and
        // shows them fully opaque; any other value disables both and tints the background and fill
        // translucent.
        if (needCheck == 0)
        {
            parentslider.GetComponent<Slider>().interactable = true;
            parentBtn.GetComponent<Button>().enabled = true;
            parentbg1.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            parentFill.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        else
        {
            parentslider.GetComponent<Slider>().interactable = false;
            parentBtn.GetComponent<Button>().enabled = false;
            parentbg1.GetComponent<Image>().color = new Color(0.5471f, 0.2606f, 0.2606f, 0.298f);
            parentFill.GetComponent<Image>().color = new Color(0, 0, 0, 0.1f);
        }
    }

    /// <summary>
    /// 学习时长改变
    /// </summary>
    public void OnLearningTimeChanged() {
        Debug.Log("val:" + timeslider.value);
        // The float slider value is matched through its string form, so only whole positions 0 to
        // 4 hit a case, and a fractional value changes nothing. Position n activates the first n
        // of time2bg to time5bg; for example, 3 turns on time2bg to time4bg and gives timelimit
        // 90. The value is then saved and broadcast.
        switch (timeslider.value.ToString())
        {
            case "0":
                time2bg.gameObject.SetActive(false);
                time3bg.gameObject.SetActive(false);
                time4bg.gameObject.SetActive(false);
                time5bg.gameObject.SetActive(false);
                timelimit = 0;
                PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, timelimit);
                Messenger.Broadcast(MsgConst.LearningTimeChanged);
                break;
            case "1":
                time2bg.gameObject.SetActive(true);
                time3bg.gameObject.SetActive(false);
                time4bg.gameObject.SetActive(false);
                time5bg.gameObject.SetActive(false);
                timelimit = 30;
                PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, timelimit);
                Messenger.Broadcast(MsgConst.LearningTimeChanged);
                break;
            case "2":
                time2bg.gameObject.SetActive(true);
                time3bg.gameObject.SetActive(true);
                time4bg.gameObject.SetActive(false);
                time5bg.gameObject.SetActive(false);
                timelimit = 60;
                PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, timelimit);
                Messenger.Broadcast(MsgConst.LearningTimeChanged);
                break;
            case "3":
                time2bg.gameObject.SetActive(true);
                time3bg.gameObject.SetActive(true);
                time4bg.gameObject.SetActive(true);
                time5bg.gameObject.SetActive(false);
                timelimit = 90;
                PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, timelimit);
                Messenger.Broadcast(MsgConst.LearningTimeChanged);
                break;
            case "4":
                time2bg.gameObject.SetActive(true);
                time3bg.gameObject.SetActive(true);
                time4bg.gameObject.SetActive(true);
                time5bg.gameObject.SetActive(true);
                timelimit = 120;
                PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, timelimit);
                Messenger.Broadcast(MsgConst.LearningTimeChanged);
                break;
        }
    }

    /// <summary>
    /// 重置课程按钮
    /// </summary>
    public void OnResetBtn()
    {
	    Debug.Log("点击重置课程");
		// The reset runs only in the confirm callback; the cancel callback just logs.
		GameManager.GetInstance().ShowConfirmBox("重置课程后会删除所有学习进度，是否继续？", ()=>{
            Debug.Log("用户选择重置");
            StudyProgressService.getInstance().ResetProgress();
        },()=>{
            Debug.Log("用户选择不重置");
        }, TextAnchor.MiddleCenter, "重置", "取消", null);
    }

    /// <summary>
    /// 选择是否播放背景音乐
    /// </summary>
    public void OnBgAudioBtn()
    {
        // 0 means music on, so a tap from 0 stores 1 and shows the unselected sprite, and a tap
        // from any other value stores 0.
        if (tempBgAudio == 0) //选择播放背景音乐
        {
            tempBgAudio = 1;
            PlayerPrefs.SetInt(UserDefaultKey.BgAudioIndex, tempBgAudio);
            bgAudioBtn.GetComponent<Button>().image.sprite = unselectSprite;
            Debug.Log("关闭背景音乐");
        }
        else   //选择关闭背景音乐
        {
            tempBgAudio = 0;
            PlayerPrefs.SetInt(UserDefaultKey.BgAudioIndex, tempBgAudio);
            bgAudioBtn.GetComponent<Button>().image.sprite = selectSprite;
            Debug.Log("选择背景音乐");
        }
    }

    /// <summary>
    /// 选择是否播放音效
    /// </summary>
    public void OnEffectAudioBtn()
    {
        // The encoding is the reverse of background music: here 1 means on. Init reads
        // tempEffectAudio from PlayerPrefs, so the tap flips the stored state.
        if (tempEffectAudio == 1) //选择播放音效
        {
            tempEffectAudio = 0;
            PlayerPrefs.SetInt(UserDefaultKey.EffectAudioIndex, tempEffectAudio);
            effectAudioBtn.GetComponent<Button>().image.sprite = unselectSprite;
            Debug.Log("关闭音效");
        }
        else  //选择关闭音效
        {
            tempEffectAudio = 1;
            PlayerPrefs.SetInt(UserDefaultKey.EffectAudioIndex, tempEffectAudio);
            effectAudioBtn.GetComponent<Button>().image.sprite = selectSprite;
            Debug.Log("选择音效");
        }
    }

    /// <summary>
    /// 选择自由模式
    /// </summary>
    public void OnFreeModeBtn()
    {
        Debug.Log("tempFreeMode:" + tempFreeModeIndex);
        // Toggles between 0 and 1 only; any other stored value leaves both the slider and the
        // field unchanged.
        if (tempFreeModeIndex == 0)  //打开自由模式
        {
            freemodeslider.value = 1;
            tempFreeModeIndex = 1;
            PlayerPrefs.SetInt(UserDefaultKey.FreeModeIndex, tempFreeModeIndex);
        }
        else if (tempFreeModeIndex == 1)  //关闭自由模式
        {
            freemodeslider.value = 0;
            tempFreeModeIndex = 0;
            PlayerPrefs.SetInt(UserDefaultKey.FreeModeIndex, tempFreeModeIndex);
        }
    }

    /// <summary>
    /// 跳过课件控制
    /// </summary>
    /// <param name="btn"></param>
    public void OnPassTeachingBtn(int btn)
    {
        Debug.Log("PassValue:" + btn);
        // Index 0 marks passFBtn, 1 marks passUBtn and 2 marks passBtn with the pressed sprite,
        // and the other two buttons get the raised one. Any other index changes nothing. The
        // sprites are loaded from Resources on every call.
        if (btn == 0)  //允许全部跳过
        {
            passFBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togdownbg");
            passUBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togupbg");
            passBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togupbg");
            tempPassIndex = 0;
            PlayerPrefs.SetInt(UserDefaultKey.PassTeaching, tempPassIndex);
        }
        else if (btn == 1)  //允许第一次跳过
        {
            passFBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togupbg");
            passUBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togdownbg");
            passBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togupbg");
            tempPassIndex = 1;
            PlayerPrefs.SetInt(UserDefaultKey.PassTeaching, tempPassIndex);
        }
        else if (btn == 2)
        {
            passFBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togupbg");
            passUBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togupbg");
            passBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Setting/togdownbg");
            tempPassIndex = 2;
            PlayerPrefs.SetInt(UserDefaultKey.PassTeaching, tempPassIndex);
        }
    }

    /// <summary>
    /// 选择课程限制
    /// </summary>
    /// <param name="btnIndex"></param>
    public void OnLevelLimitBtn(int btnIndex)
    {
        Debug.Log("课程限制：" + btnIndex);
        // The mapping is not positional: index 0 lights limitBtn3Img, 1 lights limitBtn1Img and 2
        // lights limitBtn2Img. Other values keep the old state but are still logged.
        if (btnIndex == 0)  //出仓前自由选择路径
        {
            levelLimitIndex = 0;
            limitBtn1Img.sprite = limitBtnOff;
            limitBtn2Img.sprite = limitBtnOff;
            limitBtn3Img.sprite = limitBtnOn;
            PlayerPrefs.SetInt(UserDefaultKey.LevelLimit, levelLimitIndex);
        }
        else if (btnIndex == 1)  //限制本课程组只可选择虚线路径
        {
            levelLimitIndex = 1;
            limitBtn1Img.sprite = limitBtnOn;
            limitBtn2Img.sprite = limitBtnOff;
            limitBtn3Img.sprite = limitBtnOff;
            PlayerPrefs.SetInt(UserDefaultKey.LevelLimit, levelLimitIndex);
        }
        else if (btnIndex == 2)  //限制本课程组只可选择实线路径
        {
            levelLimitIndex = 2;
            limitBtn1Img.sprite = limitBtnOff;
            limitBtn2Img.sprite = limitBtnOn;
            limitBtn3Img.sprite = limitBtnOff;
            PlayerPrefs.SetInt(UserDefaultKey.LevelLimit, levelLimitIndex);
        }
        Debug.Log("课程限制缓存：" + levelLimitIndex);
    }

    /// <summary>
    /// 下载提示是否需要家长检查
    /// </summary>
    public void OnDLCheckBtn()
    {
        Debug.Log("parentCheckIndex:" + parentCheckIndex);
        // Toggles only between 0 and 1, and moves the slider in code to match.
        if (parentCheckIndex == 0)  //选择需要家长许可
        {
            parentslider.value = 1;
            parentCheckIndex = 1;
            PlayerPrefs.SetInt(UserDefaultKey.DownloadCheckByParent, parentCheckIndex);
        }
        else if (parentCheckIndex == 1)  //选择无需家长许可
        {
            parentslider.value = 0;
            parentCheckIndex = 0;
            PlayerPrefs.SetInt(UserDefaultKey.DownloadCheckByParent, parentCheckIndex);
        }
    }

    /// <summary>
    /// 当检测到4G网络时允许自动下载
    /// </summary>
    public void OnDLAutoBtn()
    {
        Debug.Log("allow4GDownloadIndex:" + allow4GDownloadIndex);
        // After the toggle, SetPartentCheck re-enables the parent controls when the flag becomes 0
        // and disables them when it becomes 1. parentCheckIndex itself is left as it is.
        if (allow4GDownloadIndex == 0) //允许自动下载
        {
            download4Gslider.value = 1;
            allow4GDownloadIndex = 1;
            PlayerPrefs.SetInt(UserDefaultKey.Allow4GDownload, allow4GDownloadIndex);
            SetPartentCheck(allow4GDownloadIndex);
        }
        else if(allow4GDownloadIndex == 1)  //不允许自动下载
        {
            download4Gslider.value = 0;
            allow4GDownloadIndex = 0;
            PlayerPrefs.SetInt(UserDefaultKey.Allow4GDownload, allow4GDownloadIndex);
            SetPartentCheck(allow4GDownloadIndex);
        }
    }

    /// <summary>
    /// 缓存清理btn
    /// </summary>
    public void OnCacheSetting()
    {
        // panel stays shown while the cache manager is open; OnCacheCloseBtn hides it again
        // through the OnClose callback.
        panel.SetActive(true);
        GameObject obj =Instantiate(Resources.Load<GameObject>("Prefabs/Setting/cacheManager"));
        // Parenting under this object's parent makes the prefab a sibling of this panel.
        // localPosition and localScale are then reset so it sits centred at unit scale.
        obj.transform.parent = gameObject.transform.parent;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<UICacheManager>().OnClose = OnCacheCloseBtn;
        Debug.Log("点击缓存管理");
    }

    /// <summary>
    /// 关闭缓存管理
    /// </summary>
    public void OnCacheCloseBtn()
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// 协议中心
    /// </summary>
    public void OnProtocolCenter()
    {
        panel.SetActive(true);
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Setting/protocolCenter"));
        obj.transform.parent = gameObject.transform.parent;

        // The offsets are set first and sizeDelta last. Because sizeDelta is defined from the
        // offsets, this final call leaves a size of 0 by 720 relative to the anchors.
        RectTransform objRect = obj.GetComponent<RectTransform>();
        objRect.offsetMin = new Vector2(0, 0.5f);
        objRect.offsetMax = new Vector2(1, 0.5f);
        objRect.sizeDelta = new Vector2(0, 720);

        obj.transform.localScale = Vector3.one;
        // ProtocolCenter.OnBtnClose invokes this callback before destroying itself, which hides
        // panel again.
        obj.GetComponent<ProtocolCenter>().OnClose = OnCloseProtocolCenter;

        Debug.Log("点击进入隐私中心");
    }

    public void OnCloseProtocolCenter()
    {
        panel.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
