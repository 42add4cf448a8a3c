/*
 * Promotion dialog driven by the Price keys in PlayerPrefs. Awake applies up to three sprites from
 * stored URLs. On Android, ClickConfirm opens the stored mini program through the current activity
 * when Wechat is installed, or GiftScene with the stored URL otherwise. ClickClose runs
 * actionClose and then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// 会员弹窗-福利倒计时弹窗
/// </summary>
public class VipDialogWelfare : MonoBehaviour
{
    public Image imgBg; // 背景图
    public Image imgBtnConfirm; // 【活动按钮】按钮
    public Image imgBtnClose; // 关闭按钮
    private int isShowType;//0未选1价格力2性价比

    public Action actionClose;

    void Awake()
    {
        string bgImageUrl = PlayerPrefs.GetString(UserDefaultKey.PriceBgImage);
        if (!string.IsNullOrEmpty(bgImageUrl))
        {
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(bgImageUrl, (sp) =>
            {
                if (sp != null)
                {
                    imgBg.sprite = sp;
                }
            }));
        }

        string ConfirmImage = PlayerPrefs.GetString(UserDefaultKey.PriceBtnConfirmImage);
        if (!string.IsNullOrEmpty(ConfirmImage))
        {
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(ConfirmImage, (sp) =>
            {
                if (sp != null)
                {
                    imgBtnConfirm.sprite = sp;
                }
            }));
        }

        string CloseImage = PlayerPrefs.GetString(UserDefaultKey.PriceBtnCloseImage);
        if (!string.IsNullOrEmpty(CloseImage))
        {
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(CloseImage, (sp) =>
            {
                if (sp != null)
                {
                    imgBtnClose.sprite = sp;
                }
            }));
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    public void ClickConfirm()
    {
        // Keys that were never saved come back as empty strings and are used unchanged.
        string appid = PlayerPrefs.GetString(UserDefaultKey.PriceAppId);
        string page = PlayerPrefs.GetString(UserDefaultKey.PricePage);
        string url = PlayerPrefs.GetString(UserDefaultKey.PriceLinkUrl);
        // Outside Android, confirming has no effect.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // Calls IsInstalled on the current Android activity with Wechat; the activity must
            // define that method.
            bool isWechatInstalled = jo.Call<bool>("IsInstalled", "Wechat");
            Debug.Log("checkWeixinInstall >>>" + isWechatInstalled);
            if (isWechatInstalled == true)
            {
                string[] miniProgramInfo = new string[] { appid, page };
                jo.Call("WXLaunchMiniProgram", miniProgramInfo);
            }
            else
            {
                // The link type is always mina here, and gifLastScene keeps whatever value it
                // already held.
                ApplicationUtil.linkType = "mina";

                ApplicationUtil.webviewUrl = url;
                SceneManager.LoadScene("GiftScene");
            }
        }
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    public void ClickClose()
    {
        // actionClose runs before destruction, so it can still reach this dialog; DestroyImmediate
        // removes it right after.
        if (actionClose != null)
            actionClose();
        DestroyImmediate(gameObject);
    }
}
