/*
 * Runs an OPPO payment panel. After SetPrice sets the order type and label, ClickPay has the
 * server create an order through OrderDal and passes it to the current Android activity's
 * createOppoPay. The success callback hands the stored order to PaymentTool for a status check,
 * and the failure callback only shows a message. Start must run before paying, as it builds the
 * OrderDal and PaymentTool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class PaymentAndroidOppo : MonoBehaviour
{
    public GameObject beforePay;
    public GameObject successPay;
    public GameObject btnOppo;

    public Action ActionPaySuccess;

    public Text textPrice;


    private PaymentScanWechat scan;
    private float payPrice;
    private int orderType;
    private OrderDal dal;
    private OrderInfo orderInfo;
    private PaymentTool paymentTool;

    // Start is called before the first frame update
    void Start()
    {
        dal = new OrderDal();
        successPay.SetActive(false);

        // PaymentTool receives PaySuccess as its completion callback.
        paymentTool = new PaymentTool(dal, PaySuccess);
    }

    public void SetPrice(float price, int order_type)
    {
        orderType = order_type;
        payPrice = price;


        textPrice.text = $"支付 ￥ {payPrice}";
    }

    public void PaySuccess()
    {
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
        GameObject.DestroyImmediate(gameObject);
    }


    /// <summary>
    /// 支付
    /// </summary>
    public void ClickPay()
    {
        OppoPay();
    }

    /// <summary>
    ///oppo支付
    /// </summary>
    void OppoPay()
    {
        GameManager.Instance.ShowLoading("正在创建支付订单");

        //订单id  总价   商品名  通知地址
        StartCoroutine(dal.CreateOppoPay(orderType,(isOk, msg, info) =>
       {
           GameManager.Instance.HideLoading();
           if (isOk)
           {
               orderInfo = info;
               if (info != null)
               {
                   
                   AndroidJavaObject Jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                   // Arguments go as order id, amount, product name, notify URL, with the amount
                   // converted to text first.
                   Jo.Call("createOppoPay", new object[] { info.OrderId, info.Amount.ToString(), info.productName,info.notifyUrl});
               }
            }
           paymentTool.ShowPayErrMsg(isOk, msg, orderInfo);
       }));
    }

    /// <summary>
    ///  oppo支付成功
    /// </summary>
    /// <param name="msg"></param>
    public void OppoPaySuccessCallback(string msg)
    {
        Debug.Log("支付成功");
        // The message is ignored; the check uses orderInfo from the last successful order
        // creation, or null if none succeeded.
        paymentTool.CheckPaymentStatus(orderInfo);
    }

    /// <summary>
    /// oppo支付失败回调
    /// </summary>
    /// <param name="msg"></param>
    public void OppoPayFailCallback(string msg)
    {
        // Non-empty messages show left-aligned as given; otherwise a generic centered failure text
        // appears.
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);
        }
        else
        {
            GameManager.Instance.ShowMsg("支付失败", null, TextAnchor.MiddleCenter);
        }
    }
}
