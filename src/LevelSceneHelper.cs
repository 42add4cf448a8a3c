using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays a level: its steps in order are the lesson video before scene_1, scene_1, the lesson
/// video again before scene_2, scene_2, scene_3 and scene_4. Loads go through LoadingCtrl; the level tool bar,
/// the back button, the tips and the gold collector are run from here, and the gold and mistakes
/// of each step are kept for the level over screen.
/// </summary>
public class LevelSceneHelper
{
    private const int TotalStep = 6;
    private const int GameSceneCount = 4;
    private const string LessonVideo = "lesson.mp4";

    private static int levelId;
    private static int lastLevelId;
    private static string levelName;
    private static string videoNextScene;
    private static int currentStep;
    private static Dictionary<int, int> stepGold = new Dictionary<int, int>();
    private static Dictionary<int, int> stepWrong = new Dictionary<int, int>();
    private static LevelTool levelTool;
    private static LevelTips levelTips;

    /// <summary>The level being played; 0 when none. The last level set is kept for a replay.</summary>
    public static int LevelId
    {
        get { return levelId; }
        set
        {
            levelId = value;
            if (value > 0)
            {
                lastLevelId = value;
            }
        }
    }

    /// <summary>The gold collected in this play of the level.</summary>
    public static int Gold
    {
        get
        {
            int gold = 0;
            foreach (int count in stepGold.Values)
            {
                gold += count;
            }
            return gold;
        }
    }

    /// <summary>Stars by the mistakes made in this play: 3 for up to 2, 2 for up to 5, else 1.</summary>
    public static int Star
    {
        get
        {
            int wrong = 0;
            foreach (int count in stepWrong.Values)
            {
                wrong += count;
            }
            return wrong <= 2 ? 3 : (wrong <= 5 ? 2 : 1);
        }
    }

    // ---------------- loading ----------------

    /// <summary>
    /// Starts the level from its first step; a null name replays the last level with its name.
    /// </summary>
    public static void LoadFirstScene(string name)
    {
        if (name != null)
        {
            levelName = name;
        }
        if (LevelId == 0)
        {
            LevelId = lastLevelId;
        }
        stepGold.Clear();
        stepWrong.Clear();
        LoadVideoAndScene(LessonVideo, "scene_1");
    }

    /// <summary>
    /// Plays the level's video in the video scene, then loads the scene named.
    /// </summary>
    public static void LoadVideoAndScene(string videoName, string sceneName)
    {
        WatchScenes();
        videoNextScene = sceneName;
        LoadVideoSceneCtrl ctrl = new LoadVideoSceneCtrl();
        ctrl.LevelId = LevelId;
        ctrl.BackScene = "MainScene";
        // Level 1 ships with the app (streaming assets); other levels play their downloaded video.
        string videoPath = LevelId > 1 ? LevelResService.getInstance().GetVideoPath(LevelId) + videoName : videoName;
        ctrl.VideoList = new List<string> { videoPath };
        ctrl.VideoNameList = new List<string> { videoName };
        BaseLoadCtrl next = new BaseLoadCtrl();
        next.SceneName = sceneName;
        next.BackScene = "MainScene";
        ctrl.Next = next;
        LoadingCtrl.getInstance().AddScene(ctrl);
    }

    /// <summary>
    /// Loads a scene of the level, behind the loading transition when transition is true.
    /// </summary>
    public static void LoadScene(string sceneName, bool transition)
    {
        WatchScenes();
        if (transition)
        {
            BaseLoadCtrl ctrl = new BaseLoadCtrl();
            ctrl.SceneName = sceneName;
            ctrl.BackScene = "MainScene";
            LoadingCtrl.getInstance().AddScene(ctrl);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>Leaves the level for the map (LevelId stays, so the map shows this level).</summary>
    public static void ActionBack()
    {
        Time.timeScale = 1;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        DestroyLevelTool();
        GameManager.Instance.HideBtnBack();
        LoadingCtrl.getInstance().RemoveScene();
        SceneManager.LoadScene("MainScene");
    }

    private static void ResetScene()
    {
        stepWrong.Remove(currentStep);
        LoadScene(SceneManager.GetActiveScene().name, false);
    }

    private static void GoStep(int step)
    {
        if (step <= 0)
        {
            LoadVideoAndScene(LessonVideo, "scene_1");
        }
        else if (step == 2)
        {
            LoadVideoAndScene(LessonVideo, "scene_2");
        }
        else
        {
            LoadScene("scene_" + Math.Min(step == 1 ? 1 : step - 1, GameSceneCount), true);
        }
    }

    /// <summary>Each load of a level scene sets the tool bar and back button for its step.</summary>
    private static void WatchScenes()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "MainScene")
        {
            // Left through the loading's back button: the level's bars go with it.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            DestroyLevelTool();
            GameManager.Instance.HideBtnBack();
        }
        else if (LevelId > 0 && scene.name.StartsWith("scene_"))
        {
            SetLevelToolStatus(scene.name);
        }
    }

    // ---------------- in a level ----------------

    /// <summary>Background music plays unless it is turned off in the settings (1).</summary>
    public static bool EnablePlayBgAudio()
    {
        return PlayerPrefs.GetInt(UserDefaultKey.BgAudioIndex, 0) == 0;
    }

    /// <summary>The mistakes made in the current step.</summary>
    public static void SetWrong(int wrong)
    {
        stepWrong[currentStep] = wrong;
    }

