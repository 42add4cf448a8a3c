/*
 * Runs the login screen. At start it switches off analytics, picks which login buttons show based
 * on the platform and the distribution channel, and shows the agreement dialog until the
 * ProtocolIndex preference is 1. It then either checks a saved token for quick login or slides the
 * button container into place. Every login route ends in LoginSuccess: phone number, one-click,
 * guest, and the third-party entries whose results come back through the public CallBack and Fail
 * methods. LoginSuccess either rejects an over-limit VIP account or passes to UpdateProgress,
 * which syncs study and scene progress and then loads MainScene. State shared between these steps
 * lives in PlayerPrefs (PassStartLearning, ProtocolIndex, UserToken, UserId) and in the dal and
 * info fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

/// <summary>
/// 登录页面
/// </summary>
public class LoginBehaviour : MonoBehaviour
{
    /// <summary>
    /// On the UmChannelXiaomi layout this button is moved to the middle slot (x = 0);
    /// ShowNormalButton activates it.
    /// </summary>
    public GameObject btnQQ;

    public GameObject btnWeixin;

    /// <summary>
    /// Starts hidden in practice; only GettingActionCallback activates it, and ShowNormalButton
    /// hides it again.
    /// </summary>
    public GameObject btnGuest;

    /// <summary>
    /// 游客登录2
    /// </summary>
    public GameObject btnGuest2;

    public GameObject btnMobile;

    /// <summary>
    /// 原始登录入口
    /// </summary>
    public GameObject btnOld;

    /// <summary>
    /// 手机号登录的联合运营入口
    /// </summary>
    public GameObject btnMobileJo;

    /// <summary>
    /// 联合运营登录入口
    /// </summary>
    public GameObject goJointOperation;

    /// <summary>
    /// 联合运营按钮显示图片
    /// </summary>
    public Image btnJointOperation;

    /// <summary>
    /// 小米渠道归档
    /// </summary>
    private const string UmChannelXiaomi = "Xiaomi";

    /// <summary>
    /// umeng配置中的channel
    /// </summary>
    private string UmConfigTag;

    /// <summary>
    /// 按钮的父物体，重新加载协议时，需要整体向上调整
    /// </summary>
    public GameObject btnContainer;

    /// <summary>
    /// Its world-space y is the target height that onClickMobile moves btnContainer to, after which
    /// this button is deactivated.
    /// </summary>
    public GameObject btnStartLearning;

    /// <summary>
    /// protocolOn and protocolOff are swapped onto protocolBtn so the icon always matches
    /// ProtocolIndex (1 shows On, 0 shows Off).
    /// </summary>
    public Sprite protocolOn;

    public Sprite protocolOff;

    public Button protocolBtn;

    /// <summary>
    /// Faded out, moved and faded back in by FadeTips once a saved token has been verified.
    /// </summary>
    public GameObject loginTips;

    /// <summary>
    /// Dimming overlay behind dialogs. The protocol and customer-service flows activate it, and
    /// their close callbacks deactivate it.
    /// </summary>
    public GameObject panel;

    /// <summary>
    /// Parent for every instantiated mobileLogin prefab, unlike the binding and real-name prefabs,
    /// which are parented to this object.
    /// </summary>
    public GameObject loginMobileContent;

    /// <summary>
    /// Back button drawn over the binding prefab. BindingMobile adds its click listener and the
    /// prefab's close callback removes it.
    /// </summary>
    public GameObject BindingBackBtn;

    /// <summary>
    /// audio carries the background music, stopped while the promo video plays; audioDub plays the
    /// title voice line once in Start.
    /// </summary>
    public AudioSource audio;
    public AudioSource audioDub;
    
    /// <summary>
    /// Static hook that runs before the first scene loads, so Unity Analytics collection and
    /// performance reporting are off before any scene component wakes up. It does not depend on a
    /// LoginBehaviour instance existing.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void OnRuntimeMethodLoad()
    {
        UnityEngine.Analytics.Analytics.enabled = false;
        UnityEngine.Analytics.Analytics.deviceStatsEnabled = false;
        UnityEngine.Analytics.Analytics.limitUserTracking = true;
        UnityEngine.Analytics.PerformanceReporting.enabled = false;
        UnityEngine.Analytics.Analytics.initializeOnStartup = false;
    }

    // 开始加载
    void Start()
    {
        // From here on only error-level messages pass the logger, so the Debug.Log calls in this
        // class produce no output.
        Debug.unityLogger.filterLogType = LogType.Error;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Initialised before any of the ShowLoading, HideLoading and ShowMsg calls made below and
        // in the login callbacks.
        GameManager.Instance.Init();
        // dal is assigned only here, so every server login coroutine in this class depends on
        // Start having run first.
        dal = new UserDal();
        PlayBgAudioLogin();
        AudioHelper.PlayAudio(audioDub, "Login/login_title");
        // On Android the layout depends on a channel tag read from the Java activity; every other
        // platform gets the original entry (btnOld).
        if (Application.platform == RuntimePlatform.Android)
        {
            btnOld.SetActive(false);
            goJointOperation.SetActive(true);

            // Looks up the running Android activity through UnityPlayer. Each method that calls
            // into the Java side repeats this lookup.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // The returned tag is kept in UmConfigTag, because ClickJointOperation checks it again
            // later to decide whether to call the channel API.
            UmConfigTag = jo.Call<string>("GetUmConfigTag");
            Debug.Log("LoginBehaviour UmConfigTag ==" + UmConfigTag);
            // 小米 渠道的联合运营按钮显示为退出
            if (UmConfigTag == UmChannelXiaomi)
            {
                btnJointOperation.sprite = Resources.Load<Sprite>("Sprites/ThirdLogin/xiaomi");
                btnMobileJo.SetActive(true);
                // Lays the three buttons out in one row at x = -310, 0 and 310, with the
                // joint-operation phone entry on the left.
                btnMobileJo.transform.localPosition = new Vector3(-310f, 0f, 0f);
                btnQQ.transform.localPosition = new Vector3(0f, 0f, 0f);
                btnWeixin.transform.localPosition = new Vector3(310f, 0f, 0f);
            }
            else
            {
                // Any other channel tag falls back to the same layout as non-Android platforms.
                btnOld.SetActive(true);
                goJointOperation.SetActive(false);
            }

            // The settings request runs asynchronously, and only on Android; GettingActionCallback
            // runs when it finishes and may reveal the guest button.
            StartCoroutine(AssistService.getInstance().GetSetting(GettingActionCallback));
        }
        else
        {
            btnOld.SetActive(true);
            goJointOperation.SetActive(false);
        }

        // Called before the quick-login check, so the agreement dialog (after a 1.2 s delay) and
        // the token verification can be in progress at the same time.
        LoadProtocolWebView();
        // 判断是否直接登录
        if (PlayerPrefs.GetInt(UserDefaultKey.PassStartLearning) == 1)
        {
            string userToken = PlayerPrefs.GetString(UserDefaultKey.UserToken);
            Debug.Log("Login token present === " + !string.IsNullOrEmpty(userToken));
            // An empty token, or a stored userId of 0 or less, clears PassStartLearning. The later
            // onClickMobile call then takes its button-showing branch instead of trying to log in.
            if (!string.IsNullOrEmpty(userToken))
            {
                int userId = PlayerPrefs.GetInt(UserDefaultKey.UserId);
                Debug.Log("Login userId === " + userId);
                if (userId > 0)
                {
                    GameManager.Instance.ShowLoading("快速登录中...");
                    // If verification succeeds, PassStartLearning stays 1 and the returned
                    // UserInfo is kept in info, so a later onClickMobile call logs in with it
                    // directly.
                    StartCoroutine(dal.VerifyToken(userId, userToken, delegate(bool isOk, string msg, UserInfo userInfo)
                    {
                        GameManager.Instance.HideLoading();
                        if (isOk)
                        {
                            Debug.Log("Login isOk === " + isOk);
                            StartCoroutine(FadeTips());
                            info = userInfo;
                        }
                        else
                        {
                            Debug.Log("Login isOk === " + isOk);
                            GameManager.Instance.ShowMsg(
                                msg);
                            // If verification fails, the flag is cleared and the phone login
                            // prefab opens at once. Its close callback is empty, so closing it
                            // does not restore any other UI.
                            PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 0);
                            GameObject loginMobile = Instantiate(Resources.Load("Prefabs/Mobile/mobileLogin")) as GameObject;

                            // Assigning transform.parent keeps the world transform, which is why
                            // localScale is reset to 1 afterwards. Zeroing offsetMin and offsetMax
                            // makes the rect's edges coincide with its anchors.
                            loginMobile.transform.parent = loginMobileContent.transform;
                            RectTransform dialogRect = loginMobile.GetComponent<RectTransform>();
                            dialogRect.offsetMin = new Vector2(0, 0);
                            dialogRect.offsetMax = new Vector2(0, 0);
                            dialogRect.localScale = new Vector3(1f, 1f, 1f);
                            MobileLogin mobileLogin = loginMobile.GetComponent<MobileLogin>();
                            mobileLogin.MobileLoginCallback = (userInfos) =>
                            {
                                UserService.GetInstance().SetLoginType(UserService.LoginType.Mobile);
                                LoginSuccess(userInfos);
                            };
                            mobileLogin.MobileLoginClose = () =>
                            {

                            };
                        }
                    }));
                }
                else
                {
                    PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 0);
                    onClickMobile();
                }
            }
            else
            {
                PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 0);
                onClickMobile();
            }
        }
        else
        {
            onClickMobile();
        }

        // 是否是中国的客户
        StartCoroutine(AssistService.getInstance().GetIsChinaClient());

        // 更新资源加载列表
        LevelResService.getInstance().RequestResList();
    }

    /// <summary>
    /// Runs after the settings request completes. btnGuest appears only when the AllowGuest
    /// preference is 1 and the app version is not "1.0", "1.1" or "1.2". For example, version "1.3"
    /// with AllowGuest 1 shows it, while "1.2" never does.
    /// </summary>
    private void GettingActionCallback()
    {
        if (PlayerPrefs.GetInt(UserDefaultKey.AllowGuest) == 1)
        {
            string version = Application.version;
            if (version != "1.0" && version != "1.1" && version != "1.2")
            {
                btnGuest.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 界面 tip
    /// </summary>
    /// <returns></returns>
    #region Tips

    private IEnumerator FadeTips()
    {
        Debug.Log("Login FadeTips");
        // Fades loginTips out over 0.2 s and waits 0.3 s, so the jump to world origin happens
        // while it is invisible. It then fades in over 0.5 s, holds until 1.2 s after that fade
        // began, and fades out over 0.5 s. Each wait is longer than its fade, so the tweens never
        // overlap.
        iTweenUtil.FadeTo(loginTips, gameObject, 0f, 0.2f);
        yield return new WaitForSeconds(0.3f);
        loginTips.transform.position = Vector3.zero;
        iTweenUtil.FadeTo(loginTips, gameObject, 1f, 0.5f);
        yield return new WaitForSeconds(1.2f);
        iTweenUtil.FadeTo(loginTips.gameObject, gameObject, 0f, 0.5f);
    }

    #endregion


    /// <summary>
    /// 按钮相关的接口
    /// </summary>
    #region 协议

    public void SetProtocolIndex()
    {
        // Toggles agreement between 0 and 1 and updates the icon to match. An unset key reads as
        // 0, so the first toggle records agreement.
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
        {
            PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 1);
            protocolBtn.GetComponent<Button>().image.sprite = protocolOn;
        }
        else
        {
            PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 0);
            protocolBtn.GetComponent<Button>().image.sprite = protocolOff;
        }
    }

    public void ClickProtocol()
    {
        // Opens the agreement dialog almost immediately (0.03 s delay). The dialog's buttons then
        // decide ProtocolIndex.
        panel.SetActive(true);
        StartCoroutine(FadeProtocol(null, 0.03f));
    }

    public void LoadProtocolWebView()
    {
        // Only shown while agreement is missing. The panel is made fully transparent first so the
        // screen does not dim during the 1.2 s wait; FadeProtocol raises its alpha to 0.4 when the
        // dialog appears.
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
        {
            panel.SetActive(true);
            panel.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            StartCoroutine(FadeProtocol(null, 1.2f));
        }
    }

    /// <summary>
    /// 加载协议
    /// </summary>
    /// <returns></returns>
    private IEnumerator FadeProtocol(string engURL, float time)
    {
        // Height-to-width ratio of the screen, logged. The scale chosen from it is applied to the
        // dialog below.
        float size = Screen.height * 1.0f / Screen.width;
        Debug.Log("SIZE:" + size);
        Vector3 prefabScale = Vector3.one;
        if (size > 0.68f)
        {
            prefabScale = Vector3.one;
        }
        else
        {
            prefabScale = Vector3.one;
        }

        // After the delay, darkens the overlay to 40% black and builds the dialog as a child of
        // this object, 22 units above centre.
        yield return new WaitForSeconds(time);
        panel.GetComponent<Image>().color = new Color(0f / 255, 0f / 255, 0f / 255, 0.4f);
        GameObject protocol = Instantiate(Resources.Load("Prefabs/Login/Protocol1")) as GameObject;
        protocol.transform.parent = gameObject.transform;
        RectTransform dialogRect = protocol.GetComponent<RectTransform>();
        dialogRect.offsetMin = new Vector2(0, 0);
        dialogRect.offsetMax = new Vector2(0, 0);
        protocol.transform.localPosition = new Vector3(0f, 22f, 0f);
        protocol.transform.localScale = prefabScale;
        ProtocolOne protocolOne = protocol.GetComponent<ProtocolOne>();
        // The dialog's only effect on state is through these two actions: cancel writes
        // ProtocolIndex 0 and confirm writes 1. Every entry point guarded by ProtocolIndex reopens
        // this dialog until confirm has been chosen.
        protocolOne.actionCancel = ProtocolWebViewClose;
        protocolOne.actionConfirm = ProtocolWebViewConfirm;
    }

    /// <summary>
    /// Declining resets agreement and the icon to the off state and hides the overlay, so the next
    /// guarded click shows the dialog again.
    /// </summary>
    private void ProtocolWebViewClose()
    {
        protocolBtn.GetComponent<Button>().image.sprite = protocolOff;
        PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 0);
        panel.SetActive(false);
    }

    /// <summary>
    /// 同意协议确定
    /// </summary>
    private void ProtocolWebViewConfirm()
    {
        // After agreement is stored, on Android it also calls ApplicationAuthority on the Java
        // activity.
        protocolBtn.GetComponent<Button>().image.sprite = protocolOn;
        PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 1);
        panel.SetActive(false);
        Debug.Log("用户点击同意协议内容");
        //通过调用安卓函数执行用户隐私协议
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ApplicationAuthority");
        }
    }

    #endregion

    public void HideNormalButton()
    {
    }

    /// <summary>
    /// 显示登录按钮，隐藏游客登录按钮
    /// </summary>
    public void ShowNormalButton()
    {
        // Used by onSwitchMobile: hides both guest entries and shows the QQ, Weixin and phone
        // buttons.
        btnGuest.SetActive(false);
        btnWeixin.SetActive(true);
        btnQQ.SetActive(true);
        btnMobile.SetActive(true);
        btnGuest2.SetActive(false);
    }

    /// <summary>
    /// 宣传视频
    /// </summary>
    public void ClickVideo()
    {
        // The background music stops while the video plays. The video's close action re-runs
        // PlayBgAudioLogin, which restarts the music only if ApplicationUtil allows it.
        GameObject openVideoPrefab = Instantiate(Resources.Load("Prefabs/Login/OpenVideo")) as GameObject;
        OpenVideoBehaviour openVideoBehaviour = openVideoPrefab.GetComponent<OpenVideoBehaviour>();
        openVideoBehaviour.videoCloseAction = PlayBgAudioLogin;
        audio.Stop();
    }

    /// <summary>
    /// 是否可以播放登录背景音乐
    /// </summary>
    public void PlayBgAudioLogin()
    {
        // The decision is left entirely to ApplicationUtil.EnablePlayBgAudio; this method just
        // starts or stops the source to match.
        if (ApplicationUtil.EnablePlayBgAudio())
        {
            audio.Play();
        }
        else
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// 联系在线客服
    /// </summary>
    public void OnCallCustomerServiceBtn()
    {
        // The customer-service web view is built inside the callback passed to ShowParentalgate;
        // the second argument is null.
        GameManager.Instance.ShowParentalgate(() =>
        {
            GameObject webServicePrefab = Instantiate(
                Resources.Load("Prefabs/" + "Setting/SettingWebService")) as GameObject;
            webServicePrefab.transform.parent = gameObject.transform;
            UISettingWebService uiSettingWebService = webServicePrefab.GetComponent<UISettingWebService>();
            uiSettingWebService.ActionClose = WebServiceCloseCallback;
            RectTransform dialogRect = webServicePrefab.GetComponent<RectTransform>();
            dialogRect.offsetMin = new Vector2(0, 0);
            dialogRect.offsetMax = new Vector2(0, 0);
            // Placed 20 units left of centre after parenting. The overlay is dimmed, and
            // WebServiceCloseCallback hides it again.
            webServicePrefab.transform.localPosition = new Vector3(-20.0f, 0, 0);
            webServicePrefab.transform.localScale = Vector3.one;
            panel.SetActive(true);
            Debug.Log("选择联系在线客服");
        }, null);
    }

    private void WebServiceCloseCallback()
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// 打开分享界面
    /// </summary>
    public void OnShareBtn()
    {
        GameManager.Instance.ShowParentalgate(() =>
        {
            // The channel parameter is concatenated directly onto the stored URL, so that value
            // must already end in "?" or "&". A stored value ending in "?" gives
            // "...?channel_id=<id>".
            string shareUrl = PlayerPrefs.GetString(UserDefaultKey.ShareAppUrl) + "channel_id=" +
                              ApplicationUtil.GetChannelId();
            string shareImage = PlayerPrefs.GetString(UserDefaultKey.ShareAppImage);
            string shareDescription = PlayerPrefs.GetString(UserDefaultKey.ShareAppDescription);
            string shareTitle = PlayerPrefs.GetString(UserDefaultKey.ShareAppTitle);
            // Needs a Share component on this same GameObject; the stored title, description and
            // image are passed through unchanged.
            gameObject.GetComponent<Share>().ShowShareUrlUI(gameObject,
                shareUrl, shareTitle, shareDescription, shareImage);
        }, null);
    }

    /// <summary>
    /// Behaves in two ways depending on PassStartLearning. At 0 it reveals the login buttons. At 1
    /// it logs in with the UserInfo cached by a successful token check, and if none is cached yet
    /// it only clears the flag, so the next click shows the buttons.
    /// </summary>
    public void onClickMobile()
    {
        if (PlayerPrefs.GetInt(UserDefaultKey.PassStartLearning) == 0)
        {
            bool hideOneClickLogin = false;
            if (hideOneClickLogin)
            {
                Debug.Log("Login 关闭一键登录");
                onSwitchMobile();
            }
            else
            {
                // Keeps the container's x and moves it to btnStartLearning's y with z 0 over 0.5
                // s, then hides the start button.
                iTweenUtil.MoveTo(btnContainer, gameObject,
                    new Vector3(btnContainer.transform.position.x, btnStartLearning.transform.position.y, 0f), 0.5f,
                    0f, "MoveBtnContainer");
                btnStartLearning.SetActive(false);
                // Sets the icon from the stored agreement, which may already be 1 from an earlier
                // session.
                if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
                {
                    protocolBtn.GetComponent<Button>().image.sprite = protocolOff;
                }
                else
                {
                    protocolBtn.GetComponent<Button>().image.sprite = protocolOn;
                }
            }
        }
        else
        {
            if (info != null)
            {
                LoginSuccess(info);
            }
            else
            {
                PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 0);
                Debug.Log("info为空，需重新登录");
            }
        }
    }

    /// <summary>
    /// If agreement is missing, the agreement dialog opens instead. Otherwise it asks the Java
    /// activity to show its login and returns without a result; login only continues when
    /// LoginWeixinCallBack is called with the data.
    /// </summary>
    public void onClickWeixin()
    {
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
        {
            panel.SetActive(true);
            StartCoroutine(FadeProtocol(null, 0.03f));
        }
        else
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showWxLogin");
        }
    }

    public void onClickQQ()
    {
        // Same guard and hand-off as onClickWeixin, using showQQLogin; the result arrives through
        // LoginQQCallBack or LoginQQFail.
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
        {
            panel.SetActive(true);
            StartCoroutine(FadeProtocol(null, 0.03f));
        }
        else
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("showQQLogin");
        }
    }

    /// <summary>
    /// 一键登录
    /// </summary>
    public void onOneClickMobile()
    {
        // Guarded by agreement. On Android, if CheckEnvAvailable is true it asks the Java side for
        // a token, and onClickOneLogin continues with that token; otherwise it falls back to
        // phone-number entry. On iPhone nothing happens here, and other platforms go straight to
        // phone entry.
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
        {
            panel.SetActive(true);
            StartCoroutine(FadeProtocol(null, 0.03f));
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                bool checkEnv = jo.Call<bool>("CheckEnvAvailable");
                if (checkEnv)
                {
                    jo.Call("GetOneLoginToken");
                }
                else
                {
                    onSwitchMobile();
                }
            }
            else if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                onSwitchMobile();
            }
        }
    }

    /// <summary>
    /// 切换到手机号登录显示
    /// </summary>
    public void onSwitchMobile()
    {
        // Hides the whole button container while the phone login prefab is open; the prefab's
        // close callback shows it again. ShowNormalButton changes the buttons inside the container
        // while it is hidden.
        Debug.Log("Login onSwitchMobile");
        btnContainer.SetActive(false);
        GameObject loginMobile = Instantiate(Resources.Load("Prefabs/Mobile/mobileLogin")) as GameObject;
        loginMobile.transform.parent = loginMobileContent.transform;
        RectTransform dialogRect = loginMobile.GetComponent<RectTransform>();
        dialogRect.offsetMin = new Vector2(0, 0);
        dialogRect.offsetMax = new Vector2(0, 0);
        dialogRect.localScale = new Vector3(1f, 1f, 1f);
        MobileLogin mobileLogin = loginMobile.GetComponent<MobileLogin>();
        mobileLogin.MobileLoginCallback = (userInfo) =>
        {
            UserService.GetInstance().SetLoginType(UserService.LoginType.Mobile);
            LoginSuccess(userInfo);
        };
        mobileLogin.MobileLoginClose = () =>
        {
            btnContainer.SetActive(true);
        };
        ShowNormalButton();
    }


    /// <summary>
    /// 一键登录
    /// </summary>
    public void onClickOneLogin(string token)
    {
        // OneClickLogin takes two callbacks. The first receives a temporary token and opens
        // real-name verification in "onelogin" mode. The second receives a UserInfo and logs in
        // directly. Which one runs is decided inside UserDal. Both success paths record
        // LoginType.Guest.
        GameManager.GetInstance().ShowLoading("正在一键登录");
        StartCoroutine(dal.OneClickLogin(token, delegate(string tempToken, bool isOk, string msg)
        {
            GameManager.GetInstance().HideLoading();
            if (isOk)
            {
                GameObject realNamePrefab = Instantiate(
                        Resources.Load("Prefabs/RealName/realNamePrefabsLogin")) as GameObject;
                realNamePrefab.transform.parent = gameObject.transform;
                RealNameManager realNameManager = realNamePrefab.GetComponent<RealNameManager>();
                realNameManager.loginCallback = delegate(bool realNameOk, string realNameMsg, UserInfo userInfo)
                {
                    GameManager.GetInstance().HideLoading();

                    if (realNameOk)
                    {
                        UserService.GetInstance().SetLoginType(UserService.LoginType.Guest);
                        LoginSuccess(userInfo);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(realNameMsg))
                            GameManager.GetInstance().ShowMsg(realNameMsg);
                    }
                };
              
                // Set right after Instantiate. The component's Awake has already run by then, but
                // its Start has not, so Start sees these values.
                realNameManager.moduleName = "onelogin";
                realNameManager.tempToken = tempToken;
                RectTransform dialogRect = realNamePrefab.GetComponent<RectTransform>();
                dialogRect.offsetMin = new Vector2(0, 0);
                dialogRect.offsetMax = new Vector2(0, 0);
                realNamePrefab.transform.localPosition = new Vector3(0f, 0f, 0f);
                realNamePrefab.transform.localScale = Vector3.one;
                Debug.Log("加载实名认证");
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                    GameManager.GetInstance().ShowMsg(msg);
            }
        }, delegate(bool isOk, string msg, UserInfo userInfo)
        {
            GameManager.GetInstance().HideLoading();
            if (isOk)
            {
                UserService.GetInstance().SetLoginType(UserService.LoginType.Guest);
                LoginSuccess(userInfo);
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                    GameManager.GetInstance().ShowMsg(msg);
            }
        }));
    }

    // 游客登录，不需要输入密码
    public void onClickGuest()
    {
        // No credentials are passed; the server response alone decides success, and the login is
        // recorded as Guest.
        GameManager.GetInstance().ShowLoading("正在游客登录");
        StartCoroutine(dal.GuestLoagin(delegate(bool isOk, string msg, UserInfo userInfo)
        {
            GameManager.GetInstance().HideLoading();
            if (isOk)
            {
                UserService.GetInstance().SetLoginType(UserService.LoginType.Guest);
                LoginSuccess(userInfo);
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                    GameManager.GetInstance().ShowMsg(msg);
            }
        }));
    }

    /// <summary>
    /// 微信登录回调
    /// </summary>
    /// <param name="data"></param>
    public void LoginWeixinCallBack(string data)
    {
        // The native data string goes to the server. If the account needs binding, the same string
        // becomes SnsInfo for the binding prefab. ReleaseWeixinLogin runs right after the
        // coroutine starts, not after it finishes.
        GameManager.GetInstance().ShowLoading("正在微信登录");
        StartCoroutine(
            dal.WeiXinLogin(data, delegate (bool isOk, string msg, bool needBinding, UserInfo userInfo)
            {
                GameManager.GetInstance().HideLoading();
                if (isOk)
                {
                    if (needBinding)
                    {
                        BindingMobile(UserService.LoginType.WeiXin, data);
                    }
                    else
                    {
                        UserService.GetInstance().SetLoginType(UserService.LoginType.WeiXin);
                        LoginSuccess(userInfo);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                        GameManager.GetInstance().ShowMsg(msg);
                }
            }));
        ReleaseWeixinLogin();
    }

    /// <summary>
    /// qq登录回调
    /// </summary>
    /// <param name="data"></param>
    public void LoginQQCallBack(string data)
    {
        GameManager.GetInstance().ShowLoading("正在QQ登录");
        StartCoroutine(dal.QQLogin(data, delegate(bool isOk, string msg, bool needBinding, UserInfo userInfo)
        {
            GameManager.GetInstance().HideLoading();
            if (isOk)
            {
                if (needBinding)
                {
                    BindingMobile(UserService.LoginType.QQ, data);
                }
                else
                {
                    UserService.GetInstance().SetLoginType(UserService.LoginType.QQ);
                    LoginSuccess(userInfo);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                    GameManager.GetInstance().ShowMsg(msg);
            }
        }));
        ReleaseQQLogin();
    }

    /// <summary>
    /// 第三方登录授权回调后，进行手机号绑定
    /// </summary>
    private void BindingMobile(UserService.LoginType loginType, string snsInfo)
    {
        // The binding prefab is parented to this object, not loginMobileContent. IsBinding and
        // loginType are set so that a successful binding records the original third-party login
        // type.
        GameObject loginMobilePrefab = Instantiate(Resources.Load("Prefabs/Mobile/mobileBinding")) as GameObject;
        loginMobilePrefab.transform.parent = gameObject.transform;
        RectTransform dialogRect = loginMobilePrefab.GetComponent<RectTransform>();
        dialogRect.offsetMin = new Vector2(0, 0);
        dialogRect.offsetMax = new Vector2(0, 0);
        dialogRect.localScale = new Vector3(1f, 1f, 1f);
        MobileLogin mobileLoginScript = loginMobilePrefab.GetComponent<MobileLogin>();
        mobileLoginScript.loginType = loginType;
        mobileLoginScript.SnsInfo = snsInfo;
        mobileLoginScript.IsBinding = true;
        mobileLoginScript.MobileLoginCallback = (userInfo) =>
        {
            UserService.GetInstance().SetLoginType(loginType);
            LoginSuccess(userInfo);
        };
        mobileLoginScript.MobileLoginClose = () =>
        {
            // The close callback removes the listener that was added below, so opening the binding
            // repeatedly does not pile listeners onto the shared back button.
            BindingBackBtn.GetComponent<Button>().onClick.RemoveListener(mobileLoginScript.onCloseMobileLogin);
            BindingBackBtn.SetActive(false);
        };
        BindingBackBtn.SetActive(true);
        BindingBackBtn.GetComponent<Button>().onClick.AddListener(mobileLoginScript.onCloseMobileLogin);
        // Moving it to the last sibling draws the back button after, and so on top of, the binding
        // prefab that was just added.
        BindingBackBtn.transform.SetAsLastSibling();
    }

    public void LoginWeixinFail(string msg)
    {
        // The message shown is a fixed prefix with the native error text appended; no login state
        // is changed.
        GameManager.Instance.ShowMsg("微信登录失败，错误信息：" + msg);
        ReleaseWeixinLogin();
    }

    public void LoginQQFail(string msg)
    {
        GameManager.Instance.ShowMsg("QQ登录失败，错误信息：" + msg);
        ReleaseQQLogin();
    }

    /// <summary>
    /// Single exit point for every login route. Only accounts that are both VIP and flagged
    /// IsTooManyDevice are blocked; all others go on to UpdateProgress.
    /// </summary>
    private void LoginSuccess(UserInfo userInfo)
    {
        Debug.Log("Login LoginSuccess1");
        if (userInfo.IsVip && userInfo.IsTooManyDevice)
        {
            Debug.Log("Login LoginSuccess2");
            GameManager.GetInstance().HideLoading();
            // Blocked case: a left-aligned message with the user id, PassStartLearning cleared so
            // the next launch skips quick login, and a fresh phone login prefab whose success
            // calls LoginSuccess again.
            GameManager.Instance.ShowMsg("此账号（" + userInfo.UserId + "）登录设备数超过了最大值，请更换账号后再进行登录。如有问题，请联系客服。", null, TextAnchor.MiddleLeft);
            PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 0);
            GameObject loginMobile = Instantiate(Resources.Load("Prefabs/Mobile/mobileLogin")) as GameObject;

            loginMobile.transform.parent = loginMobileContent.transform;
            RectTransform dialogRect = loginMobile.GetComponent<RectTransform>();
            dialogRect.offsetMin = new Vector2(0, 0);
            dialogRect.offsetMax = new Vector2(0, 0);
            dialogRect.localScale = new Vector3(1f, 1f, 1f);
            MobileLogin mobileLogin = loginMobile.GetComponent<MobileLogin>();
            mobileLogin.MobileLoginCallback = (userInfos) =>
            {
                UserService.GetInstance().SetLoginType(UserService.LoginType.Mobile);
                LoginSuccess(userInfos);
            };
            mobileLogin.MobileLoginClose = () =>
            {

            };
        }
        else
        {
            UpdateProgress(userInfo);
        }
    }

    private void UpdateProgress(UserInfo userInfo)
    {
        // Membership gets the new user before the requests start, so the user-id checks in the
        // callbacks compare against this login.
        Membership.Instance.SetUserInfo(userInfo);

        RecommendResService.getInstance().RequestResList();
        
        // 加载用户学习进度
        StudyProgressDal studyDal = new StudyProgressDal();
        GameManager.GetInstance().ShowLoading("同步学习进度");
        StartCoroutine(studyDal.GetStudyProgress(
            delegate(bool isOk, string msg, IList<StudyProgressInfo> list, int userId)
            {
                // 用户id未变化，保证回调的时候，这个进度数据时新的
                if (isOk && list != null)
                {
                    // A response is applied only if its userId matches the current Membership
                    // user, so a stale response for another account is ignored. Failure or a null
                    // list is skipped silently and the flow still continues.
                    if (userId == Membership.Instance.UserId)
                    {
                        StudyProgressService.getInstance().CompareCloudProgress(list);
                    }
                }

                GameManager.GetInstance().HideLoading();
                // Set whether or not the sync worked, so the next launch tries quick login with
                // the saved token.
                PlayerPrefs.SetInt(UserDefaultKey.PassStartLearning, 1);
                // 设置学习时长默认30
                if (PlayerPrefs.GetInt(UserDefaultKey.TimeLimit, -1) == -1)
                {
                    PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, 30);
                    Messenger.Broadcast(MsgConst.LearningTimeChanged);
                }

                // 设置年龄段默认低龄段
                if (PlayerPrefs.GetInt(UserDefaultKey.LevelLimit, -1) == -1)
                {
                    // Default level limit of 2 written only when the key is unset, again using -1
                    // as the marker.
                    PlayerPrefs.SetInt(UserDefaultKey.LevelLimit, 2);
                }

                // 加载场景完成状态
                StartCoroutine(studyDal.GetSceneProgress((boolScene, msgScene, sceneProgresslist) =>
                {
                    // Only the first entry's user_id is checked against the current user before
                    // the whole list is compared. An empty or failed result is skipped, and
                    // MainScene still loads.
                    if (boolScene && sceneProgresslist != null && sceneProgresslist.Count > 0)
                    {
                        if (sceneProgresslist[0].user_id == Membership.Instance.UserId)
                        {
                            SceneProgressService.getInstance().CompareCloudProgress(sceneProgresslist);
                        }
                    }

                    GameManager.GetInstance().HideLoading();
                    PackageSceneHelper.LoadScene("MainScene", true);
                }));
            }));
    }

    /// <summary>
    /// 销毁QQ登录资源
    /// </summary>
    private void ReleaseQQLogin()
    {
    }

    /// <summary>
    /// 销毁微信登录资源
    /// </summary>
    private void ReleaseWeixinLogin()
    {
    }


    /// <summary>
    /// dal is created in Start and reused by every login coroutine. info is set only by a
    /// successful token check and is read by onClickMobile.
    /// </summary>
    private UserDal dal;
    private UserInfo info;

    #region 联合运营

    /// <summary>
    /// 点击联合运营
    /// </summary>
    public void ClickJointOperation()
    {
        // Guarded by agreement like the other entries. After agreement, the Java call is made only
        // when the stored channel tag equals UmChannelXiaomi.
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex, 0) == 0)
        {
            panel.SetActive(true);
            StartCoroutine(FadeProtocol(null, 0.03f));
        }
        else
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (UmConfigTag == UmChannelXiaomi)
            {
                Debug.Log("UmChannelXiaomi");
                string[] param = { "1", "", "", "" };
                // string[] converts to object[], so the array becomes the params argument list
                // itself, and the Java method receives four separate string arguments.
                jo.Call("XiaomiApiCall", param);
            }
        }
    }

    /// <summary>
    /// 小米登录回调
    /// </summary>
    /// <param name="data"></param>
    public void LoginXiaomiCallBack(string data)
    {
        // Follows the same flow as LoginWeixinCallBack: the data goes to XiaomiLogin, and it is
        // reused for binding when the server asks for it. On success the login type recorded is
        // xiaomi.
        GameManager.GetInstance().ShowLoading("正在小米登录");
        StartCoroutine(
            dal.XiaomiLogin(data, delegate (bool isOk, string msg, bool needBinding, UserInfo userInfo)
            {
                GameManager.GetInstance().HideLoading();
                if (isOk)
                {
                    if (needBinding)
                    {
                        BindingMobile(UserService.LoginType.xiaomi, data);
                    }
                    else
                    {
                        UserService.GetInstance().SetLoginType(UserService.LoginType.xiaomi);
                        LoginSuccess(userInfo);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                        GameManager.GetInstance().ShowMsg(msg);
                }
            }));
        ReleaseWeixinLogin();
    }

    #endregion
}
