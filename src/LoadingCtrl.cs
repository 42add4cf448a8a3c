using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One load behind a transition: its scene, the load after it (GoLoading), and the scene a back tap
/// returns to.
/// </summary>
public class BaseLoadCtrl
{
    public string SceneName;

    public BaseLoadCtrl Next;

    public string BackScene;

    public LoadingType LoadingType;

    public bool IsLoading;

    private static AssetBundle sceneBundle;

    /// <summary>
    /// A downloaded level's scene comes from its bundle in the level's game folder (level 1's ship
    /// with the app); the previous scene's bundle is unloaded. A scene that does not report its
    /// first frame hides the transition once loaded.
    /// </summary>
    public virtual IEnumerator LoadScene()
    {
        if (sceneBundle != null)
        {
            sceneBundle.Unload(false);
            sceneBundle = null;
        }
        string bundlePath = LevelResService.getInstance().GetAssetBundleFilePath(LevelSceneHelper.LevelId, SceneName);
        if (LevelSceneHelper.LevelId > 1 && File.Exists(bundlePath))
        {
            sceneBundle = AssetBundle.LoadFromFile(bundlePath);
        }
        yield return SceneManager.LoadSceneAsync(SceneName);
        GameManager.Instance.HideTransition();
    }
}

/// <summary>
/// The video scene's load: VideoBehaviour plays VideoList, hides the transition at the first frame
/// (MsgConst.LoadSceneComplete) and then calls GoLoading, which loads Next.
/// </summary>
public class LoadVideoSceneCtrl : BaseLoadCtrl
{
    public IList<string> VideoList;

    public IList<string> VideoNameList;

    public int LevelId;

    public bool inBundle;

    public LoadVideoSceneCtrl()
    {
        SceneName = "VideoScene";
    }

    public override IEnumerator LoadScene()
    {
        yield return SceneManager.LoadSceneAsync(SceneName);
    }
}

/// <summary>
/// Holds the current load. AddScene shows the transition; once it covers the screen the transition
/// calls LoadScene, which starts the current load once.
/// </summary>
public class LoadingCtrl
{
    private static LoadingCtrl _instance;

    private BaseLoadCtrl current;

    public static LoadingCtrl getInstance()
    {
        if (_instance == null)
        {
            _instance = new LoadingCtrl();
        }
        return _instance;
    }

    public void AddScene(BaseLoadCtrl ctrl)
    {
        if (ctrl.BackScene == null)
        {
            ctrl.BackScene = SceneManager.GetActiveScene().name;
        }
        current = ctrl;
        GameManager.Instance.ShowTransition(false, ctrl.LoadingType);
    }

    public BaseLoadCtrl GetCurrent()
    {
        return current;
    }

    public void RemoveScene()
    {
        current = null;
    }

    public void LoadScene()
    {
        if (current == null || current.IsLoading)
        {
            return;
        }
        current.IsLoading = true;
        GameManager.Instance.StartCoroutine(current.LoadScene());
    }

    /// <summary>The current scene is done (its videos played): the next load, else back.</summary>
    public void GoLoading()
    {
        BaseLoadCtrl next = current == null ? null : current.Next;
        if (next == null)
        {
            GoBack();
            return;
        }
        if (next.BackScene == null)
        {
            next.BackScene = current.BackScene;
        }
        AddScene(next);
    }

    /// <summary>Leaves the loading for the scene the loads started from.</summary>
    public void GoBack()
    {
        string backScene = current == null ? null : current.BackScene;
        current = null;
        GameManager.Instance.HideTransition();
        if (!string.IsNullOrEmpty(backScene))
        {
            SceneManager.LoadScene(backScene);
        }
    }
}
