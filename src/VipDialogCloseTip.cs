/*
 * Close-confirmation dialog that asks the user to pick one of two options before confirming. Awake
 * finds the scene's audio source and applies up to five sprites whose URLs are cached in
 * PlayerPrefs; Start plays the choose-one prompt. ClickCheckBox records the choice in isShowType
 * and switches the two checked images. ClickConfirm either nudges the user when nothing is chosen,
 * or sends the choice to the server, saves it and runs CheckBoxSuccess.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 会员弹窗关闭提示
/// </summary>
public class VipDialogCloseTip : MonoBehaviour
{
    /// <summary>
    /// Taken from the GameObject named Audio Source, which must exist when Awake runs.
    /// </summary>
    AudioSource audioDub;

    public Image imgBg; // 背景图
    public Image imgBtnConfirm; // 【继续领取超值礼包】按钮
    public Image imgBtnClose; // 关闭按钮
    //价格力勾选框
    public Image checkPriceOff;
    public Image checkPriceOn;
    //商品力勾选框
    public Image checkProductOff;
    public Image checkProductOn;

    /// <summary>
    /// Starts at 0 and is only ever set to 1 or 2 by ClickCheckBox; ClickConfirm treats 0 as no
    /// choice.
    /// </summary>
    private int isShowType;//0未选1价格力2性价比

    public Action CheckBoxSuccess;

    void Awake()
    {
        audioDub = GameObject.Find("Audio Source").GetComponent<AudioSource>();
        string bgImageUrl = PlayerPrefs.GetString(UserDefaultKey.DialogBgImage);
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

        string ConfirmImage = PlayerPrefs.GetString(UserDefaultKey.DialogBtnConfirmImage);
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

        string CloseImage = PlayerPrefs.GetString(UserDefaultKey.DialogBtnCloseImage);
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
        string checkBoxOffImage = PlayerPrefs.GetString(UserDefaultKey.DialogRadioDefaultImage);
        if (!string.IsNullOrEmpty(checkBoxOffImage))
        {
            // One unchecked sprite is shared by both boxes, as is the checked sprite below.
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(checkBoxOffImage, (sp) =>
            {
                if (sp != null)
                {
                    checkPriceOff.sprite = sp;
                    checkProductOff.sprite = sp;
                }
            }));
        }
        string checkBoxOnImage = PlayerPrefs.GetString(UserDefaultKey.DialogRadioCheckedImage);
        if (!string.IsNullOrEmpty(checkBoxOnImage))
        {
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(checkBoxOnImage, (sp) =>
            {
                if (sp != null)
                {
                    checkPriceOn.sprite = sp;
                    checkProductOn.sprite = sp;
                }
            }));
        }
    }

    // Use this for initialization
    void Start()
    {
        AudioHelper.PlayAudio(audioDub, "vip/choose_one", null);
    }

    /// <summary>
    /// 选择价格力、商品力
    /// </summary>
    /// <param name="type"></param>
    public void ClickCheckBox(int type)
    {
        // Types 0 and 1 both choose price, and 2 and 3 both choose product; any other value
        // changes nothing.
        switch (type)
        {
            case 0:
                {
                    isShowType = 1;
                    // Only the checked images are toggled; the unchecked images are never hidden
                    // here.
                    checkProductOn.gameObject.SetActive(false);
                    checkPriceOn.gameObject.SetActive(true);
                }
                break;
            case 1:
                {
                    isShowType = 1;
                    checkProductOn.gameObject.SetActive(false);
                    checkPriceOn.gameObject.SetActive(true);
                }
                break;
            case 2:
                {
                    isShowType = 2;
                    checkPriceOn.gameObject.SetActive(false);
                    checkProductOn.gameObject.SetActive(true);
                }
                break;
            case 3:
                {
                    isShowType = 2;
                    checkPriceOn.gameObject.SetActive(false);
                    checkProductOn.gameObject.SetActive(true);
                }
                break;
        }

    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    public void ClickConfirm()
    {
        // Nothing chosen yet: replay the prompt and turn on ObjectShake for both unchecked boxes,
        // which must carry that component.
        if (isShowType == 0)
        {
            AudioHelper.PlayAudio(audioDub, "vip/choose_one", null);
            checkPriceOff.gameObject.GetComponent<ObjectShake>().isEnable = true;
            checkProductOff.gameObject.GetComponent<ObjectShake>().isEnable = true;
        }
        else
        {
            //向服务端反馈
            RquestAppFeedback(isShowType);
            // The choice is saved right after the request coroutine starts; the request's result
            // is not awaited.
            PlayerPrefs.SetInt(UserDefaultKey.IsShowVipDialogCheck, isShowType);
            // The dialog does not close itself here; closing is left to CheckBoxSuccess or
            // ClickClose.
            if (CheckBoxSuccess != null)
                CheckBoxSuccess();
        }
    }
    /// <summary>
    /// 根据选择类型向服务端提交反馈
    /// </summary>
    /// <param name="type"></param>
    public void RquestAppFeedback(int type)
    {
        ActivityListDal dal = new ActivityListDal();
        StartCoroutine(dal.AppFeedback(type));
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void ClickClose()
    {
        // DestroyImmediate removes the dialog at once, which also stops its coroutines, including
        // image loads still running.
        DestroyImmediate(gameObject);
    }
}
