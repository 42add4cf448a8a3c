/*
 * Keeps the signed-in user's SceneProgressInfo list, read from that user's config file the first
 * time getInstance runs. Each change rewrites the whole file as a JSON array and sends the changed
 * entries in one batch request, run as a coroutine on GameManager. UpdateProgress records one
 * level, CompareCloudProgress merges the server's list, and ResetProgress clears only the device
 * copy. The path takes the UserId current at each call, so DestoryInstance is what lets the next
 * getInstance load another user's file.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// How many of each level's game scenes the signed-in user has finished, kept in a config file of
/// that user and sent to the server through StudyProgressDal.
/// </summary>
public class SceneProgressService
{
    private static SceneProgressService _instance;
    private IList<SceneProgressInfo> list;

    public static SceneProgressService getInstance()
    {
        if (_instance == null)
        {
            _instance = new SceneProgressService();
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
        return PathHelper.GetConfigPath() + "SceneProgress_" + Membership.GetInstance().UserId + ".txt";
    }

    private void Init()
    {
        list = new List<SceneProgressInfo>();
        string text = FileUtil.LoadFile(GetConfigPath());
        if (!string.IsNullOrEmpty(text))
        {
            // A missing or empty file leaves the empty list from the line above; otherwise the
            // parsed array is copied into a List so that entries can be added.
            list = new List<SceneProgressInfo>(JsonHelper.getArrayForWrapper<SceneProgressInfo>(text));
        }
    }

    private static string ToJson(IList<SceneProgressInfo> infos)
    {
        StringBuilder sb = new StringBuilder("[");
        foreach (SceneProgressInfo info in infos)
        {
            // A length above 1 means an item already follows the opening bracket, so commas go
            // only between items; an empty list gives "[]".
            if (sb.Length > 1)
            {
                sb.Append(",");
            }
            sb.Append(JsonUtility.ToJson(info));
        }
        return sb.Append("]").ToString();
    }

    private void SaveConfig()
    {
        FileUtil.WriteToFile(ToJson(list), GetConfigPath(), true);
    }

    private SceneProgressInfo GetProgress(int levelId)
    {
        foreach (SceneProgressInfo info in list)
        {
            if (info.scene_id == levelId)
            {
                return info;
            }
        }
        return null;
    }

    private void Upload(IList<SceneProgressInfo> infos)
    {
        if (infos.Count == 0)
        {
            // CompareCloudProgress can pass an empty list when the cloud is ahead everywhere, and
            // then no request is sent.
            return;
        }
        StudyProgressDal dal = new StudyProgressDal();
        GameManager.Instance.StartCoroutine(dal.BatchAddSceneProgress(ToJson(infos), (isOk, msg, data) =>
        {
            // The result is only logged: a failed upload is not retried, and the file keeps the
            // new value.
            Debug.Log("BatchAddSceneProgress isOk=" + isOk + ",msg=" + msg);
        }));
    }

    /// <summary>
    /// Records that finishNum of the level's totalNum game scenes are done; only a higher count is
    /// kept and sent.
    /// </summary>
    public void UpdateProgress(int levelId, string name, int finishNum, int totalNum)
    {
        SceneProgressInfo info = GetProgress(levelId);
        // An equal or lower count returns without saving or sending: with 3 stored, 2 is ignored,
        // while 4 is saved and sent.
        if (info != null && info.finish_num >= finishNum)
        {
            return;
        }
        if (info == null)
        {
            info = new SceneProgressInfo();
            info.user_id = Membership.GetInstance().UserId;
            info.scene_id = levelId;
            list.Add(info);
        }
        info.name = name;
        info.total_num = totalNum;
        info.finish_num = finishNum;
        SaveConfig();
        Upload(new List<SceneProgressInfo> { info });
    }

    /// <summary>
    /// Merges the server's list into the local one (higher count wins) and sends the levels where
    /// the device was ahead.
    /// </summary>
    public void CompareCloudProgress(IList<SceneProgressInfo> cloudList)
    {
        // Every local entry starts as ahead; the loop drops each one the cloud equals or beats, so
        // local levels missing from the cloud are sent too.
        List<SceneProgressInfo> ahead = new List<SceneProgressInfo>(list);
        foreach (SceneProgressInfo cloud in cloudList)
        {
            SceneProgressInfo info = GetProgress(cloud.scene_id);
            if (info == null)
            {
                // A level known only to the cloud is added as the cloud's own object and is not
                // sent back.
                list.Add(cloud);
            }
            else if (info.finish_num <= cloud.finish_num)
            {
                // A tie also drops the entry: local 3 and cloud 3 sends nothing, while local 5 and
                // cloud 3 keeps 5 and sends it.
                ahead.Remove(info);
                info.finish_num = cloud.finish_num;
                info.total_num = cloud.total_num;
            }
        }
        SaveConfig();
        Upload(ahead);
    }

    public void ResetProgress()
    {
        list.Clear();
        SaveConfig();
    }
}
