/*
 * Opens a share panel and forwards share requests to methods on the current Android activity. The
 * ShowShare methods store a link or image share in fields, with shareingType 1 for a link and 2
 * for an image, then show the panel. The panel comes from a Resources prefab the first time and is
 * reactivated after that. Its buttons pass the stored fields to "weChatShare" or "qqShare", so a
 * ShowShare call has to come before any button press. The public methods that take parameters make
 * the same calls without the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Share : MonoBehaviour
{
    /// <summary>
    /// Null until the first ShowShare call creates it; later calls only reactivate it.
    /// </summary>
    GameObject shareUI;//分享界面
    string shareUrl;
    string shareTitle;
    string shareDescription;
    string shareThumbImageUrl;

    int shareingType;//分享类型（1 分享链接、2 分享图片）

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //分享链接弹出分享UI
    public void ShowShareUrlUI(GameObject obj, string url, string title, string description, string thumbImageUrl)
    {
        // These fields are read later by the panel's button callbacks, which take no arguments.
        shareUrl = url;
        shareTitle = title;
        shareDescription = description;
        shareThumbImageUrl = thumbImageUrl;
        shareingType = 1;
        
        // Once the panel exists it is reactivated where it is: a different obj on a later call
        // does not reparent it, and no listeners are added again.
        if(shareUI)
        {
            shareUI.SetActive(true);
            return;
        }
        GameObject shareUIPrefab = Resources.Load<GameObject>("Prefabs/Share/Share");
        if (!shareUIPrefab)
        {
            Debug.Log("shareUIPrefab->null");
        }
        shareUI = GameObject.Instantiate(shareUIPrefab);
        RectTransform shareRectTransform = shareUI.GetComponent<RectTransform>();
        // Setting transform.parent keeps the world position, so the local position and scale are
        // reset right after.
        shareRectTransform.transform.parent = obj.transform;
        shareRectTransform.anchoredPosition3D = new Vector3(0, 0, 90);
        shareRectTransform.localScale = new Vector3(1, 1, 1);

        // The prefab must have children with these exact names; the listeners are added only once,
        // because this code runs only when the panel is first created.
        shareRectTransform.transform.Find("wxpy").GetComponent<Button>().onClick.AddListener(wxpyBtnClick);
        shareRectTransform.transform.Find("wxpyq").GetComponent<Button>().onClick.AddListener(wxpyqBtnClick);
        shareRectTransform.transform.Find("choose").GetComponent<Button>().onClick.AddListener(chooseBtnClick);
        shareRectTransform.transform.Find("qq").GetComponent<Button>().onClick.AddListener(qqBtnClick);

    }

    //分享图片弹出分享UI
    public void ShowShareImageUI(GameObject obj, string url)
    {
        shareUrl = url;
        // Link fields are cleared so the title, description and thumbnail of an earlier link share
        // are not sent with an image.
        shareTitle = "";
        shareDescription = "";
        shareThumbImageUrl = "";
        shareingType = 2;
        if (shareUI)
        {
            shareUI.SetActive(true);
            return;
        }
        GameObject shareUIPrefab = Resources.Load<GameObject>("Prefabs/Share/Share");
        shareUI = GameObject.Instantiate(shareUIPrefab);
        RectTransform shareRectTransform = shareUI.GetComponent<RectTransform>();
        shareRectTransform.transform.parent = obj.transform;
        shareRectTransform.anchoredPosition3D = new Vector3(0, 0, 90);
        shareRectTransform.localScale = new Vector3(1, 1, 1);

        shareRectTransform.transform.Find("wxpy").GetComponent<Button>().onClick.AddListener(wxpyBtnClick);
        shareRectTransform.transform.Find("wxpyq").GetComponent<Button>().onClick.AddListener(wxpyqBtnClick);
        shareRectTransform.transform.Find("choose").GetComponent<Button>().onClick.AddListener(chooseBtnClick);
        shareRectTransform.transform.Find("qq").GetComponent<Button>().onClick.AddListener(qqBtnClick);
    }

    //qq按钮回调
    private void qqBtnClick()
    {
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        // The type goes across as the string "1" or "2", followed by the stored link and texts.
        jo.Call("qqShare", shareingType.ToString(), shareUrl, shareTitle, shareDescription, shareThumbImageUrl);
    }

    //choose按钮回调，关闭分享界面
    private void chooseBtnClick()
    {
        // Only hides the panel; the stored fields and listeners remain for the next show.
        shareUI.SetActive(false);
    }

    //微信朋友圈按钮回调
    private void wxpyqBtnClick()
    {
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        // The same call as the wxpy button, differing only in the last argument, "1" here and "0"
        // there.
        jo.Call("weChatShare", shareingType.ToString(), shareUrl, shareTitle, shareDescription, shareThumbImageUrl, "1");
    }
    //微信朋友按钮回调
    private void wxpyBtnClick()
    {
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("weChatShare", shareingType.ToString(), shareUrl, shareTitle, shareDescription, shareThumbImageUrl, "0");
    }

    //微信分享朋友圈
    public void wxpyqShareBtnClick(int shareingType, string shareUrl, string shareTitle = "", string shareDescription = "", string shareThumbImageUrl = "")
    {
        Debug.Log("分享到微信朋友圈");
        // The parameters shadow the class fields of the same names, so these direct calls send
        // only what the caller passes and leave the panel state untouched.
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("weChatShare", shareingType.ToString(), shareUrl, shareTitle, shareDescription, shareThumbImageUrl, "1");
    }
    //微信分享朋友
    public void wxpyShareBtnClick(int shareingType, string shareUrl, string shareTitle = "", string shareDescription = "", string shareThumbImageUrl = "")
    {
        Debug.Log("分享到微信朋友");

        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("weChatShare", shareingType.ToString(), shareUrl, shareTitle, shareDescription, shareThumbImageUrl, "0");
    }
    //qq分享
    public void QQShareBtnClick(int shareingType, string shareUrl, string shareTitle = "", string shareDescription = "", string shareThumbImageUrl = "")
    {
        Debug.Log("分享到QQ朋友");
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("qqShare", shareingType.ToString(), shareUrl, shareTitle, shareDescription, shareThumbImageUrl);
    }

}
