/*
 * Syncs per-level study progress with the server. It can read overall and per-scene progress, post
 * a single progress update, batch-upload scene detail as a JSON string, and reset progress. Each
 * call reads UserId from Membership when the coroutine starts. GET or POST requests go through
 * NetworkService, and replies are parsed with JsonDataHelper into the callback's success flag,
 * message and data.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;

public class StudyProgressDal {
    /// <summary>
    /// The callback's fourth argument is the user_id found at the top level of the reply, or 0 when
    /// it is missing or the request failed. Callers can compare it with the local user.
    /// </summary>
    public IEnumerator GetStudyProgress(Action<bool, string, IList<StudyProgressInfo>, int> callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/progress/user-progress?user_id=" + userId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<StudyProgressInfo> followModelInfo = dataHelper.GetModelList<StudyProgressInfo>(isOk, text);
            int cloudUserId = 0;
            // The reply text is parsed a second time only when the request succeeded, so a failed
            // request leaves cloudUserId at 0.
            if (isOk) {
                JsonData jsonData = JsonMapper.ToObject(text);
                cloudUserId = JsonDataConverter.GetInt(jsonData, "user_id", 0);
            }
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data, cloudUserId);
        });
    }

    /// <summary>
    /// Posts one StudyProgressInfo. user_id and scene_id are always sent, while game, star and test
    /// are sent only when greater than 0. For example, Game 0, Star 2, Exam 0 sends user_id,
    /// scene_id and star only.
    /// </summary>
    public IEnumerator UpdateProgress(StudyProgressInfo progressInfo, Action<bool, string, StudyProgressInfo>callback){
        int userId = Membership.GetInstance().UserId;

        WWWForm wForm = new WWWForm();
        wForm.AddField("user_id", userId.ToString());
        // The level id is sent under the server's field name scene_id.
        wForm.AddField("scene_id", progressInfo.LevelId.ToString());
        if (progressInfo.Game > 0) {
            wForm.AddField("game", progressInfo.Game.ToString());
        }
        if (progressInfo.Star > 0) {
            wForm.AddField("star", progressInfo.Star.ToString()); //第几颗星星
        }
        if (progressInfo.Exam > 0) {
            wForm.AddField("test", progressInfo.Exam.ToString()); //第几题
        }

        string url = AppConst.ApiHost + "v1/progress/progress";
        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<StudyProgressInfo> followModelInfo = dataHelper.GetModel<StudyProgressInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    public IEnumerator GetSceneProgress(Action<bool, string, IList<SceneProgressInfo>>callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/progress/user-progress-detail?user_id=" + userId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<SceneProgressInfo> followModelInfo = dataHelper.GetModelList<SceneProgressInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// strJson is posted unchanged as the data field, so its structure must already match what the
    /// progress-detail endpoint expects.
    /// </summary>
    public IEnumerator BatchAddSceneProgress(string strJson, Action<bool, string, bool>callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/progress/progress-detail";
        WWWForm wForm = new WWWForm();
        wForm.AddField("user_id", userId);
        wForm.AddField("data", strJson);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            // On a failed request the callback gets (false, null, false) without the text being
            // parsed.
            if (isOk) {
                JsonDataHelper dataHelper = new JsonDataHelper();
                ApiBoolValueInfo followModelInfo = dataHelper.GetBoolValue(isOk, text);
                callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
            } else {
                callback(false, null, false);
            }
        });
    }

    /// <summary>
    /// Uses a GET with user_id in the query. It reports failure the same way as
    /// BatchAddSceneProgress and otherwise returns the server's boolean data.
    /// </summary>
    public IEnumerator ResetProgress(Action<bool, string, bool> callback) {
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/progress/reset?user_id=" + userId;

        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            if (isOk) {
                JsonDataHelper dataHelper = new JsonDataHelper();
                ApiBoolValueInfo followModelInfo = dataHelper.GetBoolValue(isOk, text);
                callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
            } else {
                callback(false, null, false);
            }
        });
    }
}
