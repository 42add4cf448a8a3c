/*
 * Groups calls to auxiliary server endpoints, each run as a coroutine that yields on a
 * NetworkService request. GetSetting copies server configuration into PlayerPrefs under
 * UserDefaultKey keys and works out a clock offset. GetIsChinaClient stores one flag. AccessList
 * and StatActiveUser only report statistics, while GetVersion and AddException answer through
 * callbacks. GetStoreVersion queries the iTunes lookup service directly and clears the stored
 * Auditing flag when the store version equals the running one, so it interacts with the Auditing
 * value that GetSetting writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class AssistDal
{
    /// <summary>
    /// 获取设置
    /// </summary>
    /// <param name="actionCallback"></param>
    /// <returns></returns>
    public IEnumerator GetSetting(Action actionCallback)
    {
        string url = AppConst.ApiHost + "v1/server/setting";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelInfo<SettingInfo> data = helper.GetModel<SettingInfo>(isOk, text);
            // Only a zero Code writes anything; any other Code skips straight to the callback.
            if (data.Code == 0)
            {
                SettingInfo settingInfo = data.Data;
                {
                    // A zero or negative ServerTime leaves any TimeSpan stored earlier untouched.
                    if (settingInfo.ServerTime > 0)
                    {
                        // The offset is the local timestamp minus the server's, truncated to int.
                        // For example, local 1000 and server 940 give 60, meaning the device clock
                        // reads 60 seconds ahead of the server.
                        int _timeSpan = (int)(DataConverter.TimeToTimeStamp(DateTime.Now) - settingInfo.ServerTime);
                        // While local daylight saving is in effect, the year's DST delta is
                        // subtracted. For example, an offset of 60 with a one-hour delta becomes
                        // 60 - 3600 = -3540.
                        if (System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now))
                        {
                            DaylightTime d = System.TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year);
                            _timeSpan = _timeSpan - (Int32)d.Delta.TotalSeconds;
                        }
                        PlayerPrefs.SetInt(UserDefaultKey.TimeSpan, _timeSpan);
                    }

                    // Every successful fetch overwrites each of these keys with the parsed
                    // SettingInfo values. This covers share, payment, contact, product, price,
                    // dialog, activity and banner settings.
                    PlayerPrefs.SetString(UserDefaultKey.ShareAppUrl, settingInfo.ShareUrl);
                    PlayerPrefs.SetString(UserDefaultKey.ShareAppTitle, settingInfo.ShareTitle);
                    PlayerPrefs.SetString(UserDefaultKey.ShareAppImage, settingInfo.ShareImage);
                    PlayerPrefs.SetString(UserDefaultKey.ShareAppDescription, settingInfo.ShareDescription);
                    // GetStoreVersion may later set this same key to 0, so the final value depends
                    // on which of the two responses is handled last.
                    PlayerPrefs.SetInt(UserDefaultKey.Auditing, settingInfo.Auditing);

                    // PaymentShowType is stored under the PaymentType key.
                    PlayerPrefs.SetInt(UserDefaultKey.PaymentType, settingInfo.PaymentShowType);
                    PlayerPrefs.SetString(UserDefaultKey.ServiceEmail, settingInfo.ServiceEmail);
                    PlayerPrefs.SetString(UserDefaultKey.ServiceWechat, settingInfo.ServiceWechat);
                    PlayerPrefs.SetString(UserDefaultKey.OpenVideo, settingInfo.OpenVideo);
                    PlayerPrefs.SetInt(UserDefaultKey.EnableInvite, settingInfo.EnableInvite);
                    PlayerPrefs.SetInt(UserDefaultKey.AllowGuest, settingInfo.AllowGuest);
                    PlayerPrefs.SetInt(UserDefaultKey.CouponImage, settingInfo.CouponImage);
                    PlayerPrefs.SetString(UserDefaultKey.InviteShareImage, settingInfo.InviteShareImage);
                    PlayerPrefs.SetInt(UserDefaultKey.Credit_Game , settingInfo.CreditGame);
                    PlayerPrefs.SetInt(UserDefaultKey.Credit_Achievement, settingInfo.CreditAchievement);
                    PlayerPrefs.SetString(UserDefaultKey.ProductAppId, settingInfo.ProductAppId);
                    PlayerPrefs.SetString(UserDefaultKey.ProductPage, settingInfo.ProductPage);
                    PlayerPrefs.SetString(UserDefaultKey.ProductLinkUrl, settingInfo.ProductLinkUrl);
                    PlayerPrefs.SetString(UserDefaultKey.ProductBgImage, settingInfo.ProductBgImage);
                    PlayerPrefs.SetString(UserDefaultKey.ProductBtnConfirmImage, settingInfo.ProductBtnConfirmImage);
                    PlayerPrefs.SetString(UserDefaultKey.ProductBtnCloseImage, settingInfo.ProductBtnCloseImage);

                    PlayerPrefs.SetString(UserDefaultKey.PriceAppId, settingInfo.PriceAppId);
                    PlayerPrefs.SetString(UserDefaultKey.PricePage, settingInfo.PricePage);
                    PlayerPrefs.SetString(UserDefaultKey.PriceLinkUrl, settingInfo.PriceLinkUrl);
                    PlayerPrefs.SetString(UserDefaultKey.PriceBgImage, settingInfo.PriceBgImage);
                    PlayerPrefs.SetString(UserDefaultKey.PriceBtnConfirmImage, settingInfo.PriceBtnConfirmImage);
                    PlayerPrefs.SetString(UserDefaultKey.PriceBtnCloseImage, settingInfo.PriceBtnCloseImage);

                    // 对话框
                    PlayerPrefs.SetString(UserDefaultKey.DialogRadioCheckedImage, settingInfo.DialogRadioCheckedImage);
                    PlayerPrefs.SetString(UserDefaultKey.DialogRadioDefaultImage, settingInfo.DialogRadioDefaultImage);
                    PlayerPrefs.SetString(UserDefaultKey.DialogBtnCloseImage, settingInfo.DialogBtnCloseImage);
                    PlayerPrefs.SetString(UserDefaultKey.DialogBgImage, settingInfo.DialogBgImage);
                    PlayerPrefs.SetString(UserDefaultKey.DialogBtnConfirmImage, settingInfo.DialogBtnConfirmImage);

                    PlayerPrefs.SetString(UserDefaultKey.ActivityBgImage, settingInfo.ActivityBgImage);
                    PlayerPrefs.SetString(UserDefaultKey.InviteUrl, settingInfo.InviteUrl);

                    PlayerPrefs.SetInt(UserDefaultKey.DialogEnable, settingInfo.DialogEnable);

                    PlayerPrefs.SetString(UserDefaultKey.VipBannerLink, settingInfo.VipBannerLink);
                    PlayerPrefs.SetString(UserDefaultKey.VipBannerImage, settingInfo.VipBannerImage);
                }
            }

            if (actionCallback != null) {
                actionCallback();
            }
        });
    }

    // 获取中国客户端信息
    public IEnumerator GetIsChinaClient()
    {
        // On failure nothing is written and any earlier IsChinaClient value stays. With no
        // callback, callers only see the result through PlayerPrefs.
        string url = AppConst.ApiHost + "v1/server/china-client";
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper helper = new JsonDataHelper();
            ApiIntValueInfo data = helper.GetIntValue(isOk, text);
            // data.Data is the single integer returned by GetIntValue, stored as is.
            if (data.Code == 0)
            {
                UnityEngine.PlayerPrefs.SetInt(UserDefaultKey.IsChinaClient, data.Data);
            }
        });
    }

    /// <summary>
    /// 版块统计
    /// </summary>
    /// <param name="categoryId"></param>
    /// <returns></returns>
    public IEnumerator AccessList(int categoryId)
    {
        string platform = ApplicationUtil.GetPlatform();
        int user_id = Membership.GetInstance().UserId;
        string devicetoken = ApplicationUtil.GetDevice();
        // Only category_id is sent in the query. The empty handler means nothing is reported back
        // to the caller.
        string url = AppConst.ApiHost + "v1/stats/access?category_id=" + categoryId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {

        });
    }

    /// <summary>
    /// 应用活跃用户统计
    /// </summary>
    /// <returns></returns>
    public IEnumerator StatActiveUser()
    {
        string platform = ApplicationUtil.GetPlatform();
        int user_id = Membership.GetInstance().UserId;
        string devicetoken = ApplicationUtil.GetDevice();
        // Only user_id is sent, and the reply is ignored.
        string url = AppConst.ApiHost + "v1/stats/active-user?user_id=" + user_id;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {

        });
    }

    // 获取最新版本
    public IEnumerator GetVersion(System.Action<bool, string, VersionInfo> callback)
    {
        // The running Application.version is sent as the version parameter.
        string url = AppConst.ApiHost + "v1/app-update/last?version=" + Application.version;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper helper = new JsonDataHelper();
            ApiModelInfo<VersionInfo> data = helper.GetModel<VersionInfo>(isOk, text);
            // The parsed VersionInfo is passed on with Code == 0 as the success flag, together
            // with ErrMsg.
            callback.Invoke(data.Code == 0, data.ErrMsg, data.Data);
        });
    }

    /// <summary>
    /// Posts an error report as form fields: user, title, content, platform, a device description,
    /// app version, moduleName and levelId (sent as scene). The callback receives only the
    /// transport-level isOk, not the server's Code.
    /// </summary>
    public IEnumerator AddException(string moduleName, int levelId, string title, string content, System.Action<bool> callback)
    {
        int user_id = Membership.GetInstance().UserId;
        string platform = ApplicationUtil.GetPlatform();
        string version = Application.version;
        // pad or mobile is chosen by ApplicationUtil.IsIpad.
        string strPlatform = ApplicationUtil.IsIpad() ? "pad" : "mobile";
        // The description joins device class, operating system, model and systemMemorySize
        // (reported by Unity in megabytes), e.g. "mobile <os> 设备型号：<model> 内存：4096".
        string device = string.Format("{0} {1} 设备型号：{2} 内存：{3}", strPlatform, SystemInfo.operatingSystem, SystemInfo.deviceModel, SystemInfo.systemMemorySize);

        WWWForm form = new WWWForm();
        form.AddField("user_id", user_id);
        form.AddField("title", title);
        form.AddField("content", content);
        form.AddField("platform", platform);
        form.AddField("device", device);
        form.AddField("version", version);
        form.AddField("module", moduleName);
        form.AddField("scene", levelId);
        string url = AppConst.ApiHost + "v1/app-exception/create";
        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, form, (isOk, text) =>
        {
            callback(isOk);
        });
    }

    // 获取应用版本号及是否提审
    public IEnumerator GetStoreVersion(System.Action<int> callback)
    {
           
        // The request goes to the public iTunes lookup endpoint for the cn storefront instead of
        // AppConst.ApiHost, via CallThird rather than CallAPI.
        string url = "http://itunes.apple.com/lookup?id=YOUR_APP_STORE_ID&country=cn";
        NetworkService service = new NetworkService();
        yield return service.CallThird(url, (isOk, text) =>
        {
            // An empty body or an empty results array ends the handler with no callback.
            if(!string.IsNullOrEmpty(text))
            {
                JsonData jsonData = JsonMapper.ToObject(text);
                if (jsonData != null)
                {
                    JsonData results = jsonData["results"];

                    if (results != null)
                    {
                        if (results.Count > 0)
                        {
                            // Only the first result's version field is read.
                            string strVersion = JsonDataConverter.GetString(results[0], "version");
                            if (!string.IsNullOrEmpty(strVersion))
                            {
                                Debug.Log("strVersion=" + strVersion + ",Application.version=" + Application.version);
                                // Only an exact string match clears Auditing and calls back with
                                // 0. A mismatch, e.g. store "1.2" against app "1.3", leaves
                                // Auditing as stored and never calls the callback.
                                if (strVersion == Application.version)
                                {
                                    PlayerPrefs.SetInt(UserDefaultKey.Auditing, 0);
                                    if (callback != null)
                                        callback(0);
                                }
                            }
                        }
                    }
                }
            }
        });
    }
}
