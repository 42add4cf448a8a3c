/*
 * Keeps a level toolbar alive across scene loads. It shows the title, marks which of three stages
 * is current, sets the previous/next buttons and hosts a pause panel. Start reads the PassTeaching
 * preference and whether the level was already completed. SetStatus depends on both, so calls made
 * before Start see passTeaching 0 and isFirstStudy false. Pausing sets Time.timeScale to 0 and
 * broadcasts a video pause; ClickPre, ClickNext, ClickContinue and ClickReturn each restore it to
 * 1. Navigation and return are delegates supplied by the owner and invoked only when set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class LevelTool:MonoBehaviour
{
    public enum LevelToolStatus
    {
        Know,
        Lesson,
        Game
    }
    public GameObject imgKonwCur;
    public GameObject imgLessonCur;
    public GameObject imgGameCur;
    public GameObject imgKnow;
    public GameObject imgLesson;
    public GameObject imgGame;

    public GameObject btnPre;
    public GameObject btnNext;

    public Sprite sLessonOn;
    public Sprite sLessonOff;
    public Sprite sGameOff;
    public Sprite sPreOn;
    public Sprite sPreOff;
    public Sprite sNextOn;
    public Sprite sNextOff;

    public Text textTitle;

    public GameObject backPanel;

    /// <summary>
    /// The owning code assigns these, and the click handlers skip any that are null.
    /// </summary>
    [HideInInspector]
    public Action ActionBack;
    [HideInInspector]
    public Action ActionReset;
    [HideInInspector]
    public Action ActionPre;
    [HideInInspector]
    public Action ActionNext;

    /// <summary>
    /// The last scene number; a sceneNum at or above it disables Next.
    /// </summary>
    [HideInInspector]
    public int TotalScene;

    private int passTeaching;
    private bool isFirstStudy;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        passTeaching = PlayerPrefs.GetInt(UserDefaultKey.PassTeaching);
        var isComplete = StudyProgressService.getInstance().CompleteGame(LevelSceneHelper.LevelId);
        isFirstStudy = !isComplete;
    }

    public void Show(string title)
    {
        textTitle.text = title;
    }

    /// <summary>
    /// The current stage shows its "Cur" object and hides its normal image, while the other stages
    /// show their normal image. The lesson sprite is off in Know and switched on in Game, and the
    /// game sprite is off in Know and Lesson.
    /// </summary>
    public void SetStatus(LevelToolStatus status, int sceneNum)
    {
        switch (status)
        {
            case LevelToolStatus.Know:
                imgKonwCur.SetActive(true);
                imgKnow.SetActive(false);
                imgLessonCur.SetActive(false);
                imgLesson.SetActive(true);
                imgLesson.GetComponent<Image>().sprite = sLessonOff;
                imgGameCur.SetActive(false);
                imgGame.SetActive(true);
                imgGame.GetComponent<Image>().sprite = sGameOff;
                break;
            case LevelToolStatus.Lesson:
                imgKonwCur.SetActive(false);
                imgKnow.SetActive(true);
                imgLessonCur.SetActive(true);
                imgLesson.SetActive(false);
                imgGameCur.SetActive(false);
                imgGame.SetActive(true);
                imgGame.GetComponent<Image>().sprite = sGameOff;
                // passTeaching 0 locks Next only on a first study, 1 always locks it and 2 always
                // unlocks it. Any other value leaves Next as it was.
                switch (passTeaching)
                {
                    case 0:
                        if (isFirstStudy)
                        {
                            btnNext.GetComponent<Image>().sprite = sNextOff;
                            btnNext.GetComponent<Button>().enabled = false;
                        }
                        else
                        {
                            btnNext.GetComponent<Image>().sprite = sNextOn;
                            btnNext.GetComponent<Button>().enabled = true;
                        }
                        break;
                    case 1:
                        btnNext.GetComponent<Image>().sprite = sNextOff;
                        btnNext.GetComponent<Button>().enabled = false;
                        break;
                    case 2:
                        btnNext.GetComponent<Image>().sprite = sNextOn;
                        btnNext.GetComponent<Button>().enabled = true;
                        break;
                }
                break;
            case LevelToolStatus.Game:
                imgKonwCur.SetActive(false);
                imgKnow.SetActive(true);
                imgLessonCur.SetActive(false);
                imgLesson.SetActive(true);
                imgLesson.GetComponent<Image>().sprite = sLessonOn;
                imgGameCur.SetActive(true);
                imgGame.SetActive(false);
                break;
        }
        // Applied after the status block: on scene 1 Next is always enabled, in a lesson it keeps
        // the PassTeaching lock, and it is disabled when sceneNum reaches TotalScene.
        if (sceneNum == 1)
        {
            btnPre.GetComponent<Image>().sprite = sPreOff;
            btnPre.GetComponent<Button>().enabled = false;
            btnNext.GetComponent<Image>().sprite = sNextOn;
            btnNext.GetComponent<Button>().enabled = true;
        }
        else
        {
            Debug.Log("SetStatus sceneNum=" + sceneNum + ",TotalScene=" + TotalScene);
            // Example: with TotalScene 5, in Lesson at sceneNum 3 with passTeaching 1, neither
            // branch runs, so Next stays locked and Pre keeps the state left by the previous call.
            // At sceneNum 5, any stage gets Pre on and Next off.
            if (sceneNum >= TotalScene)
            {
                btnPre.GetComponent<Image>().sprite = sPreOn;
                btnPre.GetComponent<Button>().enabled = true;
                btnNext.GetComponent<Image>().sprite = sNextOff;
                btnNext.GetComponent<Button>().enabled = false;
            }
            else if (status != LevelToolStatus.Lesson)
            {
                btnPre.GetComponent<Image>().sprite = sPreOn;
                btnPre.GetComponent<Button>().enabled = true;
                btnNext.GetComponent<Image>().sprite = sNextOn;
                btnNext.GetComponent<Button>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Reports whether the pause panel itself is active.
    /// </summary>
    public bool IsShowToolPanel()
    {
        if(backPanel.activeSelf)
        {
            return true;
        }
        return false;
    }

    public void ClickPause()
    {
        // A timeScale of 0 halts scaled time globally, including WaitForSeconds waits in
        // coroutines.
        Time.timeScale = 0;
        Messenger.Broadcast(MsgConst.PauseVideo);
        backPanel.SetActive(true);
    }

    public void ClickPre()
    {
        backPanel.SetActive(false);
        // Time is restored before the callback, so whatever it starts runs at normal speed.
        Time.timeScale = 1;
        if (ActionPre != null)
        {
            ActionPre();
        }
    }

    public void ClickNext()
    {
        backPanel.SetActive(false);
        Time.timeScale = 1;
        if (ActionNext != null)
        {
            ActionNext();
        }
    }

    public void ClickContinue()
    {
        Time.timeScale = 1;
        Messenger.Broadcast(MsgConst.ResetVideo);
        backPanel.SetActive(false);
    }

    public void ClickReturn()
    {
        // timeScale is global and would otherwise stay at 0 into the next scene. Destroy takes
        // effect at the end of the frame, so the code below still runs. HideBtnBack is called only
        // when ActionBack is set.
        Time.timeScale = 1;
        Destroy(gameObject);
        if (ActionBack != null)
        {
            GameManager.Instance.HideBtnBack();
            ActionBack();
        }
    }

}
