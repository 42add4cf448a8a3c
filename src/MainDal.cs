/*
 * Fetches level categories and the level list from the scene endpoints. Each coroutine yields a
 * GET through NetworkService, parses the response text with JsonDataHelper and logs it. It then
 * hands the callback a success flag, true only for Code 0, plus the error message and the parsed
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class MainDal {
    public IEnumerator GetLevelCategory(Action<bool, string, IList<LevelCategoryInfo>> callback){
        string url = AppConst.ApiHost + "v1/scene/category";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<LevelCategoryInfo> followModelInfo = dataHelper.GetModelList<LevelCategoryInfo>(isOk, text);
            // The raw response is logged before the callback runs, whether or not the request
            // succeeded.
            Debug.Log("GetMianCategoryList text >>>"+text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    /// <summary>
    /// Same flow as GetLevelCategory, but the list is deserialized as LevelListInfo from the list
    /// endpoint.
    /// </summary>
    public IEnumerator GetLevelList(Action<bool, string, IList<LevelListInfo>> callback){
        string url = AppConst.ApiHost + "v1/scene/list";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<LevelListInfo> followModelInfo = dataHelper.GetModelList<LevelListInfo>(isOk, text);
            Debug.Log("GetMianList text >>>"+text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
}
