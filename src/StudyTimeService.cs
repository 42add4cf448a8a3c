using System;
using UnityEngine;

/// <summary>
/// Play-time limit: play time of the day is summed while the app is in front (BeginPlay/PausePlay)
/// and, once it reaches TimeLimit minutes (0: no limit), the rest screen (RestBehaviour) covers the
/// app until a parent resets it or the day changes. Also counts the new levels completed today for
/// the LevelLimit check.
/// </summary>
public class StudyTimeService
{
    private static StudyTimeService _instance;

    /// <summary>The days of the last two first completions, "yyyy-MM-dd,yyyy-MM-dd".</summary>
    private const string CompleteDaysKey = "UserDefaultKey_CompleteDays";

    private bool isPlaying;
    private float lastTick;
    private GameObject restObject;

    public static StudyTimeService getInstance()
    {
        if (_instance == null)
        {
            _instance = new StudyTimeService();
        }
        return _instance;
    }

    private static string Today()
    {
        return DateTime.Now.ToString("yyyy-MM-dd");
    }

    public void BeginPlay()
    {
        Accumulate();
        isPlaying = true;
        lastTick = Time.realtimeSinceStartup;
    }

    public void PausePlay()
    {
        Accumulate();
        isPlaying = false;
    }

    /// <summary>
    /// Called about once a second: adds the time played since the last call and shows the rest
    /// screen when the limit is reached.
    /// </summary>
    public void CheckPlayTime()
    {
        Accumulate();
        int timeLimit = PlayerPrefs.GetInt(UserDefaultKey.TimeLimit, 0);
        if (PlayerPrefs.GetInt(UserDefaultKey.InRest, 0) == 1
            || (timeLimit > 0 && PlayerPrefs.GetFloat(UserDefaultKey.TotalPlayTime, 0f) >= timeLimit * 60f))
        {
            ShowRest();
        }
    }

    /// <summary>
    /// Starts the play time of the day again and closes the rest screen.
    /// </summary>
    public void ResetPlayTime()
    {
        PlayerPrefs.SetFloat(UserDefaultKey.TotalPlayTime, 0f);
        PlayerPrefs.SetInt(UserDefaultKey.InRest, 0);
        lastTick = Time.realtimeSinceStartup;
        if (restObject != null)
        {
            UnityEngine.Object.Destroy(restObject);
        }
        restObject = null;
    }

    /// <summary>
    /// Records that a level was completed for the first time today.
    /// </summary>
    public void SetLastCompleteTime()
    {
        string[] days = PlayerPrefs.GetString(CompleteDaysKey, "").Split(',');
        PlayerPrefs.SetString(CompleteDaysKey, Today() + "," + days[0]);
    }

    public bool IsCompleteOnce()
    {
        return CompleteCountToday() >= 1;
    }

    public bool IsCompleteTwo()
    {
        return CompleteCountToday() >= 2;
    }

    private int CompleteCountToday()
    {
        int count = 0;
        foreach (string day in PlayerPrefs.GetString(CompleteDaysKey, "").Split(','))
        {
            if (day == Today())
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Adds the time since the last tick while playing; a new day starts from zero and ends a rest.
    /// </summary>
    private void Accumulate()
    {
        float now = Time.realtimeSinceStartup;
        if (PlayerPrefs.GetString(UserDefaultKey.LastPlayDay, "") != Today())
        {
            PlayerPrefs.SetString(UserDefaultKey.LastPlayDay, Today());
            ResetPlayTime();
        }
        else if (isPlaying && PlayerPrefs.GetInt(UserDefaultKey.InRest, 0) == 0)
        {
            PlayerPrefs.SetFloat(UserDefaultKey.TotalPlayTime, PlayerPrefs.GetFloat(UserDefaultKey.TotalPlayTime, 0f) + (now - lastTick));
        }
        lastTick = now;
    }

    private void ShowRest()
    {
        if (PlayerPrefs.GetInt(UserDefaultKey.InRest, 0) == 0)
        {
            PlayerPrefs.SetInt(UserDefaultKey.InRest, 1);
            PlayerPrefs.SetString(UserDefaultKey.BeginRestTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        if (restObject != null)
        {
            return;
        }
        restObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Common/Rest"), GameManager.Instance.transform);
        restObject.name = "Rest";
        // The rest screen's RestBehaviour takes the parent's tap (OnClickCancel).
        restObject.GetComponent<RestBehaviour>();
        RectTransform rect = restObject.GetComponent<RectTransform>();
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        restObject.transform.localScale = Vector3.one;
        // Like the transitions, just above the first child, so the popups (the parental gate) stay
        // on top of it.
        restObject.transform.SetSiblingIndex(1);
    }
}