    /// <summary>num of the scene's total rounds are done; the last one finishes the scene.</summary>
    public static void SetSceneProgress(int total, int num)
    {
        Debug.Log("SetSceneProgress " + num + "/" + total);
        if (num >= total)
        {
            FinishScene();
        }
    }

    /// <summary>Records the current game scene as done in the level's scene progress.</summary>
    private static void FinishScene()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        int sceneNum;
        if (LevelId > 0 && sceneName.StartsWith("scene_") && int.TryParse(sceneName.Substring(6), out sceneNum))
        {
            SceneProgressService.getInstance().UpdateProgress(LevelId, levelName, sceneNum, GameSceneCount);
        }
    }

    /// <summary>
    /// Flies goldCount coins into the counter, then calls callback; levelOver also takes the back
    /// button and tool bar away, as the level ends with it.
    /// </summary>
    public static void ShowGoldCollector(int goldCount, int anim, Action callback, bool levelOver = false)
    {
        stepGold[currentStep] = goldCount;
        FinishScene();
        if (levelOver)
        {
            GameManager.Instance.HideBtnBack();
            HideLevelTool();
        }
        GameObject collector = GameObject.Find("GoldCollecter");
        if (collector == null)
        {
            collector = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/HappyTown/GoldCollecter"));
            collector.name = "GoldCollecter";
        }
        collector.GetComponent<GoldCollectAnimation>().ShowGoldCollector(goldCount, anim, callback);
    }

    /// <summary>The level is played through: the level over screen takes the stars and gold.</summary>
    public static void Complete()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        DestroyLevelTool();
        GameManager.Instance.HideBtnBack();
        GameObject levelOver = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Level/LevelOver"));
        levelOver.name = "LevelOver";
    }

    // ---------------- tips ----------------

    private static LevelTips GetTips()
    {
        if (levelTips == null)
        {
            GameObject tips = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Level/LevelTips"));
            tips.name = "LevelTips";
            levelTips = tips.GetComponent<LevelTips>();
        }
        return levelTips;
    }

    private static void ShowTips(LevelTips.PositionType positionType, float x, float y)
    {
        LevelTips tips = GetTips();
        tips.positionType = positionType;
        tips.Show(x, y);
    }

    public static void ShowLeftTips(float y)
    {
        ShowTips(LevelTips.PositionType.Left, 0, y);
    }

    public static void ShowRightTips(float y)
    {
        ShowTips(LevelTips.PositionType.Right, 0, y);
    }

    public static void ShowBottomTips(float x)
    {
        ShowTips(LevelTips.PositionType.Bottom, x, 0);
    }

    public static void HideTips()
    {
        if (levelTips != null)
        {
            levelTips.HideLanbetro();
        }
    }

    public static void PlayTipsAudio(AudioSource audioSource, string audioPath, Action actionPlayEnd)
    {
        GetTips().PlayAudioPath(audioSource, audioPath, actionPlayEnd);
    }

    public static void PlayTipsAudioClip(AudioSource audioSource, AudioClip audioClip, Action actionPlayEnd)
    {
        GetTips().PlayAudioClip(audioSource, audioClip, actionPlayEnd);
    }

    // ---------------- level tool ----------------

    private static LevelTool GetLevelTool()
    {
        if (levelTool == null)
        {
            GameObject tool = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Level/LevelTool"));
            tool.name = "LevelTool";
            UnityEngine.Object.DontDestroyOnLoad(tool);
            levelTool = tool.GetComponent<LevelTool>();
            levelTool.TotalScene = TotalStep;
            levelTool.ActionBack = ActionBack;
            levelTool.ActionReset = ResetScene;
            levelTool.ActionPre = () => GoStep(currentStep - 1);
            levelTool.ActionNext = () => GoStep(currentStep + 1);
            levelTool.Show(levelName);
        }
        return levelTool;
    }

    private static void DestroyLevelTool()
    {
        if (levelTool != null)
        {
            UnityEngine.Object.Destroy(levelTool.gameObject);
        }
        levelTool = null;
    }

    /// <summary>
    /// Sets the step of the scene named ("VideoScene" or "scene_N") on the tool bar. The back button
    /// of a video asks to confirm leaving; that of a game scene opens the pause panel.
    /// </summary>
    public static void SetLevelToolStatus(string sceneName)
    {
        bool video = sceneName == "VideoScene";
        if (video)
        {
            currentStep = videoNextScene == "scene_1" ? 0 : 2;
        }
        else
        {
            int sceneNum = int.Parse(sceneName.Substring(sceneName.LastIndexOf('_') + 1));
            currentStep = sceneNum == 1 ? 1 : sceneNum + 1;
        }
        LevelTool tool = GetLevelTool();
        tool.gameObject.SetActive(true);
        LevelTool.LevelToolStatus status = currentStep == 0 ? LevelTool.LevelToolStatus.Know : (currentStep == 2 ? LevelTool.LevelToolStatus.Lesson : LevelTool.LevelToolStatus.Game);
        tool.SetStatus(status, currentStep + 1);
        GameManager.Instance.ShowBtnBack(ActionBack, video ? null : (Action)ResetScene);
    }

    public static void ShowLevelTool()
    {
        if (levelTool != null)
        {
            levelTool.gameObject.SetActive(true);
        }
    }

    public static void HideLevelTool()
    {
        if (levelTool != null)
        {
            levelTool.gameObject.SetActive(false);
        }
    }

    public static bool IsShowToolPanel()
    {
        return levelTool != null && levelTool.IsShowToolPanel();
    }
}
