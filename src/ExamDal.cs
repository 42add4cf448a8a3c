/*
 * Fetches three lists from the server as coroutines: the tests for the current user, the resource
 * packages and the scene list. Each response is logged, parsed by JsonDataHelper.GetModelList into
 * the matching item type, and handed to the callback as success (Code 0), ErrMsg and the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ExamDal
{
    // 获取列表
    public IEnumerator GetList(System.Action<bool,string, IList<ExamListInfo>> callback)
    {
        int user_id = Membership.GetInstance().UserId;
        Debug.Log("userId >>>"+user_id);
        // Only the test list is per user. user_id is read from the Membership singleton when the
        // coroutine starts, so the member must be set before calling.
        string url = AppConst.ApiHost + "v1/test/list?user_id="+user_id;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            Debug.Log("ExamDal GetList >>>" + text);
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelListInfo<ExamListInfo> data = helper.GetModelList<ExamListInfo>(isOk, text);
            callback.Invoke(data.Code == 0, data.ErrMsg, data.Data);
        });
    }


    // 获取资源库列表
    public IEnumerator GetResList(System.Action<bool, string, IList<ModuleResInfo>> callback)
    {
        // The package list carries no user id, so every user gets the same request.
        string url = AppConst.ApiHost + "v1/test/package";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            Debug.Log("GetResList >>>"+text);
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelListInfo<ModuleResInfo> data = helper.GetModelList<ModuleResInfo>(isOk, text);
            callback.Invoke(data.Code == 0, data.ErrMsg, data.Data);
        });
    }


    //获取主界面列表
    public IEnumerator GetLevelList(System.Action<bool, string, IList<LevelListInfo>> callback)
    {
        string url = AppConst.ApiHost + "v1/scene/list";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper helper = new JsonDataHelper();
            // Parsing happens before logging here, but the callback still receives the parsed
            // result whether or not Code is 0.
            ApiModelListInfo<LevelListInfo> data = helper.GetModelList<LevelListInfo>(isOk, text);
            Debug.Log("GetMianList text >>>" + text);
            callback.Invoke(data.Code == 0, data.ErrMsg, data.Data);
        });
    }
}
