/*
 * Drives a phone-number login or account-binding panel: the user enters a number, requests an SMS
 * captcha, then submits number and captcha. Requesting a captcha disables the verify button and,
 * on success, runs a countdown through InvokeRepeating before enabling it again. Submitting calls
 * UserDal.MobileLogin or MobileBinding depending on IsBinding; each takes two callbacks, one that
 * opens the real-name verification prefab and one that receives a finished UserInfo. Both routes
 * end in MobileLoginCallback, and closing invokes MobileLoginClose before destroying the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class MobileLogin : MonoBehaviour
{
    public GameObject btnVerify;
    public UnityEngine.UI.InputField inputCaptcha;
    public UnityEngine.UI.InputField inputMobile;
    public GameObject countdown;
    public Text btnLoginText;
    [HideInInspector]
    public bool IsBinding = false;
    [HideInInspector]
    public UserService.LoginType loginType;
    [HideInInspector]
    public string SnsInfo;
    /// <summary>
    /// Invoked with the user after a successful login; it is called without a null check, so it has
    /// to be assigned before a login completes.
    /// </summary>
    public System.Action<UserInfo> MobileLoginCallback;
    public System.Action MobileLoginClose;


    /// <summary>
    /// Text component of the countdown object, cached in Start; it shows status text first and then
    /// the remaining seconds.
    /// </summary>
    private Text textCountdown;
    /// <summary>
    /// Seconds left in the captcha cooldown: set to 60 on success and lowered by one on each
    /// BeginCountdown call.
    /// </summary>
    private int countdownNum;
    UserDal dal;

    private int count;
    /// <summary>
    /// Creates the data-access object and caches the countdown Text, both of which the click
    /// handlers use, so Start has to run before any click.
    /// </summary>
    void Start()
    {
        dal = new UserDal();
        textCountdown = countdown.GetComponent<Text>();
    }
    public void MobileInputEnd(string value)
    {
        inputMobile.DeactivateInputField();

    }
    public void CaptchaInputEnd(string value)
    {
        inputCaptcha.DeactivateInputField();
    }
    /// <summary>
    /// Changes the label only when binding; otherwise the button keeps the text it has in the
    /// scene.
    /// </summary>
    public void InitUI()
    {

        if (this.IsBinding)
        {
            btnLoginText.text = "绑定";
        }
        
    }
    public void onClickCaptcha()
    {

        string mobile = inputMobile.text;
        // An empty number is rejected before any UI change, so the button stays enabled.
        if (string.IsNullOrEmpty(mobile))
        {
            GameManager.Instance.ShowMsg("请输入手机号码", null, TextAnchor.MiddleCenter);
            return;
        }

        // The button is disabled and greyed out before the request, so repeated taps cannot start
        // a second request while one is pending.
        btnVerify.GetComponent<Button>().enabled = false;
        btnVerify.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Mobile/mobile_verifi_off");
        textCountdown.text = "正在获取";
        textCountdown.fontSize = 20; ;
        btnVerify.transform.Find("Text").gameObject.SetActive(false);
        countdown.SetActive(true);
        // The request runs as a coroutine on this MonoBehaviour, so destroying the panel stops it
        // before the callback runs.
        StartCoroutine(dal.GetCaptcha(mobile, (isOk, msg, value) =>
        {
            if (isOk)
            {
                textCountdown.fontSize = 35;
                this.countdownNum = 60;
                textCountdown.text = this.countdownNum.ToString();
                // The first call runs at once (delay 0), so the display drops from 60 straight to
                // 59; the 60th call, about 59 seconds later, reaches 0 and restores the button.
                InvokeRepeating("BeginCountdown", 0, 1);

            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleCenter);

                }
                else
                {
                    GameManager.Instance.ShowMsg("获取验证码失败", null, TextAnchor.MiddleCenter);
                }
                // On failure the button, label and sprite return to the same state that the end of
                // the countdown produces.
                btnVerify.GetComponent<Button>().enabled = true;
                countdown.SetActive(false);
                btnVerify.transform.Find("Text").gameObject.SetActive(true);
                btnVerify.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Mobile/mobile_verifi_on");
            }

        }));
    }
    //开始倒计时
    void BeginCountdown()
    {
        this.countdownNum--;
        textCountdown.text = this.countdownNum.ToString();
        // Testing <= 0 rather than == 0 also stops the repeat if the counter is already at or
        // below zero.
        if (this.countdownNum <= 0)
        {
            // Cancelling by method name stops the InvokeRepeating started in onClickCaptcha.
            CancelInvoke("BeginCountdown");
            btnVerify.GetComponent<Button>().enabled = true;
            countdown.SetActive(false);
            btnVerify.transform.Find("Text").gameObject.SetActive(true);
            btnVerify.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Mobile/mobile_verifi_on");
        }
    }
    /// <summary>
    /// Checks only that both fields are non-empty before sending them.
    /// </summary>
    public void onMobileLogin()
    {
        #region 判断手机号是否合法
        string mobile = inputMobile.text;
        if (string.IsNullOrEmpty(mobile))
        {
            GameManager.Instance.ShowMsg("请输入手机号码", null, TextAnchor.MiddleCenter);
            return;
        }
        #endregion

        #region 验证码
        string captcha = inputCaptcha.text;
        if (string.IsNullOrEmpty(captcha))
        {
            GameManager.Instance.ShowMsg("请输入手机验证码", null, TextAnchor.MiddleCenter);
            return;
        }
        #endregion

        if (this.IsBinding)
        {
            // The first callback receives mobile, captcha, login type and SNS info, and copies
            // them onto the real-name panel's temp fields.
            StartCoroutine(dal.MobileBinding(mobile, captcha, this.loginType, this.SnsInfo, (isOk, msg, mobile1, captcha1, loginType1, SnsInfo1) =>
            {
                GameManager.GetInstance().HideLoading();
                if (isOk)
                {
                            GameObject realNamePrefabs = Instantiate(Resources.Load<GameObject>("Prefabs/RealName/realNamePrefabsLogin"));
                            // The binding panel is parented to this panel's parent, one level
                            // above where the login route puts it.
                            realNamePrefabs.transform.parent = this.gameObject.transform.parent;
                            RealNameManager realManager = realNamePrefabs.GetComponent<RealNameManager>();
                            // The outcome of real-name verification decides the result: success
                            // passes the user to MobileLoginCallback, and failure shows only a
                            // non-empty message.
                            realManager.loginCallback = (isOk2, msg2, userInfo) =>
                            {
                                GameManager.GetInstance().HideLoading();
                                if (isOk2)
                                {
                                    this.MobileLoginCallback(userInfo);
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(msg2))
                                    {
                                        GameManager.GetInstance().ShowMsg(msg2, null, TextAnchor.MiddleCenter);
                                    }

                                }
                            };
                            realManager.moduleName = "binding";
                            realManager.tempMobile = mobile1;
                            realManager.tempCaptcha = captcha1;
                            realManager.tempLoginType = loginType1;
                            realManager.tempSnsInfo = SnsInfo1;
                            RectTransform rtTran = realNamePrefabs.GetComponent<RectTransform>();
                            // Zero offsets make the RectTransform fill its anchor area in the new
                            // parent; position and scale are reset because assigning
                            // transform.parent keeps world values.
                            rtTran.offsetMin = new Vector2(0.0f, 0.0f);
                            rtTran.offsetMax = new Vector2(0.0f, 0.0f);
                            realNamePrefabs.transform.localPosition = new Vector3(0f, 0f, 0f);
                            realNamePrefabs.transform.localScale = Vector3.one;
                            Debug.Log("加载实名认证");
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GameManager.GetInstance().ShowMsg(msg, null, TextAnchor.MiddleCenter);
                    }
                }
            }, (isOk, msg, userInfo) =>
            {
                GameManager.GetInstance().HideLoading();
                if (isOk)
                {
                    this.MobileLoginCallback(userInfo);
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GameManager.GetInstance().ShowMsg(msg, null, TextAnchor.MiddleCenter);
                    }
                }
            }));

        }
        else
        {
            // The login route passes only mobile and captcha, so the real-name panel gets no login
            // type or SNS info and its moduleName is "login".
            StartCoroutine(dal.MobileLogin(mobile, captcha, (isOk, msg, mobile1, captcha1) =>
            {
                GameManager.GetInstance().HideLoading();
                if (isOk)
                {
                    GameObject realNamePrefabs = Instantiate(Resources.Load<GameObject>("Prefabs/RealName/realNamePrefabsLogin"));
                    // Parented two levels up, unlike the binding route.
                    realNamePrefabs.transform.parent = this.gameObject.transform.parent.parent;
                    RealNameManager realManager = realNamePrefabs.GetComponent<RealNameManager>();
                    realManager.loginCallback = (isOk2, msg2, userInfo) =>
                    {
                        GameManager.GetInstance().HideLoading();
                        if (isOk2)
                        {
                            
                            this.MobileLoginCallback(userInfo);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(msg2))
                            {
                                GameManager.GetInstance().ShowMsg(msg2, null, TextAnchor.MiddleCenter);
                            }
                            
                        }
                    };
                    realManager.moduleName = "login";
                    realManager.tempMobile = mobile1;
                    realManager.tempCaptcha = captcha1;
                    RectTransform rtTran = realNamePrefabs.GetComponent<RectTransform>();
                    rtTran.offsetMin = new Vector2(0.0f, 0.0f);
                    rtTran.offsetMax = new Vector2(0.0f, 0.0f);
                    realNamePrefabs.transform.localPosition = new Vector3(0f, 0f, 0f);
                    realNamePrefabs.transform.localScale = Vector3.one;
                    Debug.Log("加载实名认证");
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GameManager.GetInstance().ShowMsg(msg, null, TextAnchor.MiddleCenter);
                    }
                }
            }, (isOk, msg, userInfo) =>
            {
                GameManager.GetInstance().HideLoading();
                if (isOk)
                {
                    this.MobileLoginCallback(userInfo);
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GameManager.GetInstance().ShowMsg(msg, null, TextAnchor.MiddleCenter);
                    }
                }
            }));
        }
    }


    /// <summary>
    /// Notifies the optional listener first, then destroys the whole panel object.
    /// </summary>
    public void onCloseMobileLogin()
    {
        if (this.MobileLoginClose != null)
        {
            this.MobileLoginClose();
        }
        Destroy(this.gameObject);
    }
}
