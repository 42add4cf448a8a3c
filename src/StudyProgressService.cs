/*
 * Keeps the signed-in user's StudyProgressInfo list (Game, Exam and Star per level), read from
 * that user's config file the first time getInstance runs. Each update rewrites the whole file as
 * a JSON array and sends one request per level, run as a coroutine on GameManager. The queries
 * read only the in-memory list. ResetProgress clears the server first, and only when that succeeds
 * does it clear this list and SceneProgressService's list. The path takes the UserId current at
 * each call, so DestoryInstance is what lets the next getInstance load another user's file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The signed-in user's progress per level, kept in a config file of that user and sent to the
/// server through StudyProgressDal.
/// </summary>
public class StudyProgressService
{
    private static StudyProgressService _instance;
    private IList<StudyProgressInfo> list;

    public static StudyProgressService getInstance()
    {
        if (_instance == null)
        {
            _instance = new StudyProgressService();
            _instance.Init();
        }
        return _instance;
    }

    public static void DestoryInstance()
    {
        _instance = null;
    }

    private string GetConfigPath()
    {
        return PathHelper.GetConfigPath() + "StudyProgress_" + Membership.GetInstance().UserId + ".txt";
    }

    private void Init()
    {
        list = new List<StudyProgressInfo>();
        string text = FileUtil.LoadFile(GetConfigPath());
        if (!string.IsNullOrEmpty(text))
        {
            list = new List<StudyProgressInfo>(JsonHelper.getArrayForWrapper<StudyProgressInfo>(text));
        }
    }

    private void SaveConfig()
    {
        // Writes the JSON array by hand from each item's JsonUtility text; the length check puts
        // commas only between items, and an empty list gives "[]".
        StringBuilder sb = new StringBuilder("[");
        foreach (StudyProgressInfo info in list)
        {
            if (sb.Length > 1)
            {
                sb.Append(",");
            }
            sb.Append(JsonUtility.ToJson(info));
        }
        sb.Append("]");
        FileUtil.WriteToFile(sb.ToString(), GetConfigPath(), true);
    }

    public StudyProgressInfo GetProgress(int levelId)
    {
        foreach (StudyProgressInfo info in list)
        {
            if (info.LevelId == levelId)
            {
                return info;
            }
        }
        return null;
    }

    public bool CompleteGame(int levelId)
    {
        StudyProgressInfo info = GetProgress(levelId);
        // A level counts as complete only when its Game value is above zero; a level with no entry
        // is not complete.
        return info != null && info.Game > 0;
    }

    /// <summary>
    /// The first level whose game is not complete; the last level once all are complete.
    /// </summary>
    public int StudyingLevel()
    {
        int levelId = 1;
        // AppConst.MaxLevelCount itself is never tested, so the result lies between 1 and
        // MaxLevelCount: with levels 1 and 2 complete and level 3 not, it gives 3.
        while (levelId < AppConst.MaxLevelCount && CompleteGame(levelId))
        {
            levelId++;
        }
        return levelId;
    }

    public int GetTotalComplete()
    {
        int count = 0;
        foreach (StudyProgressInfo info in list)
        {
            // This counts stored entries whose Game value is above zero, whatever their level ids.
            if (info.Game > 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Keeps the best value of each field, as the server does, and sends the level's progress.
    /// </summary>
    public void UpdateProgressForLevel(int levelId, StudyType type, int value, int star)
    {
        StudyProgressInfo info = GetProgress(levelId);
        if (info == null)
        {
            info = new StudyProgressInfo();
            info.UserId = Membership.GetInstance().UserId;
            info.LevelId = levelId;
            list.Add(info);
        }
        if (type == StudyType.Game)
        {
            // Only the field named by type is raised, but Star is raised either way: with Game 2
            // and Star 3 stored, an update of Game 1 and Star 1 changes nothing.
            info.Game = Math.Max(info.Game, value);
        }
        else
        {
            info.Exam = Math.Max(info.Exam, value);
        }
        info.Star = Math.Max(info.Star, star);
        // The list is saved and the level is sent even when no field rose.
        SaveConfig();
        Upload(info);
    }

    private void Upload(StudyProgressInfo info)
    {
        StudyProgressDal dal = new StudyProgressDal();
        GameManager.Instance.StartCoroutine(dal.UpdateProgress(info, (isOk, msg, data) =>
        {
            // The result is only logged, and a failed upload is not retried.
            Debug.Log("UpdateProgress level=" + info.LevelId + ",isOk=" + isOk + ",msg=" + msg);
        }));
    }

    /// <summary>
    /// Merges the server's list into the local one (best of each field) and sends the levels where
    /// the device was ahead.
    /// </summary>
    public void CompareCloudProgress(IList<StudyProgressInfo> cloudList)
    {
        // Every local entry starts as ahead, so local levels missing from the cloud are sent too.
        List<StudyProgressInfo> ahead = new List<StudyProgressInfo>(list);
        foreach (StudyProgressInfo cloud in cloudList)
        {
            StudyProgressInfo info = GetProgress(cloud.LevelId);
            if (info == null)
            {
                // A level known only to the cloud is added as the cloud's own object and is not
                // sent back; continue skips the merge below.
                list.Add(cloud);
                continue;
            }
            // An entry leaves ahead only when the cloud is at least equal in all three fields.
            // Local Game 1, Exam 0, Star 2 against cloud Game 1, Exam 1, Star 1 stays ahead, and
            // the merged Game 1, Exam 1, Star 2 is sent.
            if (info.Game <= cloud.Game && info.Exam <= cloud.Exam && info.Star <= cloud.Star)
            {
                ahead.Remove(info);
            }
            info.Game = Math.Max(info.Game, cloud.Game);
            info.Exam = Math.Max(info.Exam, cloud.Exam);
            info.Star = Math.Max(info.Star, cloud.Star);
        }
        SaveConfig();
        foreach (StudyProgressInfo info in ahead)
        {
            Upload(info);
        }
    }

    /// <summary>
    /// Clears the progress on the server, then on the device.
    /// </summary>
    public void ResetProgress()
    {
        StudyProgressDal dal = new StudyProgressDal();
        GameManager.Instance.StartCoroutine(dal.ResetProgress((isOk, msg, data) =>
        {
            if (isOk)
            {
                // The device and the scene progress are cleared only after the server reports
                // success; on failure nothing local changes.
                list.Clear();
                SaveConfig();
                SceneProgressService.getInstance().ResetProgress();
            }
            else
            {
                // A fixed message is shown when the reply carries none.
                GameManager.Instance.ShowMsg(string.IsNullOrEmpty(msg) ? "网络连接失败，请稍后重试" : msg);
            }
        }));
    }
}
