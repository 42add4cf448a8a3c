/*
 * Creates one persistent UI host from a prefab the first time it is needed, and gives the whole
 * app one entry point to its child panels: message box, loading spinner, back button, parental
 * gate and progress bar. It also loads transition prefabs and network alerts on demand. Awake
 * caches each child panel by name, so the pass-through methods work only after it has run. Start
 * records the first launch date and fires the study-time, cache-time and app-list requests. Update
 * then checks study time once a second, while focus and pause events resume or pause it.
 * HavePopupCanvas reads back each panel's own shown flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the Instance getter and cleared by DestoryInstance.
    /// </summary>
    private static GameManager _instance;
    public static GameManager GetInstance()
    {
        return GameManager.Instance;
    }

    public static GameManager Instance
    {
        get
        {
            // The first access loads Prefabs/GameManager from Resources and instantiates it, and
            // later accesses return the cached component. The object is renamed to GameManager
            // because DestoryInstance finds it by that name.
            if (_instance == null)
            {
                GameObject gameManagerGameObj = Instantiate(Resources.Load<GameObject>("Prefabs/GameManager"));
                gameManagerGameObj.name = "GameManager";
                if (gameManagerGameObj != null)
                {
                    _instance = gameManagerGameObj.GetComponent<GameManager>();
                }
            }
            return _instance;
        }
    }

    public bool IsShowTransition = false;

    private ExceptionBehaviour exceptionBehaviour;
    private MessageBoxBehaviour messageBoxBehaviour;
    private LoadingBehaviour loadingBehaviour;
    private GameBackBehaviour gameBackBehaviour;
    private ParentalgateUI parentalgateUI;
    private ProgressUI progressUI;

    private GameObject transition;

    public void Init()
    {
    }

    /// <summary>
    /// Finds the object by name rather than through _instance, then clears the field so the next
    /// Instance access builds a fresh copy.
    /// </summary>
    public static void DestoryInstance()
    {
        if (_instance != null)
        {
            Destroy(GameObject.Find("GameManager"));
            _instance = null;
        }
    }

    void Awake()
    {
        // Keeps the host and its child panels alive across scene loads, so the panel references
        // cached below stay valid.
        DontDestroyOnLoad(this.gameObject);

        this.gameObject.GetComponent<Canvas>().scaleFactor = ApplicationUtil.GetScaleFactor();
        PathHelper.InitPath();

        exceptionBehaviour = this.gameObject.AddComponent<ExceptionBehaviour>();
        Loom.Initialize();

        // Each panel is looked up by its child name in the prefab. If a child is renamed, Find
        // returns null and the GetComponent call throws, which aborts the rest of Awake.
        messageBoxBehaviour = this.gameObject.transform.Find("PanelMessage").GetComponent<MessageBoxBehaviour>();
        loadingBehaviour = this.gameObject.transform.Find("PanelLoading").GetComponent<LoadingBehaviour>();
        gameBackBehaviour = this.gameObject.transform.Find("btnGameBack").GetComponent<GameBackBehaviour>();
        parentalgateUI = this.gameObject.transform.Find("ParentalgateUI").GetComponent<ParentalgateUI>();
        progressUI = this.gameObject.transform.Find("PanelProgress").GetComponent<ProgressUI>();
    }

    /// <summary>
    /// Countdown in seconds until the next study-time check; _intervalTime is the value it reloads
    /// to.
    /// </summary>
    private float _triggerTimer;
    private float _intervalTime;

    void Start()
    {
        _triggerTimer = 0;
        _intervalTime = 1.0f;
        // The EventSystem is kept as well, so the persistent UI still receives input after a scene
        // change.
        DontDestroyOnLoad(GameObject.Find("EventSystem"));

        // Written only when nothing is stored yet, so it keeps the local date of the first launch
        // in yyyy-MM-dd form.
        if (String.IsNullOrEmpty(PlayerPrefs.GetString(UserDefaultKey.FirstInstallTime)))
        {
            PlayerPrefs.SetString(UserDefaultKey.FirstInstallTime, DateTime.Now.ToString("yyyy-MM-dd"));
        }

        StudyTimeService.getInstance().BeginPlay();
        // The resource list is requested only inside this callback, after the cache-time request
        // has completed.
        CacheTimeService.getInstance().RequestCacheTime(() =>
        {
            SingleModuleService singleSrv = new SingleModuleService();
            singleSrv.RequestResList();

        });

        CommonCacheTimeService.getInstance().RequestCacheTime();

        AppListService.getInstance().RequestList();

        AppRecommendHelper.InitAppInstallStatus();
    }

    void Update()
    {
        // Counts down by frame time and clamps any negative value to exactly 0, which makes the
        // float equality test below reliable. Each time the timer hits 0, play time is checked and
        // the timer reloads to 1 s. The timer starts at 0, so the first check runs on the first
        // frame; at 60 fps it then fires about every 60 frames.
        if (_triggerTimer > 0)
        {
            _triggerTimer -= Time.deltaTime;
        }
        if (_triggerTimer < 0)
        {
            _triggerTimer = 0.0f;
        }
        if (_triggerTimer == 0)
        {
            StudyTimeService.getInstance().CheckPlayTime();
            _triggerTimer = _intervalTime;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Regaining focus resumes study-time counting. Losing focus does nothing here, because
        // pausing is handled in OnApplicationPause.
        if (hasFocus)
        {
            StudyTimeService.getInstance().BeginPlay();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            StudyTimeService.getInstance().PausePlay();
        }
    }

    public ExceptionBehaviour GetExceptionBehaviour()
    {
        return exceptionBehaviour;
    }

    public bool HavePopupCanvas()
    {
        // True while any of the four panels reports itself shown; the back button and network
        // alerts are not counted.
        if (messageBoxBehaviour.IsShowMsgBox
        ||loadingBehaviour.IsShowLoading
        ||parentalgateUI.IsShowParentalgate
        ||progressUI.IsShowProgress
        )
        {
            return true;
        }
        return false;
    }

    //1个按钮
    public void ShowMsg(string msg, Action actionCancel = null, TextAnchor textAlign = TextAnchor.MiddleCenter, string cancelTitle = null, string title = null)
    {
        messageBoxBehaviour.ShowMsgBox(msg, actionCancel, textAlign, cancelTitle, title);
    }

    public void ShowConfirmBox(string msg, Action actionConfirm = null, Action actionCancel = null, TextAnchor textAlign = TextAnchor.MiddleCenter, string leftButtonTitle = null, string rightButtonTitle = null, string title = null)
    {
        messageBoxBehaviour.ShowConfirmBox(msg, actionConfirm, actionCancel, textAlign, leftButtonTitle, rightButtonTitle, title);
    }

    /// <summary>
    /// A call with only a message binds to this overload rather than the longer ShowNetworkAlert,
    /// since C# prefers the candidate that needs no omitted optional arguments. Such a call
    /// therefore opens the shared message box, not the NetworkAlert prefab.
    /// </summary>
    public void ShowNetworkAlert(string msg)
    {
        ShowMsg(msg);
    }

    public void ShowLoading(String msg)
    {
        loadingBehaviour.ShowLoading(msg);
    }

    public void HideLoading()
    {
        loadingBehaviour.HideLoading();
    }

    /// <summary>
    /// Shows the back button; going back asks for confirmation first.
    /// </summary>
    public void ShowBtnBack()
    {
        gameBackBehaviour.ShowBtnBack(false);
    }

    public void ShowBtnBack(bool noAlertMsg)
    {
        gameBackBehaviour.ShowBtnBack(noAlertMsg);
    }

    public void ShowBtnBack(Action actionBack, Action actionReset)
    {
        gameBackBehaviour.ShowBtnBack(actionBack, actionReset, false, null);
    }

    public void ShowBtnBack(Action actionBack, Action actionReset, bool noAlertMsg)
    {
        gameBackBehaviour.ShowBtnBack(actionBack, actionReset, noAlertMsg, null);
    }

    public void ShowBtnBack(Action actionBack, Action actionReset, bool noAlertMsg, Action<GameObject> actionCustom)
    {
        gameBackBehaviour.ShowBtnBack(actionBack, actionReset, noAlertMsg, actionCustom);
    }

    public void SetBtnBackCustom(Action<GameObject> actionCustom)
    {
        gameBackBehaviour.SetBtnBackCustom(actionCustom);
    }

    public void HideBtnBack()
    {
        gameBackBehaviour.HideBtnBack();
    }

    public void HideBtnBackNoStatus()
    {
        gameBackBehaviour.HideBtnBackNoStatus();
    }

    public bool GetIsShowStatus()
    {
        return gameBackBehaviour.GetIsShowStatus();
    }

    public void ShowParentalgate(Action correctAction, Action cancelAction = null, string msg = null)
    {
        parentalgateUI.ShowParentalgate(correctAction, cancelAction, msg);
    }

    public void ShowProgress(string title, string msg, bool isloading)
    {
        progressUI.ShowPanel(title, msg, isloading);
    }

    public void UpdateProgress(float progress)
    {
        progressUI.UpdateProgress(progress);
    }

    public void UpdateProgress(float progress, int downloadLength, int totalLength)
    {
        progressUI.UpdateProgress(progress, downloadLength, totalLength);
    }

    public void CloseProgress()
    {
        progressUI.CloseProgress();
    }

    /// <summary>
    /// The transition field holds the shown prefab until it destroys itself, so a call while one is
    /// shown finishes its show instead of making another.
    /// </summary>
    public void ShowTransition(bool autoTranstion, LoadingType loadingType)
    {
        if (transition == null)
        {
            // The prefab path comes from the enum member's name, so each LoadingType value used
            // needs a prefab of the same name under Prefabs/Loading.
            string loadingPrefabName = loadingType.ToString();
            GameObject transitionGameObj = transition = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Loading/" + loadingPrefabName), this.gameObject.transform);
            transitionGameObj.name = loadingPrefabName;
            // Index 1 places the transition right after the first child, and UI siblings that come
            // later in the hierarchy draw over it.
            transitionGameObj.transform.SetSiblingIndex(1);
            transitionGameObj.transform.localScale = Vector3.one;
            transitionGameObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            transitionBehaviour = transition.GetComponent<TransitionBehaviour>();
            if (transitionBehaviour != null)
            {
                if (transitionBehaviour.IsShow == true)
                {
                    transitionBehaviour.FinishShowTransition();
                }
            }

        }
    }

    /// <summary>
    /// Cached by ShowTransition and HideTransition. Once the transition object is destroyed,
    /// Unity's overloaded == makes this stale reference compare equal to null, so HideTransition
    /// then does nothing.
    /// </summary>
    TransitionBehaviour transitionBehaviour;
    public void HideTransition()
    {
        if (transition != null)
        {
            transitionBehaviour = transition.GetComponent<TransitionBehaviour>();
        }
        if (transitionBehaviour != null)
        {
            // The show phase is finished before hiding, the same step ShowTransition takes on a
            // repeat call.
            if (transitionBehaviour.IsShow == true)
            {
                transitionBehaviour.FinishShowTransition();
            }
            transitionBehaviour.HideTransition();
        }

    }

    public void ShowNetworkAlert(string msg, string alertSettingKey = null, Action actionConfirm = null, string audio = null
        , TextAnchor textAlign = TextAnchor.MiddleCenter, string confirmTitle = null, string title = null)
    {
        // GameObject.Find sees only active objects named NetworkAlert, so at most one alert is
        // open at a time. While one is up, further calls are dropped along with their callbacks.
        if (GameObject.Find("NetworkAlert") != null)
        {
            return;
        }
        GameObject alertObj = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Common/NetworkAlert"));
        // Assigning parent keeps the world transform, so the scale is reset to 1 and the offsets
        // are zeroed afterwards. Zero offsets put the rect's edges on its anchors.
        alertObj.transform.parent = this.gameObject.transform;
        alertObj.name = "NetworkAlert";

        RectTransform rect = alertObj.GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);
        rect.localScale = new Vector3(1, 1, 1);

        alertObj.GetComponent<NetworkAlertBehaviour>().ShowAlert(msg, alertSettingKey, actionConfirm, audio, textAlign, confirmTitle, title);
    }

    public void WaitAction(float second, Action actionCallback)
    {
        // The coroutine runs on this persistent object, so it survives scene loads. It stops
        // without calling the callback if this object is disabled or destroyed, for example by
        // DestoryInstance.
        StartCoroutine(WaitActionEnumerator(second, actionCallback));


    }

    IEnumerator WaitActionEnumerator(float second, Action actionCallback)
    {
        yield return new WaitForSeconds(second);
        actionCallback();
    }

    public void BackIsInstallation(string isInstallation)
    {
        // Expects two integers joined by &. For example, "1&3" marks (AppRecommendType)3 as
        // installed, while "0&3", or any flag other than 1, marks it as not installed. Input
        // without & or with non-numeric parts throws before anything is set.
        string[] list = isInstallation.Split(new string[] { "&" }, StringSplitOptions.None);
        int installation = int.Parse(list[0]);
        AppRecommendType appType = (AppRecommendType)int.Parse(list[1]);

        if (installation == 1)
        {
            AppListService.getInstance().SetAppInstall(appType, true);
        }
        else
        {
            AppListService.getInstance().SetAppInstall(appType, false);
        }
    }
}
