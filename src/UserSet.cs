/*
 * Gets the name list for a gender with a GET to v1/name/list; the callback gets the success flag
 * (Code 0), ErrMsg, the raw response text and the parsed UserNameList entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class UserSet
{
    public IEnumerator GetNameList(string gender, Action<bool, string, string, IList<UserNameList>> callback)
    {
        var url = AppConst.ApiHost + "v1/name/list?gender=" + gender;

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModelList<UserNameList>(isOk, text);
            Debug.Log("GetNameList: text>>>>" + text);
            callback(model.Code == 0, model.ErrMsg, text, model.Data);
        });
    }
}
