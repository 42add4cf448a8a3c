/*
 * Sends the user-account requests to the API host: logins of several kinds, token checks, profile
 * read and update, real-name checks, avatar upload and list, captchas, mobile binding and VIP
 * status. Each method is a coroutine that builds a URL from AppConst.ApiHost and fills a WWWForm,
 * most often through AddUserData with device, channel and location fields. It then yields to a new
 * NetworkService's PostAPI or CallAPI. The response text is turned into a model whose Code 0 means
 * success, and the caller's callback gets the success flag, ErrMsg and Data. Login calls that send
 * real_verify_ver first read need_real_verify and may send the user to callbackRN, which gets what
 * the matching PostRealName* method needs to send the request again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class UserDal
{
    /// <summary>
    /// Calls exactly one of the two callbacks. callbackRN receives the token, the transport flag
    /// and the message, so PostRealNameOneLogin can resend the same token along with a name and ID
    /// card.
    /// </summary>
    public IEnumerator OneClickLogin(string token, Action<string, bool, string> callbackRN,
        Action<bool, string, UserInfo> callback)
    {
        var url = AppConst.ApiHost + "v1/user/login-by-quick-mobile";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);

        wForm.AddField("token", token);
        // The same field is sent by MobileLogin, MobileBinding and the three
        // PostRealName*Login/Binding calls, whose responses are the ones read as RealNameInfo.
        wForm.AddField("real_verify_ver", 1);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            // The text is first read as RealNameInfo only to see need_real_verify; when it is not
            // 1, or when Data is null, the same text is read again as UserInfo.
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            Debug.Log("OneClickLogin text=" + text);

            if (model.Data != null)
            {
                if (model.Data.need_real_verify == 1)
                {
                    callbackRN(token, isOk, model.ErrMsg);
                    // Returning here keeps callback from also running after callbackRN.
                    return;
                }
                var userModel = jsonDataHelper.GetModel<UserInfo>(isOk, text);

                callback(userModel.Code == 0, userModel.ErrMsg, userModel.Data);
            }
            else
            {
                var userModel = jsonDataHelper.GetModel<UserInfo>(isOk, text);

                callback(userModel.Code == 0, userModel.ErrMsg, userModel.Data);
            }
        });
    }

    public IEnumerator GuestLoagin(Action<bool, string, UserInfo> callback)
    {
        // The app version goes in the query string here; VerifyToken sends it as the "ver" form
        // field instead.
        var url = AppConst.ApiHost + "v1/user/login-by-guest" + "?version=" + Application.version;
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<UserInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    public IEnumerator VerifyToken(int userId, string token, Action<bool, string, UserInfo> callback)
    {
        var url = AppConst.ApiHost + "v1/user/verify-token";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("user_id", userId);
        wForm.AddField("token", token);
        wForm.AddField("ver", Application.version);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<UserInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    /// <summary>
    /// A GET request without AddUserData; only user_id is sent.
    /// </summary>
    public IEnumerator GetUserInfo(int userId, Action<bool, string, UserInfo> callback)
    {
        var url = AppConst.ApiHost + "v1/user/profile" + "?user_id=" + userId;

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            Debug.Log("GetUserInfo text=" + text);
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<UserInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    public IEnumerator UpdateUserInfo(UserInfo userInfo, Action<bool, string, UserInfo> callback)
    {
        // user_id comes from Membership, not from userInfo; the body is only
        // userInfo.GetPostForm(), without the device fields.
        var userId = Membership.GetInstance().UserId;
        Debug.Log("userId >>>" + userId);
        var form = userInfo.GetPostForm();

        var url = AppConst.ApiHost + "v1/user/update-profile" + "?user_id=" + userId;

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, form, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<UserInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    /// <summary>
    /// Same endpoint and fields as OneClickLogin plus name and id_card. The callback also gets the
    /// raw text, so the caller can read fields that RealNameInfo does not hold.
    /// </summary>
    public IEnumerator PostRealNameOneLogin(string token, string name, string idCard,
        Action<bool, string, RealNameInfo, string> callback)
    {
        var url = AppConst.ApiHost + "v1/user/login-by-quick-mobile";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("token", token);
        wForm.AddField("real_verify_ver", 1);
        wForm.AddField("name", name);
        wForm.AddField("id_card", idCard);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            Debug.Log("PostRealNameOneLogin text=" + text);
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data, text);
        });
    }

    /// <summary>
    /// MobileLogin's request plus name and id_card; this is the follow-up after MobileLogin's
    /// callbackRN.
    /// </summary>
    public IEnumerator PostRealNameLogin(string name, string idCard, string mobile, string captcha,
        Action<bool, string, RealNameInfo, string> callback)
    {
        var url = AppConst.ApiHost + "v1/user/login-by-mobile";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("mobile", mobile);
        wForm.AddField("captcha", captcha);
        wForm.AddField("real_verify_ver", 1);
        wForm.AddField("name", name);
        wForm.AddField("id_card", idCard);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            Debug.Log("PostRealNameLogin text=" + text);
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data, text);
        });
    }

    public IEnumerator PostRealNameBinding(string name, string idCard, string mobile, string captcha,
        UserService.LoginType loginType, string snsInfo,
        Action<bool, string, RealNameInfo, string> callback)
    {
        // Any LoginType not listed below sends an empty sns_type; MobileBinding maps one more
        // type.
        var loginTypeStr = "";
        if (loginType == UserService.LoginType.WeiXin)
        {
            loginTypeStr = "wechat";
        }
        else if (loginType == UserService.LoginType.QQ)
        {
            loginTypeStr = "qq";
        }
        else if (loginType == UserService.LoginType.huawei)
        {
            loginTypeStr = "huawei";
        }
        else if (loginType == UserService.LoginType.oppo)
        {
            loginTypeStr = "oppo";
        }
        var url = AppConst.ApiHost + "v1/user/login-by-mobile";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("mobile", mobile);
        wForm.AddField("captcha", captcha);
        wForm.AddField("real_verify_ver", 1);
        wForm.AddField("name", name);
        wForm.AddField("id_card", idCard);
        wForm.AddField("sns_type", loginTypeStr);
        if (!string.IsNullOrEmpty(snsInfo))
        {
            // snsInfo is a comma-separated list of key=value pairs, each added as its own form
            // field. "a=1,b=2" adds a=1 and b=2. Empty entries and entries without "=" are
            // skipped, and in "a=1=2" only "1" is kept as a's value.
            string[] pairs = snsInfo.Split(',');
            if (pairs != null && pairs.Length > 0)
            {
                foreach (string s in pairs)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        string[] kv = s.Split('=');
                        if (kv != null && kv.Length > 1)
                        {
                            wForm.AddField(kv[0], kv[1]);
                        }
                    }
                }
            }
        }

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            Debug.Log("PostRealNameBinding text=" + text);
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data, text);
        });
    }

    /// <summary>
    /// Real-name check for a user who is already logged in; user_id comes from Membership.
    /// </summary>
    public IEnumerator PostRealName(string name, string idCard, Action<bool, string, RealNameInfo> callback)
    {
        var userId = Membership.GetInstance().UserId;
        Debug.Log("userId >>>" + userId);

        var url = AppConst.ApiHost + "v1/user/real-verify";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("name", name);
        wForm.AddField("id_card", idCard);
        wForm.AddField("user_id", userId);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    /// <summary>
    /// Reads the whole file into memory and uploads it as the "data" part. The FileStream is closed
    /// once read. A single Read call may return fewer bytes than the length.
    /// </summary>
    public IEnumerator UploadPhoto(string imgPath, Action<bool, string> callback)
    {
        var userId = Membership.GetInstance().UserId;

        byte[] imageData;
        using (FileStream fs = File.OpenRead(imgPath))
        {
            // The length is cast to int, so the whole file is held in one array.
            int numBytes = (int) fs.Length;
            imageData = new byte[numBytes];
            fs.Read(imageData, 0, numBytes);
        }
        //获取包括后缀名的文件名
        string name = imgPath.Substring(imgPath.LastIndexOf("/") + 1);

        var form = new WWWForm();
        form.AddBinaryData("data", imageData, name, "multipart/form-data");

        var url = AppConst.ApiHost + "v1/user/update-avatar" + "?user_id=" + userId;

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, form, (isOk, text) =>
        {
            // This reads the JSON directly, not through JsonDataHelper. A missing err_code counts
            // as -1, which means failure. On success, "data" is a string that is passed on as the
            // new picture URL.
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(text);
            if (JsonDataConverter.GetInt(data, "err_code", -1) == 0)
            {
                var picUrl = JsonDataConverter.GetString(data, "data");
                callback(true, picUrl);
            }
            else
            {
                var errMessage = JsonDataConverter.GetString(data, "err_msg");
                callback(false, errMessage);
            }
        });
    }

    /// <summary>
    /// WeiXinLogin, QQLogin and XiaomiLogin only fix the sns_type string passed to ThirdLogin.
    /// </summary>
    public IEnumerator WeiXinLogin(string data, Action<bool, string, bool, UserInfo> callback)
    {
        yield return ThirdLogin("wechat", data, callback);
    }

    public IEnumerator QQLogin(string data, Action<bool, string, bool, UserInfo> callback)
    {
        yield return ThirdLogin("qq", data, callback);
    }

    public IEnumerator XiaomiLogin(string data, Action<bool, string, bool, UserInfo> callback)
    {
        yield return ThirdLogin("xiaomi", data, callback);
    }

    /// <summary>
    /// data must not be null, because it is split without a check. Its key=value pairs are parsed
    /// as in PostRealNameBinding and added before the AddUserData fields and sns_type.
    /// </summary>
    public IEnumerator ThirdLogin(string loginType, string data, Action<bool, string, bool, UserInfo> callback)
    {
        Debug.Log("ThirdLogin sns data=" + data);

        WWWForm wForm = new WWWForm();
        string[] pairs = data.Split(',');
        if (pairs != null && pairs.Length > 0)
        {
            foreach (string s in pairs)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    string[] kv = s.Split('=');
                    if (kv != null && kv.Length > 1)
                    {
                        wForm.AddField(kv[0], kv[1]);
                    }
                }
            }
        }

        AddUserData(wForm);
        wForm.AddField("sns_type", loginType);

        var url = AppConst.ApiHost + "v1/user/login-by-sns";
        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            Debug.Log("ThirdLogin text=" + text);
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(text);
            if (JsonDataConverter.GetInt(jsonData, "err_code", -1) == 0)
            {
                // A successful reply can ask for a mobile binding. The callback then gets success
                // with no message and no user, and the caller is expected to continue through
                // MobileBinding with the same snsInfo.
                var needBindMobile = JsonDataConverter.GetBool(jsonData["data"], "need_bind_mobile", false);
                Debug.Log("needBindMobile=" + needBindMobile);
                if (needBindMobile)
                {
                    callback(true, null, needBindMobile, null);
                    return;
                }
            }

            // Errors and ordinary logins both reach here and are read as UserInfo, with
            // needBindMobile passed as false.
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<UserInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, false, model.Data);
        });
    }

    /// <summary>
    /// callbackRN gets the transport flag first and then mobile and captcha, which is a different
    /// order from OneClickLogin's callbackRN. The caller uses them to call PostRealNameLogin.
    /// </summary>
    public IEnumerator MobileLogin(string mobile, string captcha, Action<bool, string, string, string> callbackRN,
        Action<bool, string, UserInfo> callback)
    {
        var url = AppConst.ApiHost + "v1/user/login-by-mobile";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("mobile", mobile);
        wForm.AddField("captcha", captcha);
        wForm.AddField("real_verify_ver", 1);

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            Debug.Log("MobileLogin text=" + text);

            if (model.Data != null)
            {
                if (model.Data.need_real_verify == 1)
                {
                    callbackRN(isOk, model.ErrMsg, mobile, captcha);
                    return;
                }
                var userModel = jsonDataHelper.GetModel<UserInfo>(isOk, text);

                callback(userModel.Code == 0, userModel.ErrMsg, userModel.Data);
            }
            else
            {
                var userModel = jsonDataHelper.GetModel<UserInfo>(isOk, text);

                callback(userModel.Code == 0, userModel.ErrMsg, userModel.Data);
            }
        });
    }

    /// <summary>
    /// Finishes a third-party login that needed a mobile number. callbackRN gets every input that
    /// PostRealNameBinding takes, so the request can be sent again with name and ID card.
    /// </summary>
    public IEnumerator MobileBinding(string mobile, string captcha, UserService.LoginType loginType, string snsInfo,
        Action<bool, string, string, string, UserService.LoginType, string> callbackRN, Action<bool, string, UserInfo> callback)
    {
        var loginTypeStr = "";
        if (loginType == UserService.LoginType.WeiXin)
        {
            loginTypeStr = "wechat";
        }
        else if (loginType == UserService.LoginType.QQ)
        {
            loginTypeStr = "qq";
        }
        else if (loginType == UserService.LoginType.huawei)
        {
            loginTypeStr = "huawei";
        }
        else if (loginType == UserService.LoginType.oppo)
        {
            loginTypeStr = "oppo";
        }
        else if (loginType == UserService.LoginType.xiaomi)
        {
            loginTypeStr = "xiaomi";
        }
        var url = AppConst.ApiHost + "v1/user/login-by-mobile";
        WWWForm wForm = new WWWForm();
        AddUserData(wForm);
        wForm.AddField("mobile", mobile);
        wForm.AddField("captcha", captcha);
        wForm.AddField("sns_type", loginTypeStr);
        wForm.AddField("real_verify_ver", 1);
        // Same key=value parsing as PostRealNameBinding; an empty snsInfo adds no extra fields.
        if (!string.IsNullOrEmpty(snsInfo))
        {
            string[] pairs = snsInfo.Split(',');
            if (pairs != null && pairs.Length > 0)
            {
                foreach (string s in pairs)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        string[] kv = s.Split('=');
                        if (kv != null && kv.Length > 1)
                        {
                            wForm.AddField(kv[0], kv[1]);
                        }
                    }
                }
            }
        }

        NetworkService networkService = new NetworkService();
        yield return networkService.PostAPI(url, wForm, (isOk, text) =>
        {
            Debug.Log("MobileBinding=" + text);

            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<RealNameInfo>(isOk, text);
            if (model.Data != null)
            {
                if (model.Data.need_real_verify == 1)
                {
                    callbackRN(isOk, model.ErrMsg, mobile, captcha, loginType, snsInfo);
                    return;
                }
                var userModel = jsonDataHelper.GetModel<UserInfo>(isOk, text);

                callback(userModel.Code == 0, userModel.ErrMsg, userModel.Data);
            }
            else
            {
                var userModel = jsonDataHelper.GetModel<UserInfo>(isOk, text);

                callback(userModel.Code == 0, userModel.ErrMsg, userModel.Data);
            }
        });
    }

    /// <summary>
    /// A GET request with the mobile, captcha and current user_id in the query; Data is the
    /// server's boolean result.
    /// </summary>
    public IEnumerator GetBindMobile(string mobile, string captcha, Action<bool, string, bool> callback)
    {
        var userId = Membership.GetInstance().UserId;
        var url = AppConst.ApiHost + "v1/user/bind-mobile" + "?mobile=" + mobile + "&captcha=" + captcha + "&user_id="
                  + userId;

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetBoolValue(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    public IEnumerator GetCaptchaBinding(string mobile, Action<bool, string, bool> callback)
    {
        // Differs from GetCaptcha only by scene=user_bind, which marks the code as being for
        // binding.
        var url = AppConst.ApiHost + "v1/user/send-captcha" + "?mobile=" + mobile + "&scene=user_bind";

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetBoolValue(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    public IEnumerator GetCaptcha(string mobile, Action<bool, string, bool> callback)
    {
        var url = AppConst.ApiHost + "v1/user/send-captcha" + "?mobile=" + mobile;

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetBoolValue(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    /// <summary>
    /// Reads the VIP state of the user held in Membership; the result comes back as VipInfo.
    /// </summary>
    public IEnumerator CheckVip(Action<bool, string, VipInfo> callback)
    {
        var userId = Membership.GetInstance().UserId;

        var url = AppConst.ApiHost + "v1/user/vip-status" + "?user_id=" + userId;

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            var model = jsonDataHelper.GetModel<VipInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }

    /// <summary>
    /// Adds the fields shared by most requests. ThirdLogin calls it after the SNS fields, and
    /// UpdateUserInfo, the GET methods and UploadPhoto do not call it.
    /// </summary>
    void AddUserData(WWWForm wForm)
    {
        wForm.AddField("platform", ApplicationUtil.GetPlatform());
        wForm.AddField("channel_id", ApplicationUtil.GetChannelId());
        var device = ApplicationUtil.GetDevice();
        wForm.AddField("device", device);
        wForm.AddField("device_id", ApplicationUtil.GetDeviceUniqueIdentifier());
        // PlayerPrefs.GetFloat returns 0 when a key is missing.
        var lat = PlayerPrefs.GetFloat(UserDefaultKey.GPS_Latitude);
        var lng = PlayerPrefs.GetFloat(UserDefaultKey.GPS_Longitude);
        // The location is sent only when at least one value is positive, so an unset 0,0 and any
        // pair with both values at or below zero are left out.
        if (lat > 0 || lng > 0)
        {
            wForm.AddField("lat", lat.ToString());
            wForm.AddField("lng", lng.ToString());
        }
        string launchTime = PlayerPrefs.GetString("kUserDefault_LaunchTime", "");
        // A human-readable summary with labels: app version, OS, device model, memory size, stored
        // launch time and channel id.
        string deviceMsg = "框架版本:" + Application.version + " 系统:" + SystemInfo.operatingSystem
                                                       + " 设备型号：" + SystemInfo.deviceModel + " 内存：" + SystemInfo.systemMemorySize
                                                       + " 启动时间：" + launchTime;
        deviceMsg += " 渠道ID：" + ApplicationUtil.GetChannelId();
        wForm.AddField("login_device", deviceMsg);
    }

    public IEnumerator GetAvatarList(Action<bool, string, IList<AvatarInfo>> callback)
    {
        var url = AppConst.ApiHost + "v1/user/avatar-list";

        NetworkService networkService = new NetworkService();
        yield return networkService.CallAPI(url, (isOk, text) =>
        {
            JsonDataHelper jsonDataHelper = new JsonDataHelper();
            // Reads the reply as a list; Data is the list of AvatarInfo entries.
            var model = jsonDataHelper.GetModelList<AvatarInfo>(isOk, text);
            callback(model.Code == 0, model.ErrMsg, model.Data);
        });
    }
}
