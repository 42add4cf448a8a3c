/*
 * Plays the videos handed over by LoadVideoSceneCtrl one after another with an AVPro MediaPlayer,
 * then leaves through LoadingCtrl.GoLoading. PlayNextVideo is the single step: it picks the video
 * at videoIndex, sets up the buttons, calls PlayVideo and advances the index. FinishedPlaying
 * events, ClickSkin and missing files all call it again. The first frame broadcasts
 * LoadSceneComplete, which TransitionBehaviour uses to hide its overlay, and schedules full screen
 * five seconds later. A click outside the UI toggles full screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.Video;
using UnityEngine.UI;
  
using UnityEngine.Events;
using RenderHeads.Media.AVProVideo;

public class VideoBehaviour : MonoBehaviour
{


    public MediaPlayer videoPlayer;
    public GameObject btnPlay;
    public GameObject btnSkin;


    private int videoIndex;
    private bool isPlaying;
    private IList<string> videoList;
    private IList<string> videoNameList;
    private int levelId;
    private bool inBundle;
    private AssetBundle assetBundle;
    Sprite spritePlay;
    Sprite spritePause;

    private bool fullScreen=false;
    int autoHideUITime = int.MaxValue;
    private int passTeaching;

    private bool isLesson=false;

    private bool isFirstStudy;

    private UnityEngine.EventSystems.EventSystem eventSystem;
    /// <summary>
    /// This becomes true once any video is opened. At the end of the list it decides whether the
    /// gold collector is shown before leaving.
    /// </summary>
    bool haveVideoFile=false;//播放器有视频(已下载)
     
    void Start()
    {
        videoIndex = 0;
        autoHideUITime = 180; 
        // Start requires a scene object named "EventSystem". CheckGuiRaycastObjects relies on its
        // selected object.
        eventSystem = GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>() ;
        passTeaching = PlayerPrefs.GetInt(UserDefaultKey.PassTeaching);
        Debug.Log("passTeaching=" + passTeaching);
        spritePlay = Resources.Load<Sprite>("Sprites/Video/video_play");
        spritePause = Resources.Load<Sprite>("Sprites/Video/video_pause");


        videoPlayer.Events.AddListener((player, type, errorCode) => VideoEvent(player, type, errorCode));
        // Progress and tool status are touched only for a positive LevelSceneHelper.LevelId.
        if (LevelSceneHelper.LevelId > 0)
        {
            bool isComplete = StudyProgressService.getInstance().CompleteGame(LevelSceneHelper.LevelId);
            isFirstStudy = !isComplete;
            LevelSceneHelper.SetLevelToolStatus("VideoScene");
        }
       
        BaseLoadCtrl baseLoadCtrl = LoadingCtrl.getInstance().GetCurrent();
        if (baseLoadCtrl != null)
        {
            LoadVideoSceneCtrl videoCtrl = baseLoadCtrl as LoadVideoSceneCtrl;
            if (videoCtrl != null)
            {
                videoList = videoCtrl.VideoList;
                videoNameList = videoCtrl.VideoNameList;
                levelId = videoCtrl.LevelId;
                inBundle = videoCtrl.inBundle;
            }
        }


        // An absent or empty list leaves at once, without registering the pause and reset
        // listeners.
        if (videoList == null||videoList.Count==0)
        {
            ChangeScene();
        }
        else
        {
            PlayNextVideo();
            // The pause and reset messages reach the player only while this component plays a
            // list.
            Messenger.AddListener(MsgConst.PauseVideo, PauseVideo);
            Messenger.AddListener(MsgConst.ResetVideo, ResetVideo);
        }
    }

    void PauseVideo()
    {
        if (videoPlayer != null)
        {
            videoPlayer.Control.Pause();
        }
    }

    void ResetVideo()
    {
        if (videoPlayer != null)
        {
            videoPlayer.Control.Play();
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!CheckGuiRaycastObjects())
            {
                CheckFullScreen();
            }
        }
    }

    //销毁时移出事件监听
    void OnDestroy()
    {
        Messenger.RemoveListener(MsgConst.PauseVideo, PauseVideo);
        Messenger.RemoveListener(MsgConst.ResetVideo, ResetVideo);
    }

    //播放下一个视频
    private void PlayNextVideo()
    {
        // An index at or past the end means every video has been handled.
        if (videoList.Count <= videoIndex)
        {
            if (LevelSceneHelper.LevelId > 0)
            {
                // The reward callback disables the skip button before changing scene, so it cannot
                // be pressed during the transition.
                if (haveVideoFile)
                {
                    LevelSceneHelper.ShowGoldCollector(10, 0, () => {
                        //播放完成，返回前一个场景
                        btnSkin.GetComponent<Button>().enabled = false;
                        ChangeScene();
                    });
                }
                else
                {
                    ChangeScene();
                }
            }
            else
            {
                //播放完成，返回前一个场景
                btnSkin.GetComponent<Button>().enabled = false;
                ChangeScene();
            }
        }
        else
        {
           
            // The name list is read at the same index as the path list, so it must be at least as
            // long. Only the exact name "lesson.mp4" counts as a lesson.
            if(videoNameList[videoIndex]== "lesson.mp4")
            {
                isLesson = true;
            }
            else
            {
                isLesson = false; 
            }
            bool haveNextVideo = true;
            if ( videoList.Count <= videoIndex + 1)
            {
                haveNextVideo = false;
            }
            // Lesson videos hide the play and skip buttons. SetFullScreen then uses the level tool
            // instead of these buttons.
            if (!isLesson)
            {
                btnSkin.SetActive(true);
                btnPlay.SetActive(true);
            }
            else
            {
                btnSkin.SetActive(false);
                btnPlay.SetActive(false);
            }
            PlayVideo(haveNextVideo);
            isPlaying = true;
          
            // The index advances after PlayVideo, so PlayVideo reads the current entry at
            // videoIndex.
            videoIndex++;
        }
    }

    private void PlayVideo(bool haveNextVideo)
    {
        string videoFileName =videoList[videoIndex];
        videoPlayer.m_VideoPath = videoFileName;
        // Levels above 1 play from the persistent data folder and skip missing files. Other levels
        // play from StreamingAssets without an existence check.
        if (LevelSceneHelper.LevelId > 1)
        {
            if (File.Exists(videoFileName))
            {
                haveVideoFile = true;
                videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, videoPlayer.m_VideoPath, videoPlayer.m_AutoStart);
            }
            else
            {
                // Skips the missing file; the caller's PlayNextVideo increments again once this
                // returns, so the index is put back by one.
                videoIndex++;
                PlayNextVideo();
                // For example, with three videos and index 1 missing: the index becomes 2, the
                // nested call plays video 2 and sets the index to 3, this line sets it back to 2,
                // and the caller's increment restores 3, so the next call ends the list.
                videoIndex--;
              return;
            }
        }
        else
        {
            haveVideoFile = true;
            videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, videoPlayer.m_VideoPath, videoPlayer.m_AutoStart);
        }
          
        videoPlayer.Control.Play();

    }

    //播放完成
    private void VideoPlayer_LoopPointReached(VideoPlayer source)
    {
        FinishPlay();
    }

    private void VideoPlayer_PrepareCompleted(VideoPlayer source)
    {
        GameManager.Instance.HideLoading();
        PlayFirstFrameCallback();
    }

    void VideoEvent(MediaPlayer player, MediaPlayerEvent.EventType type, ErrorCode error)
    {
        switch (type)
        {
            // Hiding loading on the first frame means the loading screen stays up while a missing
            // file is skipped.
            case MediaPlayerEvent.EventType.FirstFrameReady:
                GameManager.Instance.HideLoading();
                PlayFirstFrameCallback();
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                 Debug.Log("播放完成");
                FinishPlay();
                break;
            default:
                break;
        }
    }

    public void FinishPlay()
    {
        PlayNextVideo();
    }

    public void ClickSkin()
    {
        // The current video is paused before advancing, which also ends the list early when the
        // last video is skipped.
        videoPlayer.Control.Pause();
        PlayNextVideo();

    }

    public void ClickPlay()
    {
        // The sprite shows the action the next click will perform: play while paused, pause while
        // playing.
        if (videoPlayer.Control.IsPlaying())
        {
            videoPlayer.Control.Pause();
            btnPlay.GetComponent<Image>().sprite = spritePlay;
        }
        else
        {
            videoPlayer.Control.Play();
            btnPlay.GetComponent<Image>().sprite = spritePause;
        }
    }

    public void PlayFirstFrameCallback()
    {
         Debug.Log("PlayFirstFrameCallback");
        Messenger.Broadcast(MsgConst.LoadSceneComplete);
        // The full-screen switch is invoked by method name, five seconds after the first frame.
        base.Invoke("SetFullScreenInvoke", 5);
    }
    private void ChangeScene()
    {
        LoadingCtrl.getInstance().GoLoading();
    }

    void  SetFullScreenInvoke()
    {
        fullScreen = true;
        SetFullScreen();
    }

    void CheckFullScreen()
    {
        // A visible tool panel blocks the toggle, so a click on that panel does not hide it.
        if (LevelSceneHelper.IsShowToolPanel())
        {
            return;
        }
        fullScreen = !fullScreen;
        SetFullScreen();
    }

    void SetFullScreen()
    {
        if (fullScreen)
        {
            // Cancelling the pending switch stops a timer from a previous exit firing again while
            // already in full screen.
            CancelInvoke("SetFullScreenInvoke");
            if (isLesson)
            { 
                LevelSceneHelper.HideLevelTool();
            }
            else
            {
                btnPlay.SetActive(false);
                btnSkin.SetActive(false);
                GameManager.Instance.HideBtnBack();
            }
            
        }
        else
        {
            // Leaving full screen re-arms the five-second auto-hide, so the controls reappear on a
            // tap and vanish again unless tapped once more.
            Invoke("SetFullScreenInvoke", 5);
            if (isLesson)
            {
                LevelSceneHelper.ShowLevelTool();
            }
            else
            {
                btnPlay.SetActive(true);
                btnSkin.SetActive(true);
                GameManager.Instance.ShowBtnBack();
            }
           
            
        }
    }


    /// <summary>
    /// 判断当前点击区域是否5UI区域
    /// </summary>
    /// <returns>返回判断状态=true当前动作处于UI区域中， 否则返回=False</returns>
    private bool  CheckGuiRaycastObjects()
    {
        // A click counts as a UI click only while the EventSystem has a selected object. Any other
        // click toggles full screen.
        if (eventSystem.currentSelectedGameObject != null)
        {
            return true;
        }
        return false;
    }
}
