/*
 * Progress panel with two modes: a spinning image when isloading is true, or a fill bar with a
 * ship marker and a downloaded-size label. GameManager forwards its show, update and close calls
 * here, and IsShowProgress tells it the panel is up. Cancelling broadcasts StopLevelQueue before
 * closing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressUI : MonoBehaviour
{
    public Text textTitle;
    public Text textMsg;
    public GameObject goProgressBarBg;
    public Image imgProgressBar;
    public GameObject goLoading;
    public AudioSource audioSource;
    public GameObject Ship;
    public Text textProgress;

    private bool isShowProgress;
    private bool showLoading;

    public bool IsShowProgress
    {
        get
        {
            return isShowProgress;
        }
    }

    void Awake()
    {
        isShowProgress = false;
    }

    void Start()
    {

    }

    public void ShowPanel(string title, string msg, bool isloading)
    {
        Debug.Log("isShowProgress=" + isShowProgress);

        showLoading = isloading;
        textTitle.text = title;
        textMsg.text = msg;
        this.gameObject.SetActive(true);

        if (showLoading)
        {
            goProgressBarBg.SetActive(false);
            goLoading.SetActive(true);
        }
        else
        {
            Debug.Log("ShowPanel msg=" + msg);

            // The ship and the wait sound appear only when the panel is shown from hidden. A
            // repeat ShowPanel while it is already showing hides the ship.
            if (isShowProgress == false)
            {
                Ship.gameObject.SetActive(true);
                PlayAudio(audioSource, "Common/wait");
            }
            else
            {
                Ship.gameObject.SetActive(false);
            }


            // Bar mode resets the fill and the label, and moves the ship back to its start x of
            // -150.
            imgProgressBar.fillAmount = 0;
            textProgress.text = "";
            goProgressBarBg.SetActive(true);
            goLoading.SetActive(false);
            Ship.transform.localPosition = new Vector3(-150, 58, 0);
        }
        isShowProgress = true;
    }

    void Update()
    {
        if (this.gameObject.activeInHierarchy == true
            && showLoading == true)
        {
            // Spins the loading image 200 degrees per second, only in loading mode.
            goLoading.transform.Rotate(0f, 0f, 200f * Time.deltaTime);
        }
    }

    public void UpdateProgress(float progress)
    {
        imgProgressBar.fillAmount = progress;
        if (progress > 0)
        {
            // The ship travels 290 units from -150: progress 0.5 puts it at -5 and 1.0 at 140.
            // Progress of 0 or less leaves it where it is.
            Ship.transform.localPosition = new Vector3(-150 + 290 * progress, 58, 0);
        }
    }

    public void UpdateProgress(float progress, int downloadLength, int totalLength)
    {
        imgProgressBar.fillAmount = progress;
        if (progress > 0)
        {
            Ship.transform.localPosition = new Vector3(-150 + 290 * progress, 58, 0);
        }

        // Byte counts are divided by 1,000,000 and shown to one decimal, so 2,500,000 of
        // 10,000,000 shows 2.5/10.0MB after a fixed label.
        float downloadProgress = downloadLength / 1000000f;
        float totalProgress = totalLength / 1000000f;
        textProgress.text = "已下载：" + downloadProgress.ToString("0.0") + "/" + totalProgress.ToString("0.0") + "MB";
    }

    public void ClickBtnCancel()
    {
        Messenger.Broadcast(MsgConst.StopLevelQueue);
        CloseProgress();
    }

    public void CloseProgress()
    {
        this.gameObject.SetActive(false);
        isShowProgress = false;
    }

    public void PlayAudio(AudioSource audioSource, string audioPath, Action callback = null)
    {
        audioSource.Stop();
        audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
        audioSource.Play();

        if (callback != null)
        {
            StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
        }
    }

    IEnumerator AudioEffectCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}
