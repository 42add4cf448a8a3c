/*
 * Shows an in-app web page in portrait mode and lets the user share a generated invite QR code
 * from it. Start forces portrait, builds the page URL from the link type and, on Android, asks the
 * current activity to open it through ShowX5Webview. A share request fetches a Base64 image from
 * the invite QR endpoint through GetQrcode, decodes it into a texture and passes it to
 * vsCtl.SaveImage, and on the Android path then hands a fixed gift.png path to the share
 * component. GoBack undoes the orientation change and loads the scene recorded in ApplicationUtil.
 * On Android, AndroidGetUid has to run before AndroidGotoShare, because the stored id is what the
 * QR request sends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using LitJson;
using System;

public class GiftCtl : MonoBehaviour
{
    public VerticalShareCtl vsCtl;
    public Share share;

    public GameObject obj;
    public Camera m_camera;
    public Action ActionClose;
    /// <summary>
    /// Set only by AndroidGetUid and read by AndroidGotoShare as the invite id for the QR request.
    /// </summary>
    private string androidUid;

    /// <summary>
    /// Captured in Start before portrait is forced, so GoBack can reapply it.
    /// </summary>
    ScreenOrientation mOrientation;

    // Use this for initialization
    void Start()
    {
        mOrientation = Screen.orientation;
        if (Application.platform == RuntimePlatform.Android)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else
        {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;

            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;

        }

        var uid = Membership.GetInstance().UserId.ToString();

        var type = ApplicationUtil.linkType;
        string url = "";
        string platform = "";

        if (Application.platform == RuntimePlatform.Android)
        {
            platform = "android";
        }

        // For the invite link type, the stored banner link gets the user id, platform and app
        // version, each joined with &, so they extend a query string the stored link already has.
        // Off Android the platform stays empty, which gives "&platform=&framework_ver=". Any other
        // type uses the prepared webview URL unchanged.
        if (type == "invite")
        {
            url = PlayerPrefs.GetString(UserDefaultKey.VipBannerLink) + "&user_id=" + uid + "&platform=" + platform + "&framework_ver=" + Application.version;
        }
        else
        {
            url = ApplicationUtil.webviewUrl;
        }

        // The page is opened only on Android, by calling ShowX5Webview on the current activity
        // with the URL as its single argument.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            object[] param = new object[1] { url };
            jo.Call("ShowX5Webview", param);
        }

    }

    public void RequestQrCide(string uid)
    {
        StartCoroutine(GetQrcode(uid, (isOk, text) =>
        {
            Debug.Log("RequestQrCide text~->" + text);
            if (isOk)
            {
                // Convert.FromBase64String throws a FormatException if the reply text is not valid
                // Base64.
                byte[] data = Convert.FromBase64String(text);

                StartCoroutine(getwindowresult(data));
            }
            else
            {
                // On failure, text holds the server's err_msg and is shown to the user as it is.
                GameManager.Instance.ShowMsg(text);
            }
        }));
    }

    IEnumerator getwindowresult(byte[] imgData)
    {
        // The 400 by 400 size is only a starting size, because LoadImage resizes the texture to
        // the decoded image's dimensions.
        Texture2D texture = new Texture2D(400, 400);
        ImageConversion.LoadImage(texture, imgData);
        yield return new WaitForSeconds(0.01f);
        if ((null != texture) && (null != vsCtl))
        {
            vsCtl.SaveImage(texture);
        }
        yield return new WaitForSeconds(0.8f);
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Sends the request through NetworkService and reduces the JSON reply to a success flag and
    /// one string. An err_code of 0 yields the data field, while any other code, or a missing one
    /// read as -1, yields err_msg.
    /// </summary>
    public IEnumerator GetQrcode(string invite_id, Action<bool, string> callback)
    {
        string url = AppConst.ApiHost + "mina/promotion/gen-invite-qr?invite_id=" + invite_id;
        Debug.Log("GetQrcode url=" + url);
        NetworkService ws = new NetworkService();
        yield return ws.CallAPI(url, (isOk, text) =>
        {
            Debug.Log("GetQrcode text=" + isOk + text);
            var result = JsonMapper.ToObject(text);
            var state = JsonDataConverter.GetInt(result, "err_code", -1);
            string msg = "";
            if (state == 0)
            {
                msg = JsonDataConverter.GetString(result, "data");
            }
            else
            {
                msg = JsonDataConverter.GetString(result, "err_msg");
            }
            callback(state == 0, msg);
        });
    }

    public void GotoShare(string msg)
    {
        Debug.Log("GotoShare~>" + Application.persistentDataPath + "/GameShare/gift.png");
        // msg selects the channel: "0" and "1" call two different share methods, "2" calls
        // QQShareBtnClick, and any other value shares nothing. Every call passes 2 as its first
        // argument, the same image path and empty remaining fields.
        if ("0" == msg)
        {
            share.wxpyShareBtnClick(2, Application.persistentDataPath + "/GameShare/gift.png", "", "", "");
        }
        else if ("1" == msg)
        {
            share.wxpyqShareBtnClick(2, Application.persistentDataPath + "/GameShare/gift.png", "", "", "");
        }
        else if ("2" == msg)
        {
            share.QQShareBtnClick(2, Application.persistentDataPath + "/GameShare/gift.png", "", "", "");
        }
    }

    public void GoBack(string msg)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Reapplies the orientation saved in Start, then switches to auto rotation limited to
            // landscape; the two platform branches differ only in this orientation reset.
            Screen.orientation = mOrientation;
            Screen.orientation = ScreenOrientation.AutoRotation;

            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;

            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }
        else
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;

            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }

        // Chooses where to return: 1 loads VipScene, 2 loads ActivityListScene, otherwise a
        // non-empty GoBackForWeb scene name is loaded, and failing that the main scene.
        if (ApplicationUtil.gifLastScene == 1)
        {
            SceneManager.LoadScene("VipScene");
        }
        else if (ApplicationUtil.gifLastScene == 2)
        {
            SceneManager.LoadScene("ActivityListScene");
        }
        else if (!string.IsNullOrEmpty(ApplicationUtil.GoBackForWeb))
        {
            SceneManager.LoadScene(ApplicationUtil.GoBackForWeb);
        }
        else
        {
            PackageSceneHelper.LoadMainScene();
        }

        // LoadScene takes effect on a later frame, so this reset still runs and keeps the next
        // visit from inheriting the marker.
        ApplicationUtil.gifLastScene = 0;
    }

    public void AndroidGotoShare(string msg)
    {
        Debug.Log("androidUid ~>" + androidUid);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // On failure, the error text goes to WebShowLoadError on the activity fetched above. On
        // success, the overload of getwindowresult that also shares takes over.
        StartCoroutine(GetQrcode(androidUid, (isOk, text) =>
        {
            Debug.Log("AndroidGotoShare qrcode reply");
            if (isOk)
            {
                Debug.Log("AndroidGotoShare qrcode ok");
                Debug.Log("AndroidGotoShare qrcode " + text);
                byte[] data = Convert.FromBase64String(text);

                StartCoroutine(getwindowresult(data, msg));
            }
            else
            {
                Debug.Log("AndroidGotoShare qrcode failed");
                object[] param = new object[1] { text };
                jo.Call("WebShowLoadError", param);
            }
        }));
    }

    /// <summary>
    /// Decodes and saves the image as the other overload does, then shares through GotoShare with
    /// msg and calls CloseShareLoading on the activity after the share has been started.
    /// </summary>
    IEnumerator getwindowresult(byte[] imgData, string msg)
    {
        Texture2D texture = new Texture2D(400, 400);
        ImageConversion.LoadImage(texture, imgData);
        yield return new WaitForSeconds(0.01f);

        if ((null != texture) && (null != vsCtl))
        {
            vsCtl.SaveImage(texture);
        }
        yield return new WaitForSeconds(0.8f);
        GotoShare(msg);
        Resources.UnloadUnusedAssets();
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("CloseShareLoading");
    }

    /// <summary>
    /// Stores the id for the next AndroidGotoShare call; a later call replaces it.
    /// </summary>
    public void AndroidGetUid(string uid)
    {
        Debug.Log("uid~>" + uid);
        androidUid = uid;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
