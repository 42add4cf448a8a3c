/*
 * Lets the user pick a gender: it shows the matching highlight image and plays a voice clip. It
 * then reports the stored label through OnConfirm or dismisses through OnClose, destroying itself
 * in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class SexSelectCtrl : MonoBehaviour {

    public Image boyImage;
    public Image girlImage;


    public System.Action OnClose;
    public System.Action<string> OnConfirm;
    [HideInInspector]
    public string tempSex;

    /// <summary>
    /// Hidden from the Inspector, so it must be assigned in code; while it is null, a selection
    /// stays silent.
    /// </summary>
    [HideInInspector]
    public AudioSource audio;
	// Use this for initialization
	void Start () {
		
	}

    public void OnSelectBtn(string sex)
    {
        if (sex == "male")
        {
            tempSex = "男";
            boyImage.gameObject.SetActive(true);
            girlImage.gameObject.SetActive(false);
            // Stopping first makes a repeated tap restart the clip from the beginning.
            if (audio != null)
            {
                audio.Stop();
                audio.clip = Resources.Load<AudioClip>("Audios/main/boy_cn");
                audio.loop = false;
                audio.Play();
            }
        }
        else if (sex == "female")
        {
            tempSex = "女";
            boyImage.gameObject.SetActive(false);
            girlImage.gameObject.SetActive(true);
            if (audio != null)
            {
                audio.Stop();
                audio.clip = Resources.Load<AudioClip>("Audios/main/girl_cn");
                audio.loop = false;
                audio.Play();
            }
        }
    }

    public void OnConfirmBtn()
    {
        // Confirming without a prior selection skips OnConfirm but still closes the view.
        if ((!string.IsNullOrEmpty(tempSex)) && (OnConfirm != null))
        {
            OnConfirm(tempSex);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// UI退出
    /// </summary>
    public void OnCloseBtn()
    {
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update () {
		
	}
}
