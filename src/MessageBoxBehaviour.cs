/*
 * Shared modal box with two layouts: one button (btnCancel) for plain messages, or two buttons
 * (btnConfirm and btnCancel2) for confirmations. Each Show call stores the callbacks and sets the
 * text, alignment and title. It also switches each button between a text caption and its default
 * image. A click hides the box, clears the shown flag and runs the stored callback. Only one set
 * of callbacks is held, so a new Show replaces those of a box that is still open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxBehaviour : MonoBehaviour
{
    public Text textTitle;
    public Text textMsg;

    public GameObject btnCancel;
    public GameObject btnConfirm;
    public GameObject btnCancel2;

    private bool isShowMsgBox;

    /// <summary>
    /// Overwritten by each ShowConfirmBox. ShowMsgBox leaves it as it is, but its layout hides
    /// btnConfirm, the button that would run it.
    /// </summary>
    private Action confirmAciton;
    private Action cancelAction;

    void Awake()
    {
        isShowMsgBox = false;
    }

    public bool IsShowMsgBox
    {
        get
        {
            return isShowMsgBox;
        }
    }

    public void ShowErr(string msg, string errorMsg)
    {
        // errorMsg is not displayed; only msg reaches the box.
        ShowMsgBox(msg);
    }

    public void ShowMsgBox(string msg, Action actionCancel = null, TextAnchor textAlign = TextAnchor.MiddleCenter, string cancelTitle = null, string title = null)
    {
        // An empty message is logged and ignored, so the box, its flag and the earlier callbacks
        // stay as they were.
        if (String.IsNullOrEmpty(msg))
        {
            Debug.Log("ShowMsgBox(string msg):msg is empty");
            return;
        }

        this.gameObject.SetActive(true);
        textMsg.text = msg;
        isShowMsgBox = true;

        btnCancel.SetActive(true);
        btnConfirm.SetActive(false);
        btnCancel2.SetActive(false);

        cancelAction = actionCancel;
        textMsg.alignment = textAlign;

        // A non-empty caption replaces the button's image with text; otherwise the image is shown.
        if (!String.IsNullOrEmpty(cancelTitle))
        {
            btnCancel.transform.Find("Text").gameObject.SetActive(true);
            btnCancel.transform.Find("Image").gameObject.SetActive(false);
            btnCancel.transform.Find("Text").GetComponent<Text>().text = cancelTitle;
        }
        else
        {
            btnCancel.transform.Find("Text").gameObject.SetActive(false);
            btnCancel.transform.Find("Image").gameObject.SetActive(true);
        }

        // A blank title falls back to a fixed default, so a custom title from an earlier call
        // never carries over.
        if (!String.IsNullOrEmpty(title))
        {
            textTitle.text = title;
        }
        else
        {
            textTitle.text = "提示";
        }
    }

    public void ShowConfirmBox(string msg, Action actionConfirm = null, Action actionCancel = null, TextAnchor textAlign = TextAnchor.MiddleCenter
        , string leftButtonTitle = null, string rightButtonTitle = null, string title = null)
    {
        if (String.IsNullOrEmpty(msg))
        {
            Debug.Log("ShowConfirmBox(string msg):msg is empty");
            return;
        }

        this.gameObject.SetActive(true);
        textMsg.text = msg;
        isShowMsgBox = true;

        btnCancel.SetActive(false);
        btnConfirm.SetActive(true);
        btnCancel2.SetActive(true);

        confirmAciton = actionConfirm;
        cancelAction = actionCancel;
        textMsg.alignment = textAlign;

        float leftButtonWidth = 0;
        float rightButtonWidth = 0;
        if (!String.IsNullOrEmpty(leftButtonTitle))
        {
            GameObject goLeft = btnConfirm.transform.Find("Text").gameObject;
            goLeft.SetActive(true);
            btnConfirm.transform.Find("Image").gameObject.SetActive(false);
            Text textLeft = goLeft.GetComponent<Text>();
            textLeft.text = leftButtonTitle;

            leftButtonWidth = textLeft.preferredWidth + 80;
        }
        else
        {
            btnConfirm.transform.Find("Text").gameObject.SetActive(false);
            btnConfirm.transform.Find("Image").gameObject.SetActive(true);
        }

        if (!String.IsNullOrEmpty(rightButtonTitle))
        {
            GameObject goRight = btnCancel2.transform.Find("Text").gameObject;
            goRight.SetActive(true);
            btnCancel2.transform.Find("Image").gameObject.SetActive(false);
            Text textRight = goRight.GetComponent<Text>();
            textRight.text = rightButtonTitle;

            rightButtonWidth = textRight.preferredWidth + 80;
        }
        else
        {
            btnCancel2.transform.Find("Text").gameObject.SetActive(false);
            btnCancel2.transform.Find("Image").gameObject.SetActive(true);
        }

        // Buttons are sized to their captions only when both are titled. Each gets its text width
        // plus 80, raised to at least 140, and both then take the larger value. For example,
        // preferred widths 40 and 100 give 120, raised to 140, and 180, so both become 180 by 70.
        // When either title is missing, no size is set and the buttons keep their last sizes.
        if (!String.IsNullOrEmpty(leftButtonTitle) && !String.IsNullOrEmpty(rightButtonTitle))
        {
            if (leftButtonWidth < 140)
            {
                leftButtonWidth = 140;
            }
            if (rightButtonWidth < 140)
            {
                rightButtonWidth = 140;
            }
            if (leftButtonWidth > rightButtonWidth)
            {
                rightButtonWidth = leftButtonWidth;
            }
            if (rightButtonWidth > leftButtonWidth)
            {
                leftButtonWidth = rightButtonWidth;
            }

            btnConfirm.GetComponent<RectTransform>().sizeDelta = new Vector2(leftButtonWidth, 70);
            btnCancel2.GetComponent<RectTransform>().sizeDelta = new Vector2(rightButtonWidth, 70);
        }

        if (!String.IsNullOrEmpty(title))
        {
            textTitle.text = title;
        }
        else
        {
            textTitle.text = "提示";
        }
    }

    public void OnClickCancel()
    {
        // The box is hidden and the flag cleared before the callback runs, so a callback that
        // opens another box is not undone afterwards.
        this.gameObject.SetActive(false);
        isShowMsgBox = false;

        if (cancelAction != null)
        {
            cancelAction();
        }
    }

    public void OnClickConfirm()
    {
        this.gameObject.SetActive(false);
        isShowMsgBox = false;

        if (confirmAciton != null)
        {
            confirmAciton();
        }
    }
}
