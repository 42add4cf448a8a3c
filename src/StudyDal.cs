/*
 * Reads study statistics for the current user: overall stats, test details by type, and linked
 * tips for a content item. Each method reads UserId from the Membership singleton when the
 * coroutine starts, appends it to the query and yields a GET. The response is parsed with
 * JsonDataHelper and passed to the callback, with success meaning Code 0.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class StudyDal {
    /// <summary>
    /// Returns a single StudyInfo object from the achievement stats endpoint rather than a list.
    /// </summary>
    public IEnumerator GetList(Action<bool, string, StudyInfo> callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/achievement/stats?user_id=" + userId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<StudyInfo> followModelInfo = dataHelper.GetModel<StudyInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// test_type and content_type are appended to the query unescaped. The reply is parsed as a
    /// list of StudyDetailInfo.
    /// </summary>
    public IEnumerator GetDetail(string test_type, string content_type, Action<bool, string, IList<StudyDetailInfo>> callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/test/detail?user_id=" + userId + "&test_type=" + test_type + "&content_type=" + content_type;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<StudyDetailInfo> followModelInfo = dataHelper.GetModelList<StudyDetailInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Requests the link entries for one content_id and logs the raw response before parsing it
    /// into TipInfo items.
    /// </summary>
    public IEnumerator GetTip(int content_id, Action<bool, string, IList<TipInfo>> callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/test/link?user_id=" + userId + "&content_id=" + content_id;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            UnityEngine.Debug.Log("text: "+text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<TipInfo> followModelInfo = dataHelper.GetModelList<TipInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
}
