/*
 * Wraps three server endpoints as coroutines that callers run with StartCoroutine. One fetches the
 * activity list and hands the parsed result to a callback. The other two send statistics and
 * ignore the reply. Each builds its URL on AppConst.ApiHost, creates a new NetworkService and
 * yields on its CallAPI until the response handler has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ActivityListDal : MonoBehaviour
{
    // 获取活动列表
    public IEnumerator GetActivityList(System.Action<bool,string, IList<ActivityListInfo>> callback)
    {
        string url = AppConst.ApiHost + "v1/activity/list";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelListInfo<ActivityListInfo> data = helper.GetModelList<ActivityListInfo>(isOk, text);
            // Success means the parsed Code is 0. ErrMsg and Data are passed to the caller as
            // parsed, whatever the Code.
            callback.Invoke(data.Code == 0, data.ErrMsg, data.Data);
        });
    }

    // 统计应用反馈
    public IEnumerator AppFeedback( int type)
    {
        int user_id = Membership.GetInstance().UserId;
        // The user id comes from the Membership singleton at call time. The empty handler discards
        // the server reply, so the caller gets no result.
        string url = AppConst.ApiHost + "v1/stats/app-feedback?user_id=" + user_id + "&type=" + type;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {

        });
    }

    // 活动点击
    public IEnumerator ActivityClick( string activityId)
    {
        int user_id = Membership.GetInstance().UserId;
        // activityId is appended to the query string as given, so it must already be URL-safe.
        string url = AppConst.ApiHost + "v1/stats/activity-click?user_id=" + user_id + "&activity_id=" + activityId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {

        });
    }
}
