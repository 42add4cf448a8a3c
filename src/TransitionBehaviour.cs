/*
 * Base class for loading-transition overlays that survive scene loads. Start marks the transition
 * as shown, schedules a back button after ten seconds and listens for LoadSceneComplete.
 * Subclasses animate through TransitionInit and UpdateTransition, then call ShowComplete or
 * HideComplete. Showing ends by loading TransitionScene and asking LoadingCtrl to load the target
 * scene. Hiding starts on LoadSceneComplete, or on an active-scene change when beginCheckScene is
 * set, and ends by destroying the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionBehaviour : MonoBehaviour
{

    public AudioSource audioDub;
    bool isAutoTranstion = false;
    [HideInInspector]
    public bool IsShow;

    [HideInInspector]
    public int animStep = 0;
    string preSceneName;
    bool beginCheckScene = false;
    private bool isLoadScene = false;

    GameObject tips;
    // Use this for initialization
    void Start()
    {

        GameManager.Instance.IsShowTransition = true;
        // The overlay must persist, because ShowComplete loads TransitionScene and then the target
        // scene while it is still on screen.
        DontDestroyOnLoad(gameObject);

        isAutoTranstion = false;
        beginCheckScene = false;
        animStep = 0;
        Transform loadingAudioDub = gameObject.transform.Find("LoadingAudioDub");
        if (loadingAudioDub != null)
        { 
            audioDub = loadingAudioDub.GetComponent<AudioSource>(); 
        }
        TransitionInit();

        Invoke("ShowBtnBack", 10);
        // The matching removal is in OnDestroy, so destroying the overlay stops it reacting to
        // later scene loads.
        Messenger.AddListener(MsgConst.LoadSceneComplete, LoadSceneComplete);

        tips = GameObject.Find("loadingTips");
        
     
        if (tips != null)
        {
            // PlayerPrefs.GetInt returns 0 for an absent key, so the tips stay hidden unless the
            // key is explicitly set to 1.
            if (PlayerPrefs.GetInt(UserDefaultKey.Auditing) == 1)
            {
                Vector3 p = tips.GetComponent<RectTransform>().localPosition;
                p.y = -321;
                tips.GetComponent<RectTransform>().localPosition = p;
                tips.SetActive(true);
            }
            else
            {
                tips.SetActive(false);
            }
        }
    }


    protected virtual void TransitionInit()
    {

    }

    protected void ShowComplete()
    {
        // TransitionScene is loaded first, then FinishShowTransition asks LoadingCtrl for the real
        // scene.
        SceneManager.LoadScene("TransitionScene");
        FinishShowTransition();
    }

    protected void HideComplete()
    {
        // The animStep guard makes FinishHideTransition run at most once from this path.
        if (animStep != 3)
        {
            animStep = 3;
            FinishHideTransition();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTransition();
        if (beginCheckScene)
        {
            if (SceneManager.GetActiveScene().name != preSceneName)
            {
                beginCheckScene = false;
                HideTransition();
            }
        }
    }

    protected virtual void UpdateTransition()
    {

    }

    void OnDestroy()
    {
        Messenger.RemoveListener(MsgConst.LoadSceneComplete, LoadSceneComplete);
    }

    public virtual void HideTransition()
    {
        GameManager.Instance.IsShowTransition = false;

        if (tips != null)
        {
            tips.SetActive(false);
        }
    }

    public void FinishShowTransition()
    {
        IsShow = true;
        if (isAutoTranstion)
        {
            beginCheckScene = true;
        }

        // The target scene load begins only after IsShow is set.
        BeginLoadScene();
    }

    public void FinishHideTransition()
    {
        // Destroying the object also triggers OnDestroy, which removes the LoadSceneComplete
        // listener.
        Destroy(gameObject);
    }

    void BeginLoadScene()
    {

        LoadingCtrl.getInstance().LoadScene();
    }

    void LoadSceneComplete()
    {
        HideTransition();
    }

    void ShowBtnBack()
    {
        Instantiate(Resources.Load<GameObject>("Prefabs/Loading/CanvasBack"));
    }
}
