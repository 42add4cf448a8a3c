/*
 * Runs a payment panel with WeChat and Apple options: Binding must be called first to create the
 * order data access and payment helper, choose which buttons appear and preselect one, and
 * subscribe to the Apple success message. SetPrice stores the amount and order type, and ClickPay
 * sends the order down the selected path. The WeChat path creates an order in a coroutine, and the
 * native success and failure callbacks are routed back through the same helper. On the Apple path,
 * the order type picks a subscription length or a one-off purchase, and the panel is destroyed
 * right after the request is issued.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PaymentIos : MonoBehaviour
{
    public GameObject SelectedBg;
    public GameObject SelectedWeixin;
    public GameObject SelectedIos;

    public GameObject beforePay;
    public GameObject successPay;
    public GameObject btnWeixin;
    public GameObject btnApple;
    /// <summary>
    /// 支付成功的时候调用
    /// </summary>
    public System.Action ActionPaySuccess;

    /// <summary>
    /// 显示支付价格
    /// </summary>
    public Text textPrice;

    /// <summary>
    /// 显示的价格-
    /// 允许显示打折后价格与优惠价格的区别
    /// </summary>
    [HideInInspector]
    public bool HaveDiscounts;

    private float payPrice = 0.00f;
    private bool isFinish;//是否支付成功了
    private int payType;//1：微信支付  2：Apple支付
    private OrderDal dal;
    private OrderInfo orderInfo;
    private PaymentTool paymentTool;
    /// <summary>
    /// Set only by SetPrice. On the Apple path, 2 means a one-month subscription, 3 a three-month
    /// one and 4 a one-off purchase; on the WeChat path it goes straight to order creation.
    /// </summary>
    private int orderType;

    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// 数据绑定
    /// </summary>
    public void Binding()
    {
        isFinish = false;
        dal = new OrderDal();
        successPay.SetActive(false);
        // PaySuccess is passed to the helper as its callback, so a confirmed WeChat payment
        // reaches PaySuccess through PaymentTool rather than directly.
        paymentTool = new PaymentTool(dal, PaySuccess);
        // If no value is stored, this defaults to 2, which shows WeChat only.
        int showType = PlayerPrefs.GetInt(UserDefaultKey.PaymentType, 2);

        //检测支付平台,只显示苹果支付，平台审核的时候使用
        if (PlayerPrefs.GetInt(UserDefaultKey.IsChinaClient, 1) == 0)
        {
            // A stored value of 0 forces 3, which falls through to the Apple-only branch below,
            // unless HaveDiscounts overrides it.
            showType = 3;
        }

        Debug.Log("showType=" + showType);
        //有折扣，只显示微信支付
        if (HaveDiscounts)
        {
            btnWeixin.SetActive(true);
            btnApple.SetActive(false);
            var weichatTransform = btnWeixin.GetComponent<RectTransform>();
            weichatTransform.localPosition = new Vector2(0, 0);
            payType = 1;
        }
        //支付方式
        else if (showType == 1)
        {
            btnWeixin.SetActive(true);
            btnApple.SetActive(true);
            var weichatTransform = btnWeixin.GetComponent<RectTransform>();
            // With both buttons shown, they sit 120 units either side of centre and WeChat is
            // preselected.
            weichatTransform.localPosition = new Vector2(-120, 0);
            var appleTransform = btnApple.GetComponent<RectTransform>();
            appleTransform.localPosition = new Vector2(120, 0);
            payType = 1;
        }
        else if (showType == 2)
        {
            btnWeixin.SetActive(true);
            btnApple.SetActive(false);
            var weichatTransform = btnWeixin.GetComponent<RectTransform>();
            weichatTransform.localPosition = new Vector2(0, 0);
            payType = 1;
        }
        else//ApplePay
        {
            btnWeixin.SetActive(false);
            btnApple.SetActive(true);
            var appleTransform = btnApple.GetComponent<RectTransform>();
            appleTransform.localPosition = new Vector2(0, 0);
            payType = 2;
        }
        // Runs after payType is set, so the highlight lands on the button that is actually
        // preselected.
        SelectedStatus();
        // The listener added here is removed in OnDestroy.
        Messenger.AddListener(MsgConst.ApplePaySuccess, ApplePaySuccess);
    }
    private void OnDestroy()
    {
        Messenger.RemoveListener(MsgConst.ApplePaySuccess, ApplePaySuccess);
    }
    /// <summary>
    /// 设置价格
    /// </summary>
    public void SetPrice(float price, int type)
    {
        payPrice = price;
        orderType = type;
        textPrice.text = string.Format("支付 ￥ {0}", payPrice);
    }

    /// <summary>
    /// 选中状态
    /// </summary>
    private void SelectedStatus()
    {
        SelectedClean();
        if (payType == 1)
        {
            // Moves the highlight only horizontally, under the chosen button, keeping its own
            // height.
            SelectedBg.transform.position = new Vector3(btnWeixin.transform.position.x, SelectedBg.transform.position.y, 0);
            SelectedWeixin.SetActive(true);
        }
        else
        {
            SelectedBg.transform.position = new Vector3(btnApple.transform.position.x, SelectedBg.transform.position.y, 0);
            SelectedIos.SetActive(true);
        }
    }

    private void SelectedClean()
    {
        SelectedWeixin.SetActive(false);
        SelectedIos.SetActive(false);
    }

    /// <summary>
    /// 支付成功
    /// </summary>
    public void PaySuccess()
    {
        beforePay.SetActive(false);
        successPay.SetActive(true);
        textPrice.text = "完成";
        ActionPaySuccess?.Invoke();
    }
    /// <summary>
    /// 苹果内购支付成功
    /// </summary>
    public void ApplePaySuccess()
    {
        beforePay.SetActive(false);
        successPay.SetActive(true);
        textPrice.text = "完成";
    }

    //微信支付
    public void WxPayClick()
    {
        payType = 1;
        SelectedStatus();
    }

    // Apple支付
    public void ApplePayClick()
    {
        payType = 2;
        SelectedStatus();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void CloseClick()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击支付
    /// </summary>
    public void ClickPay()
    {
        // Binding resets isFinish to false, so the first press starts a payment; while isFinish is
        // true, the press only hides the panel.
        if (!isFinish)
        {
            if (payType == 1)
            {
                WeichatPay();
            }
            else if (payType == 2)
            {
                ApplePay();
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    #region Apple支付
    public void ApplePay()
    {
        Debug.Log("苹果支付");
        
        if (orderType == 2)
        {
            SubscribePay(1);
        }
        else if (orderType == 3)
        {
            SubscribePay(3);
        }
        else if (orderType == 4)
        {
            ApplePayment.GetInstance().Pay(false);
        }
        // Runs for every order type, including ones that matched no branch above.
        Destroy(gameObject);
    }

    AppleSubscribePayment appleSubscribePayment;
    void SubscribePay(int month)
    {
        if (appleSubscribePayment == null)
        {
            // Created on first use and reused by later subscription requests from this panel.
            appleSubscribePayment = new AppleSubscribePayment();
        }
        appleSubscribePayment.Pay(month);
    }
    #endregion

    #region 微信支付

    /// <summary>
    /// 微信支付
    /// </summary>
    private void WeichatPay()
    {
        GameManager.Instance.ShowLoading("正在创建支付订单");
        // The loading indicator stays up until the server replies. orderInfo changes only on
        // success, so on failure ShowPayErrMsg receives the previous order, or null if none was
        // ever created.
        StartCoroutine(dal.CreateWechatPay(orderType, delegate (bool isOk, string msg, WechatPayOrderInfo info)
         {
             GameManager.Instance.HideLoading();
             if (isOk)
             {
                 orderInfo = info;
                 Debug.Log("info.UserId=" + info.UserId);
             }
             paymentTool.ShowPayErrMsg(isOk, msg, orderInfo);
         }));
    }

    //微信支付成功回调方法
    public void WechatPaySuccessCallback(string msg)
    {
        Debug.Log("支付成功");
        // Checks the order that WeichatPay stored; this callback relies on that order having been
        // created first.
        paymentTool.CheckPaymentStatus(orderInfo);
        ReleaseWechatPay();
    }


    //微信支付失败回调方法
    //msg是来自微信原生反馈的错误信息（可能是空，可能是真的有原因，也可能是乱的消息文本）
    public void WechatPayFailCallback(string msg)
    {
        // A non-empty native message is shown left-aligned as it came; otherwise a generic centred
        // failure text is shown.
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft, null, null);
        }
        else
        {
            GameManager.Instance.ShowMsg("支付失败", null, TextAnchor.MiddleCenter, null, null);
        }
        ReleaseWechatPay();
    }

    /// <summary>
    /// 用完支付接口就调用该方法一次，以释放资源
    /// </summary>
    private void ReleaseWechatPay()
    {
    }
    #endregion


}
