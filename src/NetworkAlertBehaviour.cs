/*
 * One-shot alert that GameManager instantiates for each call. ShowAlert fills the text, title and
 * optional confirm caption, and plays a sound. When given a settings key, it also shows an opt-out
 * toggle stored in PlayerPrefs. Confirming runs the callback and destroys the alert object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NetworkAlertBehaviour : MonoBehaviour
{
    public GameObject btnNoAlertSetting;
    public GameObject noAlertSelected;
    public AudioSource audioSource;
    public Text textTitle;
    public Text textMsg;
    public Text textConfirm;


    private bool isShowMsgBox;

    private Action confirmAciton;
    string settingKey;

    string audioPath;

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

    void Start()
    {

    }

    public void ShowAlert(string msg, string alertSettingKey = null, Action actionConfirm = null, string audio = null
        , TextAnchor textAlign = TextAnchor.MiddleCenter, string confirmTitle = null, string title = null)
    {
        textMsg.text = msg;
        if (String.IsNullOrEmpty(title))
        {
            title = "提示";
        }
        this.textTitle.text = title;

        audioPath = audio;

        // With no audio path given, the sound falls back to Common/network.
        if (String.IsNullOrEmpty(audioPath))
        {
            audioPath = "Common/network";
        }

        isShowMsgBox = true;
        textMsg.alignment = textAlign;
        confirmAciton = actionConfirm;

        // An empty confirmTitle leaves the caption set in the prefab.
        if(!String.IsNullOrEmpty(confirmTitle))
        {
            textConfirm.text = confirmTitle;
        }


        settingKey = alertSettingKey;

        // With a key, the toggle starts selected and 1 is stored at once, so the stored value
        // stays 1 unless the user unticks it.
        if(!String.IsNullOrEmpty(settingKey))
        {
            btnNoAlertSetting.SetActive(true);
            noAlertSelected.SetActive(true);
            PlayerPrefs.SetInt(settingKey, 1);
        }
        else
        {
            btnNoAlertSetting.SetActive(false);
        }

        AudioHelper.PlayAudio(audioSource, audioPath, null);
    }

    public void ClickNoAlert()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, which counts as unselected. Each click
        // flips the stored value between 1 and 0 and updates the tick to match.
        int settingVaue = PlayerPrefs.GetInt(settingKey);
        Debug.Log("ClickNoAlert settingVaue=" + settingVaue);
        if (settingVaue == 1)
        {
            PlayerPrefs.SetInt(settingKey, 0);
            noAlertSelected.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt(settingKey, 1);
            noAlertSelected.SetActive(true);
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
        // Destroying the object frees the NetworkAlert name, so GameManager's next
        // ShowNetworkAlert creates a new alert.
        Destroy(this.gameObject);
    }
}
