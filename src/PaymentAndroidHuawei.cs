/*
 * Runs a Huawei in-app purchase panel. SetPrice fills in the order type and shown price, and
 * ClickPay asks the server through OrderDal to create an order, whose product id and type are
 * handed to the current Android activity to start the purchase. The result comes back as a string
 * through HuaweiPaySuccessCallback or HuaweiPayFailCallback. On success the purchase data and
 * signature go to the server, and a confirmed status updates membership and switches to the
 * success panel. Start must run first, since it builds the OrderDal and PaymentTool used later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 华为支付
/// </summary>
public class PaymentAndroidHuawei : MonoBehaviour
{
    public GameObject beforePay;
    public GameObject successPay;
    public GameObject btnHuawei;

    public Action ActionPaySuccess;

    public Text textPrice;

    private float payPrice;
    private int orderType;
    private OrderDal dal;
    private OrderInfo orderInfo;
    private PaymentTool paymentTool;

    /// <summary>
    /// Only logged in SetPrice; the purchase call takes product id and type from the server's order
    /// instead.
    /// </summary>
    string PayProductId;
    string PayProductType;
    /// <summary>
    /// Last purchase data and signature sent for verification, kept so the retry prompt can resend
    /// them.
    /// </summary>
    string strAppPurchaseData;
    string strAppPurchaseDataSignature;
    // Start is called before the first frame update
    void Start()
    {
        dal = new OrderDal();
        successPay.SetActive(false);

        paymentTool = new PaymentTool(dal, PaySuccess);
        
    }

    public void SetPrice(float price,string product_id,string product_type,int order_type)
    {
        orderType = order_type;
        payPrice = price;
        PayProductId = product_id;
        PayProductType = product_type;

        textPrice.text = $"支付 ￥ {payPrice}";
        Debug.Log("PayProductId =>" + PayProductId + "<>  PayProductType =>" + PayProductType);
    }

    public void PaySuccess()
    {
        // Swaps to the success panel and replaces the price label, then raises ActionPaySuccess if
        // anyone subscribed.
        beforePay.SetActive(false);
        successPay.SetActive(true);
        textPrice.text = "完成";

        ActionPaySuccess?.Invoke();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void CloseClick()
    {
        // Destroys the whole panel at once, which also stops any coroutine this component started,
        // so a pending server reply never runs its callback.
        GameObject.DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 支付
    /// </summary>
    public void ClickPay()
    {
        HuaweiPay();
    }

    /// <summary>
    ///华为支付
    /// </summary>
    void HuaweiPay()
    {
        GameManager.Instance.ShowLoading("正在创建支付订单");
        StartCoroutine(dal.CreateHuaweiPay(orderType,  (isOk, msg, info) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                orderInfo = info;
                PlayerPrefs.SetString(UserDefaultKey.HuaweiOrderId, info.OrderId); 
                Debug.Log("info.UserId=" + info.UserId);
                Debug.Log("HuaweiOrderId="+PlayerPrefs.GetString(UserDefaultKey.HuaweiOrderId));
                if (info != null)
                {
                    // Gets the running Unity activity, prepares the purchase environment, then
                    // requests the purchase intent for the same product.
                    AndroidJavaObject Jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    
                    Jo.Call("HuaweiPayEnvReady", new string[] { info.InAppProductId, info.InAppProductType });

                    Jo.Call("HuaweiPayPurchaseIntent", new string[] { info.OrderId, info.InAppProductId, info.InAppProductType });
                }
            }
            // Runs whether or not creation succeeded; orderInfo is only assigned on success, so
            // after a failure it still holds the previous order or null.
            paymentTool.ShowPayErrMsg(isOk, msg, orderInfo);
        }));
    }

    /// <summary>
    ///  华为支付成功回调
    /// </summary>
    /// <param name="msg"></param>
    public void HuaweiPaySuccessCallback(string msg)
    {
        //调用成功后将返回值告诉服务器 请服务器通过此参数跟APP基于时间的监听和账号去判断是否要给玩家加月卡
        string[] pPaySuccDataResult = msg.Split(new string[] { "&&&" }, StringSplitOptions.None);
        // Expects purchase data and signature joined by "&&&"; without the separator there is no
        // second element and the index throws.
        string inAppPurchaseData = pPaySuccDataResult[0];
        string inAppPurchaseDataSignature = pPaySuccDataResult[1];
        Debug.Log("huawei 客户端支付成功");

        //向服务器发送凭证 OK
        CheckHuaweiOrderStatus(inAppPurchaseData, inAppPurchaseDataSignature);
    }

    /// <summary>
    /// 华为支付失败回调
    /// </summary>
    /// <param name="msg"></param>
    public void HuaweiPayFailCallback(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            // A non-empty message is shown left-aligned as given; a null or empty one falls back
            // to a generic centered failure text.
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);
        }
        else
        {
            GameManager.Instance.ShowMsg("支付失败", null, TextAnchor.MiddleCenter);
        }
    }

    
    /// <summary>
    /// 检查华为订单状态
    /// </summary>
    public void CheckHuaweiOrderStatus(string inAppPurchaseData, string inAppPurchaseDataSignature)
    {
        strAppPurchaseData = inAppPurchaseData;
        strAppPurchaseDataSignature = inAppPurchaseDataSignature;
        
        GameManager.Instance.ShowLoading("验证支付状态");
        // Needs orderInfo from an earlier successful HuaweiPay, since its OrderId is sent with the
        // purchase data.
        StartCoroutine(dal.CheckHuaweiOrderStatus(orderInfo.OrderId, inAppPurchaseData, inAppPurchaseDataSignature, (isOk, msg, vipInfo) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                if (vipInfo != null)
                {
                    GameManager.Instance.HideLoading();
                    // Status 1 counts as confirmed and stores the VIP info before PaySuccess; any
                    // other status shows a contact-support message, and a successful reply without
                    // VIP info shows nothing.
                    if (vipInfo.Status == 1)
                    {
                        Membership.GetInstance().SetGameVipInfo(vipInfo);
                        PaySuccess();
                    }
                    else
                    {
                        GameManager.Instance.ShowMsg("获取服务器支付验证失败，请联系客服人员。", null, TextAnchor.MiddleLeft);
                    }
                }
            }
            else
            {
                // Confirming reruns this check with the stored values, so it can repeat as often
                // as the user accepts.
                GameManager.Instance.ShowConfirmBox($"获取服务器支付验证失败,是否重试?",()=>
                {
                    CheckHuaweiOrderStatus(strAppPurchaseData, strAppPurchaseDataSignature);
                }, null, TextAnchor.MiddleCenter, "确认", "取消");
            }
        }));   
    }
}
