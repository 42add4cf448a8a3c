/*
 * Android payment panel offering WeChat app pay (payType 1), Alipay (2) and WeChat QR-code pay
 * (3). SetPrice supplies the amount shown and the orderType sent with every order. ClickPay
 * creates an order through OrderDal for the selected type and keeps it in orderInfo. It then
 * either calls a method on the current Android activity or opens a QR-code child panel. The public
 * success callbacks and the scan panel's callback pass orderInfo to
 * PaymentTool.CheckPaymentStatus; PaymentTool is given PaySuccess when built in Start, and
 * PaySuccess switches to the success view and fires ActionPaySuccess.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PaymentAndroid : MonoBehaviour
{
    //支付成功界面
    public GameObject beforePay;
    public GameObject successPay;

    //支付方式按钮
    public GameObject btnWeixin;
    public GameObject btnAlipay;
    public GameObject btnScanWechat;

    //支付方式选择
    public GameObject SelectedBg;
    public GameObject SelectedWeixin;
    public GameObject SelectedAliPay;
    public GameObject SelectedScan;


    //支付成功的回调方法
    public Action ActionPaySuccess;

    //扫码二维码界面
    private PaymentScanWechat scan;

    public Text textPrice;

    private float payPrice;     //支付价格
    private bool isFinish;      //支付是否完成
    /// <summary>
    /// 1 is WeChat, 2 is Alipay, 3 is WeChat QR code; Start selects 1.
    /// </summary>
    private int payType;        //支付方式

    /// <summary>
    /// Set by SetPrice and passed to each order-creation call.
    /// </summary>
    private int orderType;      //优惠券类型
    

    private OrderDal dal;       //订单DAL
    /// <summary>
    /// Latest order created by any of the three pay paths; every status check reads it, so a newer
    /// order replaces the one an earlier payment's callback would check.
    /// </summary>
    private OrderInfo orderInfo;  //支付订单信息

    private PaymentTool paymentTool;    //支付通用类


    // Use this for initialization
    void Start()
    {
        isFinish = false;
        dal = new OrderDal();
        successPay.SetActive(false);

        // Built here, so the pay callbacks rely on Start having run.
        paymentTool = new PaymentTool(dal, PaySuccess);

        payType = 1;
        SelectedStatus();
    }

    private void OnDestroy()
    {
    }

    /// 设置支付价格
    public void SetPrice(float price,int order_type)
    {
        this.orderType = order_type;
        this.payPrice = price;
        textPrice.text = "支付 ￥ " + payPrice;
    }

    //设置支付方式选择状态
    private void SelectedStatus()
    {
        SelectedClean();
        if (payType == 1)
        {
            // Only x follows the chosen button; y is kept and z set to 0. For example, a button at
            // x 120 moves the highlight to x 120 at its old height.
            SelectedBg.transform.position = new Vector3(btnWeixin.transform.position.x, SelectedBg.transform.position.y, 0);
            SelectedWeixin.SetActive(true);
        }
        else if (payType == 2)
        {
            SelectedBg.transform.position = new Vector3(btnAlipay.transform.position.x, SelectedBg.transform.position.y, 0);
            SelectedAliPay.SetActive(true);
        }
        else
        {
            // Any value other than 1 or 2 highlights the QR-code option.
            SelectedBg.transform.position = new Vector3(btnScanWechat.transform.position.x, SelectedBg.transform.position.y, 0);
            SelectedScan.SetActive(true);
        }
    }

    //关闭选择不同支付方式综述图标
    private void SelectedClean()
    {
        SelectedWeixin.SetActive(false);
        SelectedAliPay.SetActive(false);
        SelectedScan.SetActive(false);
    }

    //支付成功
    public void PaySuccess()
    {
        isFinish = true;
        beforePay.SetActive(false);
        successPay.SetActive(true);
        textPrice.text = "完成";

        if (ActionPaySuccess != null)
        {
            ActionPaySuccess();
        }

    }

    //微信支付按钮
    public void WxPayClick()
    {
        payType = 1;
        SelectedStatus();
    }

    //支付宝支付按钮
    public void AlipayPayClick()
    {
        payType = 2;
        SelectedStatus();
    }

    //微信扫码支付按钮
    public void ScanWechatClick()
    {
        payType = 3;
        SelectedStatus();
    }


    //关闭按钮
    public void CloseClick()
    {
        DestroyImmediate(this.gameObject);
    }

    //点击支付
    public void ClickPay()
    {
        // After success, the same button hides the panel instead of paying again; a payType
        // outside 1 to 3 does nothing.
        if (!isFinish)
        {
            if (payType == 1)
            {
                WeichatPay();
            }
            else if (payType == 2)
            {
                AlipayPay();
            }
            else if (payType == 3)
            {
                ScanWeichatPay();
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    //微信支付
    void WeichatPay()
    {
        // Off Android the install check is skipped and the app is treated as installed.
        bool isInstallWeChat = true;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // Asks the activity's IsInstalled method with the name "Wechat"; the Alipay path
            // passes "AlipayPay".
            isInstallWeChat = jo.Call<bool>("IsInstalled", new object[] { "Wechat" });
            Debug.Log("checkWeixinInstall >>>" + isInstallWeChat);
        }
        if (!isInstallWeChat)
        {
            GameManager.Instance.ShowMsg("未检测到微信客户端，请先安装");
            return;
        }

        GameManager.Instance.ShowLoading("正在创建支付订单");

        StartCoroutine(dal.CreateWechatPay(orderType, (isOk, msg, info) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                orderInfo = info;
                Debug.Log("info.UserId=" + info.UserId);

                if (info != null)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // The seven order fields are passed in this order to the activity's
                    // createWxPay method.
                    jo.Call("createWxPay", new object[] { info.AppId, info.PartnerId, info.PrepayId, info.Package, info.Noncestr, info.Timestamp, info.Sign });
                }
            }
            // Called for both outcomes, with the stored orderInfo.
            paymentTool.ShowPayErrMsg(isOk, msg, orderInfo);
        }));
    }

    //从手机回调微信支付成功
    public void WechatPaySuccessCallback(string msg)
    {
        Debug.Log("支付成功");
        paymentTool.CheckPaymentStatus(orderInfo);
    }

    public void WechatPayFailCallback(string msg)
    {
        // Shows the given message, or a generic failure text when it is empty; no order check is
        // made.
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);
        }
        else
        {
            GameManager.Instance.ShowMsg("支付失败");
        }
    }


    //支付宝支付
    void AlipayPay()
    {
        Debug.Log("支付宝支付");

        bool isInstall = true;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            isInstall = jo.Call<bool>("IsInstalled", new object[] { "AlipayPay" });
            Debug.Log("checkAlipayInstall >>>" + isInstall);
        }
        if (!isInstall)
        {
            GameManager.Instance.ShowMsg("未检测到支付宝客户端，请先安装");
            return;
        }


        GameManager.Instance.ShowLoading("正在创建支付订单");

        StartCoroutine(dal.CreateAliPay(orderType, (isOk, msg, info) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                orderInfo = info;
                Debug.Log("info.UserId=" + info.UserId);

                if (info != null)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // Alipay needs only the order's Alipay field.
                    jo.Call("CreateAliPlayOder", new object[] { info.Alipay });
                }
            }
            paymentTool.ShowPayErrMsg(isOk, msg, orderInfo);
        }));
    }

    //从手机回调支付宝支付成功
    public void AlipayPaySuccessCallback(string msg)
    {
        Debug.Log("支付成功");
        paymentTool.CheckPaymentStatus(orderInfo);
    }

    public void AlipayPayFailCallback(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);
        }
        else
        {
            GameManager.Instance.ShowMsg("支付失败");
        }
    }

    //微信扫码支付
    void ScanWeichatPay()
    {
        Debug.Log("微信扫码支付");

        // Off Android the token sent is "0".
        var push_toke = "0";
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // The push token is requested for the current user id and sent with the QR-code order.
            push_toke = jo.Call<string>("GetPushToken", new object[] { Membership.Instance.UserId.ToString()});
        }

        Debug.Log("push_toke >>>" + push_toke);

        GameManager.Instance.ShowLoading("正在生成支付二维码");
        StartCoroutine(dal.CreateScanWechat(push_toke, orderType, (isOk, msg, info) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                orderInfo = info;
                Debug.Log("WechatScanOrderInfo >>>" + info.ImageUrl);
                // The QR-code panel is created as a child of this panel, so destroying this panel
                // destroys it too.
                var go = Instantiate(Resources.Load<GameObject>("Prefabs/Vip/PaymentScan"),this.transform);
                scan = go.GetComponent<PaymentScanWechat>();
                // ScanCallBack is handed to the scan panel so it can trigger the status check.
                scan.ScanCallBack = ScanCallBack;
                scan.SetOrCodeData(info.ImageUrl);
            }
            paymentTool.ShowPayErrMsg(isOk, msg, orderInfo);
        }));
    }

    //页面回调
    void ScanCallBack()
    {
        paymentTool.CheckPaymentStatus(orderInfo);
        Debug.Log("ScanCallBack >>>检测支付结果");
    }

    //收到push
    public void ScanWeichatSuccess(string msgJson)
    {
        Debug.Log("ScanWeichatSuccess >>>" + msgJson);
        // A null message is parsed as an empty string.
        VipScanInfo model = JsonHelper.getModel<VipScanInfo>(msgJson ?? "");
        Debug.Log("model.vip >>>" + model.vip);
        // Only vip 1 closes the scan panel and checks the order; scan must already have been set
        // by ScanWeichatPay.
        if (model.vip == 1)
        {
            scan.CloseClick();
            paymentTool.CheckPaymentStatus(orderInfo);
        }
        else
        {
            GameManager.Instance.ShowMsg("获取服务器支付验证失败，请联系客服人员。", null, TextAnchor.MiddleLeft);
        }
    }

}
