using System;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The app's intro video (the setting's OpenVideo address); closes itself when it ends or on the
/// close button, then runs videoCloseAction.
/// </summary>
public class OpenVideoBehaviour : MonoBehaviour
{
    public VideoPlayer videoPlayer;

    public Action videoCloseAction;

    void Start()
    {
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = PlayerPrefs.GetString(UserDefaultKey.OpenVideo);
        videoPlayer.loopPointReached += source => ClickClose();
        videoPlayer.Play();
    }

    public void ClickClose()
    {
        videoPlayer.Stop();
        if (videoCloseAction != null)
        {
            videoCloseAction();
        }
        videoCloseAction = null;
        Destroy(gameObject);
    }
}
