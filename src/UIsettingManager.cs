/*
 * Drives the settings screen: it loads the user's profile, fills the account panel (UserInfoCtrl),
 * switches between the account, learning and customer-service tabs, and saves edits. The public
 * temp* fields are an edit buffer: InitInfo seeds them from the loaded profile, UserInfoCtrl
 * writes user edits into them, and OnSaveUserInfoBtn copies them into info and uploads it.
 * CheckInfoChanged decides whether logout or leaving the scene first asks to save. Until a profile
 * has loaded, info is null and every exit path proceeds without a prompt.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
public class UIsettingManager : MonoBehaviour
{
    /// <summary>
    /// Data-access object for the profile fetch and update coroutines, created in Awake.
    /// </summary>
    private UserDal dal;
    /// <summary>
    /// Profile returned by the server. It stays null if loading fails, which turns off change
    /// detection and saving.
    /// </summary>
    private UserInfo info = null;
    public CircleImage avatarImage;
    public Text babyNameLeft;
    public Text verText;
    public Button userInfoBtn;
    public Image wbgu;
    public Text userInfoText;
    public Image userInfoCtrl;
    UserInfoCtrl userinfoCtrlCS;
    public Button learningSettingBtn;
    public Image wbgl;
    public Text learningText;
    public Image learningSettingCtrl;
    LearningSettingCtrl learningSettingCtrlCS;
    public GameObject panel;
    public Text exitText;
    public Text customerServiceText;
    public Image customerServicebg;
    public Image wbgc;
    [HideInInspector]
    public GameObject cusCloseBtn;

    [HideInInspector]
    public string tempBabyName;
    [HideInInspector]
    public int tempGender;
    [HideInInspector]
    public string tempAvatar;
    [HideInInspector]
    public bool tempIsSystemAvatar;
    [HideInInspector]
    public int tempAge;
    [HideInInspector]
    public string tempPostName;
    [HideInInspector]
    public string tempPostAddress;
    List<string> btnNameList = new List<string>();

    private void Awake()
    {
        // Makes sure a GameManager object exists before the GameManager calls in this class run.
        // The rename removes the "(Clone)" suffix Unity adds, so later Find calls match.
        if (GameObject.Find("GameManager") == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GameManager"));
            go.name = "GameManager";
        }
        dal = new UserDal();
        // The child controllers are looked up here so InitInfo and the tab handlers can use them
        // from Start onward.
        userinfoCtrlCS = userInfoCtrl.GetComponent<UserInfoCtrl>();
        learningSettingCtrlCS = learningSettingCtrl.GetComponent<LearningSettingCtrl>();
    }

    // Start is called before the first frame update
    void Start()
    {
        InitInfo();
        StatsService.GetInstance().ModuleClick(StatsService.ModuleType.Setting);

    }

    public void InitInfo()
    {
        // The channel ID label is set before and independently of the profile request, so it shows
        // even if loading fails.
        userinfoCtrlCS.channelId.text = "渠道ID : "+ApplicationUtil.GetChannelId().ToString();
        StartCoroutine(dal.GetUserInfo(Membership.GetInstance().UserId, (bool isok,string msg, UserInfo userinfo) =>
        {
            if (isok)
            {
                info = userinfo;
                // An empty server nickname is treated as a profile not yet filled in. Age, gender
                // and nickname then come from PlayerPrefs, and FirstLogin is set to 0.
                if (string.IsNullOrEmpty(info.NickName))
                {
                    info.Age = PlayerPrefs.GetInt(UserDefaultKey.Age);
                    info.Gender = PlayerPrefs.GetInt(UserDefaultKey.Gender);
                    info.NickName = PlayerPrefs.GetString(UserDefaultKey.Nickname);
                    info.FirstLogin = 0;
                }
                userinfoCtrlCS.userId.text = info.UserId.ToString();
                userinfoCtrlCS.BabyNameInput.text = info.NickName;
                babyNameLeft.text = info.NickName;
                // tempAvatar is seeded immediately from the URL, not when the image arrives, so
                // the buffer matches the profile even if the download never completes.
                tempAvatar = info.Avatar;
                if (!string.IsNullOrEmpty(info.Avatar))
                {
                    Debug.Log("Avatar:" + info.Avatar);
                    StartCoroutine(AsyncImageBehaviour.GetInstance().SetImageBlock(info.Avatar, (Sprite sprite) =>
                    {
                        avatarImage.sprite = sprite;
                        userinfoCtrlCS.babyavatarRight.sprite = sprite;
                        tempAvatar = info.Avatar;
                    }));
                }
                else
                {
                    Debug.Log("头像URL为空，选择默认头像显示");
                }
                // Only gender codes 1, 2 and 0 are mapped to a label. Any other code leaves both
                // the label and tempGender at their previous values.
                if (info.Gender == 1)
                {
                    userinfoCtrlCS.babySex.text = "男";
                    tempGender = 1;
                }
                else if (info.Gender == 2)
                {
                    userinfoCtrlCS.babySex.text = "女";
                    tempGender = 2;
                }
                else if (info.Gender == 0)
                {
                    userinfoCtrlCS.babySex.text = "未知";
                    tempGender = 0;
                }
                userinfoCtrlCS.babyage.text = info.Age.ToString() + "岁";
                userinfoCtrlCS.PostNameInput.text = info.PostName;
                userinfoCtrlCS.PostAddressInput.text = info.PostAddress;
                verText.text = "当前版本：v" + Application.version;
                tempIsSystemAvatar = info.IsSystemAvatar;
                tempBabyName = info.NickName;
                tempAge = info.Age;
                tempPostName = info.PostName;
                tempPostAddress = info.PostAddress;
                PlayerPrefs.SetInt(UserDefaultKey.NeedRealNameIndex, info.NeedRealName);
                // The flag is stored and then read back. Any value other than 1 re-enables the
                // real-name button in its unverified look. OnRealNameCallBack in UserInfoCtrl
                // writes 1 to the same key.
                if(PlayerPrefs.GetInt(UserDefaultKey.NeedRealNameIndex, 0) != 1)
                {
                    userinfoCtrlCS.realNameBtn.GetComponent<Button>().enabled = true;
                    userinfoCtrlCS.realNameBtn.GetComponent<Button>().image.sprite = userinfoCtrlCS.realnameSpriteOff;
                    userinfoCtrlCS.realNameBtn.transform.GetChild(0).GetComponent<Text>().text = "点击认证";
                }
                Membership.GetInstance().SetUserInfo(info);
            }
            else
            {
                // On failure, the panel shows values from PlayerPrefs, with age defaulting to 1
                // and nickname to "Mike". The temp* fields and info are left untouched, so
                // CheckInfoChanged keeps returning false.
                GameManager.Instance.ShowMsg(msg);
                userinfoCtrlCS.babyage.text = PlayerPrefs.GetInt(UserDefaultKey.Age,1).ToString() + "岁";
                if (string.IsNullOrEmpty(PlayerPrefs.GetString(UserDefaultKey.Nickname)))
                {
                    userinfoCtrlCS.BabyNameInput.text = "Mike";
                    babyNameLeft.text = "Mike";
                }
                else
                {
                    userinfoCtrlCS.BabyNameInput.text = PlayerPrefs.GetString(UserDefaultKey.Nickname);
                    babyNameLeft.text = PlayerPrefs.GetString(UserDefaultKey.Nickname);
                }
                if (PlayerPrefs.GetInt(UserDefaultKey.Gender) == 1)
                {
                    userinfoCtrlCS.babySex.text = "男";
                }
                else if (PlayerPrefs.GetInt(UserDefaultKey.Gender) == 2)
                {
                    userinfoCtrlCS.babySex.text = "女";
                }
                else if (PlayerPrefs.GetInt(UserDefaultKey.Gender) == 0)
                {
                    userinfoCtrlCS.babySex.text = "未知";
                }
            }
        }));
    }

    /// <summary>
    /// Returns true when any buffered field differs from the value stored under its PlayerPrefs
    /// key, not from info. The keys are nickname, avatar, post name, post address, gender and age.
    /// tempIsSystemAvatar is not compared. It returns false while info is null, so callers skip the
    /// save prompt before a profile has loaded.
    /// </summary>
    private bool CheckInfoChanged()
    {
        if(info == null)
        {
            return false;
        }
        if(PlayerPrefs.GetString(UserDefaultKey.Nickname) != tempBabyName)
        {
            return true;
        }
        if (PlayerPrefs.GetString(UserDefaultKey.Avatar) != tempAvatar)
        {
            return true;
        }
        if(PlayerPrefs.GetString(UserDefaultKey.PostName) != tempPostName)
        {
            return true;
        }
        if (PlayerPrefs.GetString(UserDefaultKey.PostAddress) != tempPostAddress)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(UserDefaultKey.Gender) != tempGender)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(UserDefaultKey.Age) != tempAge)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each tab handler activates its own panel and highlight image (wbgu, wbgl, wbgc), hides the
    /// other two, and colours its own label #323232 and the others white.
    /// </summary>
    public void OnUserinfoBtn()
    {
        Debug.Log("账户信息");
        userInfoCtrl.gameObject.SetActive(true);
        wbgu.gameObject.SetActive(true);
        wbgl.gameObject.SetActive(false);
        wbgc.gameObject.SetActive(false);
        learningSettingCtrl.gameObject.SetActive(false);
        customerServicebg.gameObject.SetActive(false);
        userInfoText.text = "<color=#323232>账户信息</color>";
        learningText.text = "<color=#ffffff>学习设置</color>";
        customerServiceText.text = "<color=#ffffff>在线客服</color>";
    }
    /// <summary>
    /// An empty name is ignored, so the buffer and the side label keep the previous name.
    /// </summary>
    public void  changeLeftName(string name)
    {
        
        if(!string.IsNullOrEmpty(name))
        {
            tempBabyName = name;
            babyNameLeft.text = name;
        }
        else
        {
            Debug.Log("名字空字符串");
        }
    }
    public void OnLearningSettingBtn()
    {
        Debug.Log("学习设置");
        learningSettingCtrl.gameObject.SetActive(true);
        wbgu.gameObject.SetActive(false);
        wbgl.gameObject.SetActive(true);
        wbgc.gameObject.SetActive(false);
        userInfoCtrl.gameObject.SetActive(false);
        customerServicebg.gameObject.SetActive(false);
        learningText.text = "<color=#323232>学习设置</color>";
        userInfoText.text = "<color=#ffffff>账户信息</color>";
        customerServiceText.text = "<color=#ffffff>在线客服</color>";
        // The shared overlay panel is handed to the learning controller before Init runs.
        learningSettingCtrlCS.panel = panel;
        learningSettingCtrlCS.Init();
    }

    public void OnCustomerServiceBtn()
    {
        Debug.Log("在线客服");
        customerServicebg.gameObject.SetActive(true);
        wbgu.gameObject.SetActive(false);
        wbgl.gameObject.SetActive(false);
        wbgc.gameObject.SetActive(true);
        userInfoCtrl.gameObject.SetActive(false);
        learningSettingCtrl.gameObject.SetActive(false);
        userInfoText.text = "<color=#ffffff>账户信息</color>";
        learningText.text = "<color=#ffffff>学习设置</color>";
        customerServiceText.text = "<color=#323232>在线客服</color>";
    }
    public void OnExitBtn()
    {
        Debug.Log("点击退出登录");
        // Judging by how it is called, ShowConfirmBox takes a confirm action, a cancel action, an
        // alignment and the two button labels. Logout asks twice: once to confirm, then to save
        // only if CheckInfoChanged reports edits. Both the save and discard choices end in
        // Loginout.
        GameManager.GetInstance().ShowConfirmBox("是否退出账号",()=> 
        {
            if (CheckInfoChanged())
            {
                GameManager.GetInstance().ShowConfirmBox("是否保存", () =>
                {
                    Debug.Log("用户选择保存退出登录");
                    // Loginout runs only if the save succeeds. If the upload fails, the error is
                    // shown and the user stays logged in.
                    OnSaveUserInfoBtn(()=> 
                    {
                        Membership.GetInstance().Loginout();
                    });
                },()=> 
                {
                    Debug.Log("用户选择不保存退出登录");
                    Membership.GetInstance().Loginout();
                }, TextAnchor.MiddleCenter, "保存", "放弃保存");
            }
            else
            {
                Debug.Log("无数据变动退出登录");
                Membership.GetInstance().Loginout();
            }                     
        },()=> 
        {
            Debug.Log("用户取消退出登录");
        },TextAnchor.MiddleCenter, "确定", "取消");
    }

    /// <summary>
    /// With no changes, callback runs at once. Otherwise the seven buffered fields overwrite info,
    /// a loading indicator is shown, and callback runs only after the server confirms. On failure
    /// the indicator is hidden, the message is shown, and callback is never invoked.
    /// </summary>
    public void OnSaveUserInfoBtn(System.Action callback)
    {
        if (CheckInfoChanged())
        {
            info.Avatar = tempAvatar;
            info.IsSystemAvatar = tempIsSystemAvatar;
            info.NickName = tempBabyName;
            info.Gender = tempGender;
            info.Age = tempAge;
            info.PostName = tempPostName;
            info.PostAddress = tempPostAddress;
            GameManager.GetInstance().ShowLoading("正在保存");
            StartCoroutine(dal.UpdateUserInfo(info, (isok, msg, info) =>
            {
                GameManager.GetInstance().HideLoading();
                if (isok)
                {
                    Debug.Log("保存成功");
                    // The user info passed to SetUserInfo is the one returned by the update call;
                    // the lambda parameter hides the info field.
                    Membership.GetInstance().SetUserInfo(info);
                    callback?.Invoke();
                }
                else
                {
                    GameManager.Instance.ShowMsg(msg);
                }
            }));
        }
        else
        {
            Debug.Log("无改动数据保存");
            callback?.Invoke();
        }
    }

    /// <summary>
    /// Offers to save before loading MainScene. Choosing to save delays the scene change until the
    /// upload succeeds.
    /// </summary>
    public void OnGotoMainScene()
    {
        if (CheckInfoChanged())
        {
            GameManager.GetInstance().ShowConfirmBox("是否保存", () =>
            {
                Debug.Log("用户选择保存后返回主界面");
                OnSaveUserInfoBtn(() =>
                {
                    PackageSceneHelper.LoadScene("MainScene");
                });              
            }, () =>
            {
                Debug.Log("用户选择不保存返回主界面");
                PackageSceneHelper.LoadScene("MainScene");
            }, TextAnchor.MiddleCenter, "保存", "放弃保存");

        }
        else
        {
            Debug.Log("无数据变动返回主界面");
            PackageSceneHelper.LoadScene("MainScene");
        }
    }

    /// <summary>
    /// Unlike OnGotoMainScene, this first asks to confirm entering the progress scene and loads it
    /// with SceneManager instead of PackageSceneHelper.
    /// </summary>
    public void OnGotoStudyProgressScene()
    {
        GameManager.GetInstance().ShowConfirmBox("进入学习报告", () => 
        {
            if (CheckInfoChanged())
            {
                GameManager.GetInstance().ShowConfirmBox("是否保存", () =>
                {
                    Debug.Log("用户选择保存后进入学习报告");
                    OnSaveUserInfoBtn(() =>
                    {
                        SceneManager.LoadScene("ProgressScene");
                    });                
                }, () =>
                {
                    Debug.Log("用户选择不保存进入学习报告");
                    SceneManager.LoadScene("ProgressScene");
                }, TextAnchor.MiddleCenter, "保存", "放弃保存");

            }
            else
            {
                Debug.Log("无数据变动进入学习报告");
                SceneManager.LoadScene("ProgressScene");
            }

        },()=> 
        {
            Debug.Log("用户取消进入学习报告");
        },TextAnchor.MiddleCenter, "确定", "取消");
    }

    //调试
    public void TestUserInfoCallback()
    {
        // The log lines below run right after the save is started. When there are changes, they
        // print the buffer before the server responds.
        OnSaveUserInfoBtn(() =>
        {
            GameManager.Instance.ShowMsg("保存成功");
        });
        Debug.Log("名字：" + tempBabyName);
        Debug.Log("性别：" + tempGender);
        Debug.Log("头像：" + tempAvatar);
        Debug.Log("年龄：" + tempAge);
        Debug.Log("收货人：" + tempPostName);
        Debug.Log("收货地址：" + tempPostAddress);

    }

    // Update is called once per frame
    void Update()
    {
    }
}
