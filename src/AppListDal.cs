/*
 * Fetches the app-family list as a coroutine and logs the raw response text. It parses the text
 * into AppListInfo items with JsonDataHelper and passes success (Code 0), the error message and
 * the list to the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AppListDal : MonoBehaviour
{
    // 获取列表
    public IEnumerator GetList(System.Action<bool,string, IList<AppListInfo>> callback)
    {
        int user_id = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/app-family/list"; 
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            Debug.Log("text: " + text);
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelListInfo<AppListInfo> data = helper.GetModelList<AppListInfo>(isOk, text);
            callback.Invoke(data.Code == 0, data.ErrMsg, data.Data);
        });
    }
}
