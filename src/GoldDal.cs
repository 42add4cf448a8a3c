/*
 * Awards points, stored as Membership Gold, through three server calls run as coroutines. BatchAdd
 * posts a batch, AddGold makes one award keyed by type and level, and AddGoldNumber makes an award
 * with an explicit number. All three read the reply the same way with LitJson: a transport
 * failure, a nonzero err_code, or success. On success with a positive award, they copy the server
 * balance into the Membership singleton's Gold. Callbacks receive success, error message, amount
 * added and balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class GoldDal
{
    // 批量奖励
    public IEnumerator BatchAdd(string strJson, Action<bool,string, int, int> callback)
    {
        // strJson is posted unchanged as the data form field, next to the current user id.
        int user_id = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/credit/batch";
        WWWForm form = new WWWForm();
        form.AddField("user_id", user_id);
        form.AddField("data", strJson);
        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, form, (isOk, text) =>
        {
            if (isOk)
            {
                JsonData jsonData = JsonMapper.ToObject(text);
                // A missing err_code reads as -1, so a reply without it counts as failure.
                int errCode = JsonDataConverter.GetInt(jsonData, "err_code", -1);
                if (errCode == 0)
                {
                    JsonData data = jsonData["data"];
                    int addgold = JsonDataConverter.GetInt(data, "num", 0);
                    int balance = 0;
                    // Balance is read and Gold updated only when num > 0. An award of 0 reports a
                    // balance of 0 rather than the real one, e.g. num 0 yields callback(true,
                    // null, 0, 0).
                    if (addgold > 0)
                    {
                        balance = JsonDataConverter.GetInt(data, "balance", 0);
                        Membership.GetInstance().Gold = balance;
                    }
                    // The message is null on success.
                    callback(true,null, addgold, balance);
                }
                else
                {
                    string errMsg = JsonDataConverter.GetString(jsonData, "err_msg");
                    callback(false, errMsg, 0, 0);
                }
            }
            else
            {
                // A transport failure passes a null message, while a server-side failure passes
                // err_msg.
                callback(false, null, 0, 0);
            }
        });
    }

    // 添加积分
    public IEnumerator AddGold(string type, int levelId, Action<bool,string, int, int> callback)
    {
        Debug.Log("AddGold levelId="+levelId);
        int user_id = Membership.GetInstance().UserId;
        // levelId is sent as sn. type is appended as given, so it must already be URL-safe.
        string url = AppConst.ApiHost + "v1/credit/add?user_id=" +user_id +"&type="+type+"&sn="+levelId ;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            if (isOk)
            {
                JsonData jsonData = JsonMapper.ToObject(text);
                int errCode = JsonDataConverter.GetInt(jsonData, "err_code", -1);
                if (errCode == 0)
                {
                    JsonData data = jsonData["data"];
                    // The reply is handled exactly as in BatchAdd, including the num > 0 rule for
                    // updating Gold.
                    int addgold = JsonDataConverter.GetInt(data, "num", 0);
                    int balance = 0;
                    if (addgold > 0)
                    {
                        balance = JsonDataConverter.GetInt(data, "balance", 0);
                        Membership.GetInstance().Gold = balance;
                    }
                    callback(true, null, addgold, balance);
                }
                else
                {
                    string errMsg = JsonDataConverter.GetString(jsonData, "err_msg");
                    callback(false, errMsg, 0, 0);
                }
            }
            else
            {
                callback(false, null, 0, 0);
            }
        });
    }

   // 添加积分数量
    public IEnumerator AddGoldNumber(string type, int levelId,int number, Action<bool,string, int, int> callback)
    {
        int user_id = Membership.GetInstance().UserId;
        // This matches AddGold plus the number parameter. The reply handling below is identical,
        // so a change to one of the three copies must be mirrored in the others.
        string url = AppConst.ApiHost + "v1/credit/add-number?user_id=" + user_id + "&type=" + type + "&sn=" + levelId+"&number="+number;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            Debug.Log("text="+text);
            if (isOk)
            {
                JsonData jsonData = JsonMapper.ToObject(text);
                int errCode = JsonDataConverter.GetInt(jsonData, "err_code", -1);
                if (errCode == 0)
                {
                    JsonData data = jsonData["data"];
                    int addgold = JsonDataConverter.GetInt(data, "num", 0);
                    int balance = 0;
                    if (addgold > 0)
                    {
                        balance = JsonDataConverter.GetInt(data, "balance", 0);
                        Membership.GetInstance().Gold = balance;
                    }
                    callback(true, null, addgold, balance);
                }
                else
                {
                    string errMsg = JsonDataConverter.GetString(jsonData, "err_msg");
                    callback(false, errMsg, 0, 0);
                }
            }
            else
            {
                callback(false, null, 0, 0);
            }
        });
    }
}
