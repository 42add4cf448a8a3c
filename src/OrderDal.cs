/*
 * Creates payment orders, checks payment status and applies coupons against the order and coupon
 * endpoints. Every order-creating method posts a WWWForm to the same create URL, differing only in
 * payment_name and a few extra fields. AddPaymentData appends the user, channel, device and
 * platform fields they share. Most methods parse the reply with JsonDataHelper and report success
 * as Code == 0. CheckApplePayStatus instead reads the JSON itself so it can return a result flag
 * and a user id.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class OrderDal {
    /// <summary>
    /// Orders through the create endpoint with scan set to "1" and the given push_token, alongside
    /// the usual payment fields.
    /// </summary>
    public IEnumerator CreateScanWechat(string push_token, int order_type, Action<bool, string, WechatScanOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "wechat");
        wForm.AddField("scan","1");
        wForm.AddField("push_token", push_token);
        wForm.AddField("order_type", order_type.ToString());
        // The form is sent only when PostAPI runs below, so every field, including those from
        // AddPaymentData, must be added before the yield.
        AddPaymentData(wForm);
        NetworkService service = new NetworkService();
        // ErrMsg and Data are forwarded as parsed even when Code is nonzero, so callers should
        // check the flag before using Data.
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CreateScanWechat=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<WechatScanOrderInfo> followModelInfo = dataHelper.GetModel<WechatScanOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    /// <summary>
    /// Because iterator bodies run only when the coroutine starts, UserId is read at that moment,
    /// not when GetCheckout is called.
    /// </summary>
    public IEnumerator GetCheckout(Action<bool, string, CheckoutInfo> callback){
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/order/checkout?user_id=" + userId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            // Logs the checkout response together with the current channel id.
            Debug.Log("GetCheckout=" + text + "ChannelId >>>"+ApplicationUtil.GetChannelId());
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<CheckoutInfo> followModelInfo = dataHelper.GetModel<CheckoutInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    /// <summary>
    /// Same create flow as the other payment methods, with its own payment_name and a
    /// XiaomiPayOrderInfo result.
    /// </summary>
    public IEnumerator CreateXiaomiPay(int order_type, Action<bool, string, XiaomiPayOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "xiaomi");
        wForm.AddField("order_type", order_type.ToString());
        AddPaymentData(wForm);
        // Only writes each form header to the log; the request itself is unchanged by this loop.
        foreach(KeyValuePair<string, string> pair in  wForm.headers){
            Debug.Log(pair.Key + "=" + pair.Value);
        }
        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CreateXiaomiPay=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<XiaomiPayOrderInfo> followModelInfo = dataHelper.GetModel<XiaomiPayOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    /// <summary>
    /// Same create flow with payment_name "ali", returning AliPayOrderInfo; the header loop below
    /// is logging only.
    /// </summary>
    public IEnumerator CreateAliPay(int order_type, Action<bool, string, AliPayOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "ali");
        wForm.AddField("order_type", order_type.ToString());
        AddPaymentData(wForm);
        foreach(KeyValuePair<string, string> pair in  wForm.headers){
            Debug.Log(pair.Key + "=" + pair.Value);
        }
        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CreateAliPay=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<AliPayOrderInfo> followModelInfo = dataHelper.GetModel<AliPayOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    /// <summary>
    /// Same create flow with payment_name "wechat" and no scan or token field, returning
    /// WechatPayOrderInfo.
    /// </summary>
    public IEnumerator CreateWechatPay(int order_type, Action<bool, string, WechatPayOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "wechat");
        wForm.AddField("order_type", order_type.ToString());
        AddPaymentData(wForm);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CreateWechatPay->" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<WechatPayOrderInfo> followModelInfo = dataHelper.GetModel<WechatPayOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
    

    /// <summary>
    /// Sends the order id, purchase data and signature to the verify endpoint. AddPaymentData is
    /// not called, so no user, channel, device or platform fields go with it. On success the
    /// callback gets the resulting GameVipInfo.
    /// </summary>
    public IEnumerator CheckHuaweiOrderStatus(string orderId, string purchase_data, string signature, Action<bool, string, GameVipInfo> callback){
        string url = AppConst.ApiHost + "v1/order/huawei-verify";
        WWWForm wForm = new WWWForm();
        wForm.AddField("order_id", orderId);
        wForm.AddField("purchase_data", purchase_data);
        wForm.AddField("signature", signature);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CheckHuaweiOrderStatus text=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<GameVipInfo> followModelInfo = dataHelper.GetModel<GameVipInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Posts to the lost-order endpoint. The payload is sent under the field name "data" rather
    /// than "purchase_data", which is how this request differs from CheckHuaweiOrderStatus apart
    /// from the URL.
    /// </summary>
    public IEnumerator CheckHuaweiOrderLost(string orderId, string data, string signature, Action<bool, string, GameVipInfo> callback){
        string url = AppConst.ApiHost + "v1/order/huawei-lost";
        WWWForm wForm = new WWWForm();
        wForm.AddField("order_id", orderId);
        wForm.AddField("data", data);
        wForm.AddField("signature", signature);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CheckHuaweiOrderStatus text=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<GameVipInfo> followModelInfo = dataHelper.GetModel<GameVipInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Same create flow with its own payment_name, returning HuaweoOrderInfo.
    /// </summary>
    public IEnumerator CreateHuaweiPay(int order_type, Action<bool, string, HuaweoOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "huawei");
        wForm.AddField("order_type", order_type.ToString());
        AddPaymentData(wForm);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            // Runs inside the response lambda, so the encoded form body, decoded with the platform
            // default encoding, is logged only after the reply arrives.
            Debug.Log("CreateHuaweiPay->" + System.Text.Encoding.Default.GetString(wForm.data));
            Debug.Log("CreateHuaweiPay->" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<HuaweoOrderInfo> followModelInfo = dataHelper.GetModel<HuaweoOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Same create flow, but the reply is parsed into the generic OrderInfo type.
    /// </summary>
    public IEnumerator CreateOppoPay(int order_type, Action<bool, string, OrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "oppo");
        wForm.AddField("order_type", order_type.ToString());
        AddPaymentData(wForm);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CreateOppoPay->" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<OrderInfo> followModelInfo = dataHelper.GetModel<OrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Shared by every order-creating method. It adds user_id from the Membership singleton as read
    /// at call time, plus the channel id, device and platform from ApplicationUtil. The verify,
    /// status and receipt calls don't use it.
    /// </summary>
    private void AddPaymentData(WWWForm wForm){
        int userId = Membership.GetInstance().UserId;
        wForm.AddField("user_id", userId);
        wForm.AddField("channel_id", ApplicationUtil.GetChannelId());
        wForm.AddField("device", ApplicationUtil.GetDevice());
        wForm.AddField("platform", ApplicationUtil.GetPlatform());
    }

    /// <summary>
    /// Unlike CreateScanWechat, this sends its token as device_token, adds no scan field and logs
    /// nothing.
    /// </summary>
    public IEnumerator CreateWechatScan(string token, int order_type, Action<bool, string, WechatScanOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "wechat");
        wForm.AddField("order_type", order_type.ToString());
        wForm.AddField("device_token", token);
        AddPaymentData(wForm);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<WechatScanOrderInfo> followModelInfo = dataHelper.GetModel<WechatScanOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Polls the paid endpoint with order_id in the query string; the callback gets GameVipInfo
    /// when Code is 0.
    /// </summary>
    public IEnumerator CheckOrderStatus(string orderId, Action<bool, string, GameVipInfo> callback){
        string url = AppConst.ApiHost + "v1/order/paid?order_id=" + orderId;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            Debug.Log("CheckOrderStatus text=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<GameVipInfo> followModelInfo = dataHelper.GetModel<GameVipInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Each receipt is added as a repeated "receipts[]" field in list order. For receipts a and b
    /// the form carries receipts[]=a then receipts[]=b, followed by user_id, version and
    /// channel_id. This method does not go through AddPaymentData.
    /// </summary>
    public IEnumerator CheckAppleSubscribePay(IList<string> receiptList, Action<bool, string, GameVipInfo> callback) {
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/order/apple-subscribe";
        WWWForm wForm = new WWWForm();
        // A null list adds no receipt field, and an empty list adds none either. In both cases the
        // form still carries user_id, version and channel_id.
        if (receiptList != null) {
            for (int i = 0; i < receiptList.Count; i++) {
                wForm.AddField("receipts[]", receiptList[i]);
            }
        }
        wForm.AddField("user_id", userId);
        wForm.AddField("version", Application.version);
        // The channel id is converted to a string before being added, whereas AddPaymentData
        // passes GetChannelId() straight to AddField.
        string strChannelId = ApplicationUtil.GetChannelId().ToString();
        wForm.AddField("channel_id", strChannelId);
        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CheckAppleSubscribePay text=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<GameVipInfo> followModelInfo = dataHelper.GetModel<GameVipInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Same create flow with its own payment_name, returning ApplePayOrderInfo.
    /// </summary>
    public IEnumerator CreateApplePay(int order_type, Action<bool, string, ApplePayOrderInfo> callback){
        string url = AppConst.ApiHost + "v1/order/create";
        WWWForm wForm = new WWWForm();
        wForm.AddField("payment_name", "apple");
        wForm.AddField("order_type", order_type.ToString());
        AddPaymentData(wForm);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CreateApplePay text=" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<ApplePayOrderInfo> followModelInfo = dataHelper.GetModel<ApplePayOrderInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Posts order_id, app version and receipt. The callback has four arguments: request success,
    /// error message, the server's boolean result and the returned user id.
    /// </summary>
    public IEnumerator CheckApplePayStatus(string orderId, string receipt, Action<bool, string, bool, string> callback){
        string url = AppConst.ApiHost + "v1/order/apple-receipt";
        WWWForm wForm = new WWWForm();
        wForm.AddField("order_id", orderId);
        wForm.AddField("version", Application.version);
        wForm.AddField("receipt", receipt);

        NetworkService service = new NetworkService();
        yield return service.PostAPI(url, wForm, (bool isOk, string text) => {
            Debug.Log("CheckApplePayForServer ,msg=" + text);
            // JsonDataHelper is bypassed here because the server's boolean result and user_id are
            // read directly from the top level of the reply.
            if (isOk) {
                JsonData jsonData = JsonMapper.ToObject(text);
                // A missing err_code falls back to -1, so a reply without it goes down the failure
                // branch.
                int errCode = JsonDataConverter.GetInt(jsonData, "err_code", -1);
                if (errCode == 0) {
                    // On err_code 0 the callback gets success true, no message, data read as a
                    // bool defaulting to false, and user_id.
                    bool result = JsonDataConverter.GetBool(jsonData, "data", false);
                    string userId = JsonDataConverter.GetString(jsonData, "user_id");
                    callback(true, null, result, userId);
                } else {
                    string errMsg = JsonDataConverter.GetString(jsonData, "err_msg");
                    // Only 404 and 500 turn the success flag false. For example, err_code 1 yields
                    // callback(true, msg, false, null), while err_code 500 yields callback(false,
                    // msg, false, null). This lets callers tell a rejected receipt from a
                    // server-side failure.
                    if (errCode == 404 || errCode == 500) {
                        isOk = false;
                    }
                    callback(isOk, errMsg, false, null);
                }
            } else {
                // On a failed request the raw response text is passed as the message, with result
                // false and no user id.
                callback(isOk, text, false, null);
            }
        });
    }

    /// <summary>
    /// The code is URL-escaped first and then upper-cased. So "ab12" is sent as "AB12", and any
    /// percent-escape hex digits just become upper case. is_cover is appended exactly as given.
    /// </summary>
    public IEnumerator UseCoupon(string code, string is_cover, Action<bool, string, CheckoutInfo> callback){

        string escap_code = UnityWebRequest.EscapeURL(code);
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/coupon/use?user_id=" + userId + "&code=" + escap_code.ToUpper()  + "&is_cover="+is_cover;
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            Debug.Log("UseCoupon TEXT =" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<CheckoutInfo> followModelInfo = dataHelper.GetModel<CheckoutInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }

    /// <summary>
    /// Overload of UseCoupon that omits is_cover from the query; the code is escaped and
    /// upper-cased the same way.
    /// </summary>
    public IEnumerator UseCoupon(string code, Action<bool, string, CheckoutInfo> callback){

        string escap_code = UnityWebRequest.EscapeURL(code);
        int userId = Membership.GetInstance().UserId;
        string url = AppConst.ApiHost + "v1/coupon/use?user_id=" + userId + "&code=" + escap_code.ToUpper();
        NetworkService service = new NetworkService();
        yield return service.CallAPI(url, (bool isOk, string text) => {
            Debug.Log("UseCoupon TEXT =" + text);
            JsonDataHelper dataHelper = new JsonDataHelper();
            ApiModelInfo<CheckoutInfo> followModelInfo = dataHelper.GetModel<CheckoutInfo>(isOk, text);
            callback(followModelInfo.Code == 0, followModelInfo.ErrMsg, followModelInfo.Data);
        });
    }
}
