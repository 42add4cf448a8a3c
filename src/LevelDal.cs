/*
 * Fetches level resource lists and the server's cache timestamp. Each method builds a URL from
 * AppConst.ApiHost and yields the NetworkService request, so the caller must run it as a
 * coroutine. Inside the response lambda, JsonDataHelper parses the raw text and the caller's
 * callback gets success only when the parsed Code is 0.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelDal{
    public IEnumerator GetResList(Action<bool, string, IList<LevelResInfo>> callback){
        string url = AppConst.ApiHost + "v1/res/package";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelListInfo<LevelResInfo> followModelInfo = dataHelper.GetModelList<LevelResInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    /// <summary>
    /// Unlike GetResList, the callback gets no error message, only the success flag and the parsed
    /// CacheTimeInfo.
    /// </summary>
    public IEnumerator GetCacheTime(Action<bool, CacheTimeInfo> callback){
        string url = AppConst.ApiHost + "v1/server/last-updated-at";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<CacheTimeInfo> followModelInfo = dataHelper.GetModel<CacheTimeInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.Data);
        });
    }
    
}
