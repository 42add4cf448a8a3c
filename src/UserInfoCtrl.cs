/*
 * Controls the account-info panel under a UIsettingManager parent. Every edit updates its label
 * and writes into that manager's temp* buffer; nothing is saved from here. Avatar, gender and age
 * pickers are prefabs loaded from Resources and placed under the same parent, with the shared
 * panel overlay shown when one opens. Each picker's confirm or close callback hides the overlay
 * again. A custom avatar goes through an Android activity call, then uploads and displays the
 * photo and records its URL in the buffer.
 */
using UnityEngine;
using UnityEngine.UI;
public class UserInfoCtrl : MonoBehaviour
{
    public CircleImage babyavatarRight; //宝宝大头像
    public Text userId;
    
    public Text babySex;
    public Text channelId;
    public Text babyage;
    public Button realNameBtn;
    public Sprite realnameSpriteOn;
    public Sprite realnameSpriteOff;

    public InputField PostNameInput;
    public InputField PostAddressInput;
    public InputField BabyNameInput;
    public AudioSource audioPlayer;
    public GameObject panel;
    UIsettingManager uisettingManager;
    private UserDal dal;
    private void Awake()
    {
        if (GameObject.Find("GameManager") == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GameManager"));
            go.name = "GameManager";
        }
        // The manager is taken from the direct parent, so this object must sit under the
        // UIsettingManager object.
        uisettingManager = gameObject.transform.parent.GetComponent<UIsettingManager>();
        dal = new UserDal();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnBabyNameEndEdit()
    {
        // An empty name is not passed on, so the buffered name keeps its last value.
        if (!string.IsNullOrEmpty(BabyNameInput.text))
        {
            uisettingManager.changeLeftName(BabyNameInput.text);
        }
        else
        {
            Debug.Log("名字空字符串");
        }
    }
    public void OnBabyAvatarBtn()
    {
        panel.SetActive(true);
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Setting/avatarSelectCtrl"));
        // Assigning parent keeps the world position, so local position and scale are reset
        // afterwards to centre the picker at unit scale.
        go.transform.parent = gameObject.transform.parent;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = Vector3.one;
        AvatarSelectCtrl avatarSelectCtrl = go.GetComponent<AvatarSelectCtrl>();
        avatarSelectCtrl.OnClose = OnBabyAvatarCloseBtn;
        avatarSelectCtrl.OnSystem = OnSystemAvatarBtn;
        avatarSelectCtrl.OnCustom = OnCustomAvatarBtn;
        // The index is set before the list is requested.
        avatarSelectCtrl.tempIndex = -1;
        avatarSelectCtrl.GetAvatarList2();
        Debug.Log("点击头像选择");
    }
    public void OnBabyAvatarCloseBtn()
    {
        panel.SetActive(false);
    }
    /// <summary>
    /// A system avatar sets the flag to true and stores its URL, so a later save sends both.
    /// </summary>
    public void OnSystemAvatarBtn(string avatarUrl, Sprite sprite)
    {
        uisettingManager.avatarImage.sprite = sprite;
        babyavatarRight.sprite = uisettingManager.avatarImage.sprite;
        uisettingManager.tempIsSystemAvatar = true;
        uisettingManager.tempAvatar = avatarUrl;
    }
    public void OnCustomAvatarBtn()
    {
        Debug.Log("选择自定义上传头像");
        // Only Android opens the photo picker. On other platforms this does nothing.
        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            // The two strings name this GameObject and the method meant to receive the chosen
            // photo path, which matches CustomerAvatarCallback.
            string[] methodParams = new string[2] { "userInfoCtrl", "CustomerAvatarCallback" };
            currentActivity.Call("ShowPhotoWindow", methodParams);
        }
      
    }
    /// <summary>
    /// Uploads the photo at url. On success the returned data is the image URL, which is downloaded
    /// and shown on both avatar images and stored as a non-system avatar. On failure, data is the
    /// error message.
    /// </summary>
    public void CustomerAvatarCallback(string url)
    {
        Debug.Log("URL:" + url);
        StartCoroutine(dal.UploadPhoto(url, (bool isOk, string data) => 
        {
            if (isOk)
            {
                Debug.Log("上传成功");                
                StartCoroutine(AsyncImageBehaviour.GetInstance().SetImageBlock(data, (Sprite sprite) =>
                {
                    uisettingManager.avatarImage.sprite = sprite;
                    babyavatarRight.sprite = sprite;
                    uisettingManager.tempIsSystemAvatar = false;
                    uisettingManager.tempAvatar = data;
                }));
            }
            else
            {
                GameManager.Instance.ShowMsg(data);
                Debug.Log("上传失败：" + data);
            }
        }));
    }
    public void OnBabySexBtn()
    {
        panel.SetActive(true);
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Setting/sexSelectCtrl"));
        go.transform.parent = gameObject.transform.parent;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = Vector3.one;
        SexSelectCtrl sexSelectCtrl = go.GetComponent<SexSelectCtrl>();
        sexSelectCtrl.audio = audioPlayer;
        sexSelectCtrl.OnConfirm = OnBabySexConfirm;
        sexSelectCtrl.OnClose = OnBabySexCloseBtn;
        Debug.Log("点击性别选择");
    }
    public void OnBabySexConfirm(string sex)
    {

        // Only the two recognised labels change the gender (1 or 2). Anything else still closes
        // the overlay but leaves the gender unchanged, so code 0 cannot be chosen here.
        if (!string.IsNullOrEmpty(sex))
        {
            if(sex == "男")
            {
                babySex.text = "男";
                uisettingManager.tempGender = 1;
            }
            else if(sex == "女")
            {
                babySex.text = "女";
                uisettingManager.tempGender = 2;
            }
        }
        panel.SetActive(false);
    }
    public void OnBabySexCloseBtn()
    {
        panel.SetActive(false);
    }
    public void OnbabyAgeBtn()
    {
        panel.SetActive(true);
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Setting/ageSelectCtrl"));
        go.transform.parent = gameObject.transform.parent;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = Vector3.one;
        AgeSelectCtrl ageSelectCtrl = go.GetComponent<AgeSelectCtrl>();
        ageSelectCtrl.audio = audioPlayer;
        ageSelectCtrl.OnConfirm = OnBabyAgeConform;
        ageSelectCtrl.OnClose = OnBabyAgeClose;
        Debug.Log("点击年龄选择");
    }
    public void OnBabyAgeConform(int age)
    {
        // The age is taken as given, with no range check, and becomes the buffered age compared in
        // CheckInfoChanged.
        babyage.text = age + "岁";
        uisettingManager.tempAge = age;
        panel.SetActive(false);
    }
    public void OnBabyAgeClose()
    {
        panel.SetActive(false);
    }
    public void OnPostNameEndEdit()
    {
        // A cleared field does not clear the buffer, so the previous post name stays and is what
        // gets saved.
        if (!string.IsNullOrEmpty(PostNameInput.text))
        {
            uisettingManager.tempPostName = PostNameInput.text;
        }
        else
        {
            Debug.Log("收货人空字符串");
        }
    }
    public void OnPostAddressEndEdit()
    {
        // As with the post name, an empty address leaves the buffered address unchanged.
        if (!string.IsNullOrEmpty(PostAddressInput.text))
        {
            uisettingManager.tempPostAddress = PostAddressInput.text;
        }
        else
        {
            Debug.Log("收货地址空字符串");
        }
    }
    public void OnRealNameBtn()
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/RealName/realNamePrefabs"));
        go.transform.parent = gameObject.transform.parent;
        // The callback is attached right after instantiation, so RealNameManager can report a
        // finished verification.
        go.GetComponent<RealNameManager>().postCallback = OnRealNameCallBack;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = Vector3.one;
        Debug.Log("点击实名认证中心");  
    }

    /// <summary>
    /// Shows the button as verified and disables it. Writing 1 to the stored flag keeps InitInfo
    /// from re-enabling the button on the next load.
    /// </summary>
    public void OnRealNameCallBack()
    {
        realNameBtn.GetComponent<Button>().image.sprite = realnameSpriteOn;
        realNameBtn.GetComponent<Button>().enabled = false;
        realNameBtn.transform.GetChild(0).GetComponent<Text>().text = "已认证";
        PlayerPrefs.SetInt(UserDefaultKey.NeedRealNameIndex,1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
