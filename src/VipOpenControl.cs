/*
 * Drives a VIP purchase page. Awake hides the top banner, subscribes to coupon and Apple-payment
 * messages and fetches checkout data through OrderDal. SetVipData puts that data into the two
 * price cards, the discount badges, the expiry line and the opened-plan panels. It also saves the
 * expiry and plan type to PlayerPrefs and picks ShowTop or HideTop. Purchase taps stop guests
 * without a phone number, then pass the order to an Android channel call or to a cached payment
 * panel. PaySuccess, XiaomiPaySuccessCallback and the ApplePaySuccess message all refetch, and a
 * coupon message feeds SetVipData directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VipOpenControl : MonoBehaviour
{
    public GameObject monthOpened;
    public GameObject quarterOpened;
    public GameObject permanentOpened;
    public Image imgLinkTop;
    public Image imgTopBottom;
    public GameObject goOther;
    public Image imgDiscountLeft;
    public Image imgDiscountRight;
    public Text priceLeft;
    public Text priceRight;
    public Text priceUnitLeft;
    public Text priceUnitRight;
    public Text priceTipLeft;
    public Text priceTipRight;
    public GameObject commodityBottom;
    public Image btnExchangeCode;
    public Image btnResumePurchase;
    public Image otherVip;
    public Text otherVipStatus;
    public Text otherVipDate;
    public Image bottomImage;
    public Canvas canvas;
    /// <summary>
    /// Created in Awake and used only by UpdateVipStatus; it must exist before the first fetch
    /// runs.
    /// </summary>
    OrderDal orderDal;
    /// <summary>
    /// The payment panel is made once and then kept. ClickPayment and PaymentOtherIos reactivate it
    /// instead of building another one while it is not null.
    /// </summary>
    GameObject paymentObj;
    AppleSubscribePayment appleSubscribePayment;
    bool isOpenVip;
    string GameVipType;
    //支付开关
    int paymentSetting;
    //是否审核
    int auditing;
    bool haveDiscountsQuarter;
    bool haveDiscountsPermanent;
    string strVipExpireAt;
    string strVipType;
    const string UmChannelXiaomi = "Xiaomi";
    string UmConfigTag;
    /// <summary>
    /// Holds the last checkout data from the server and stays null until a fetch succeeds.
    /// ClickPayment reads prices and order types from it by index.
    /// </summary>
    CheckoutInfo checkoutInfo;
    public void GoGiftScene()
    {
        // Both static ApplicationUtil values are set before LoadScene is called, so they are in
        // place when the gift scene loads.
        ApplicationUtil.linkType = "invite";
        ApplicationUtil.gifLastScene = 1;
        SceneManager.LoadScene("GiftScene");
    }
    private void Awake()
    {
        // HideTop runs first so the page starts without the banner. SetVipData can call ShowTop
        // later, and it does so only while the banner is hidden, which keeps the 120-unit shift
        // paired.
        HideTop();
        btnExchangeCode.gameObject.SetActive(false);
        btnExchangeCode.gameObject.SetActive(true);
        paymentSetting = 0;
        auditing = 0;
        orderDal = new OrderDal();
        otherVip.gameObject.SetActive(false);
        if (Application.platform == RuntimePlatform.Android)
        {
            btnResumePurchase.gameObject.SetActive(false);
        }
        // Starts the first fetch. Until it succeeds, checkoutInfo stays null and the price texts
        // keep their scene values.
        UpdateVipStatus();
        // These two listeners must match the RemoveListener calls in OnDestroy, or a message could
        // reach a destroyed page.
        Messenger<CheckoutInfo>.AddListener(MsgConst.UseCoupon, UseCouponCallback);
        Messenger.AddListener(MsgConst.ApplePaySuccess, ApplePaySuccess);
        StatsService.GetInstance().ModuleClick(StatsService.ModuleType.Vip);
    }
    // Start is called before the first frame update
    void Start()
    {

    }



    /// <summary>
    /// Shows a loading overlay and runs OrderDal.GetCheckout as a coroutine. The callback hides the
    /// overlay in every case. On success it hands the data to SetVipData. A failure with an empty
    /// message changes nothing on screen.
    /// </summary>
    void UpdateVipStatus()
    {
        GameManager.Instance.ShowLoading("正在获取数据...");
        StartCoroutine(orderDal.GetCheckout(delegate (bool isOk, string msg, CheckoutInfo info)
       {
           GameManager.Instance.HideLoading();
           if (isOk)
           {

               SetVipData(info);
           }
           else
           {
               if (!string.IsNullOrEmpty(msg))
               {
                   GameManager.Instance.ShowMsg(msg, null);
               }
           }

       }));
    }
    void SetVipData(CheckoutInfo info)
    {
        // Keeps the data for ClickPayment. This method also runs for coupon results, so the stored
        // data always comes from the most recent source.
        checkoutInfo = info;
        if (info.Vip == 1)
        {
            Membership.Instance.Vip = true;
            btnResumePurchase.gameObject.SetActive(false);
        }
        else
        {
            Membership.Instance.Vip = false;
        }




        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(UserDefaultKey.VipBannerImage)))
        {
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(PlayerPrefs.GetString(UserDefaultKey.VipBannerImage), (Sprite sp) =>
        {
            if (sp != null)
                imgLinkTop.sprite = sp;

        }));
        }
        if (!string.IsNullOrEmpty(info.checkout_bottom_image))
        {//底部
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(info.checkout_bottom_image, (Sprite sp) =>
      {
          if (sp != null)
              bottomImage.sprite = sp;

      }));
        }

        // Goods must hold at least two entries: index 0 fills the left card and the quarter flag,
        // and index 1 fills the right card and the permanent flag. A shorter list throws here.
        if (info.Goods[0].showDiscountImage == "1" && !string.IsNullOrEmpty(info.Goods[0].discountImage))
        {
            imgDiscountLeft.gameObject.SetActive(true);
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(info.Goods[0].discountImage, (Sprite sp) =>
        {
            if (sp != null)
                imgDiscountLeft.sprite = sp;

        }));
        }
        else
        {
            imgDiscountLeft.gameObject.SetActive(false);
        }

        if (info.Goods[1].showDiscountImage == "1" && !string.IsNullOrEmpty(info.Goods[1].discountImage))
        {
            imgDiscountRight.gameObject.SetActive(true);
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(info.Goods[1].discountImage, (Sprite sp) =>
        {
            if (sp != null)
                imgDiscountRight.sprite = sp;

        }));
        }
        else
        {
            imgDiscountRight.gameObject.SetActive(false);
        }

        // These flags follow each refresh, so a discount the offer no longer has is dropped.
        haveDiscountsQuarter = info.Goods[0].showDiscountImage == "1";
        haveDiscountsPermanent = info.Goods[1].showDiscountImage == "1";
        string priceLeftNumber = info.Goods[0].price;
        string priceRightNumber = info.Goods[1].price;
        // Whole prices lose their ".00", so "30.00" is shown as "30". Replace removes every
        // occurrence of the text, not just a trailing one.
        if (priceLeftNumber.Contains(".00"))
        {
            priceLeftNumber = priceLeftNumber.Replace(".00", "");
        }
        if (priceRightNumber.Contains(".00"))
        {
            priceRightNumber = priceRightNumber.Replace(".00", "");
        }
        priceLeft.text = priceLeftNumber;
        priceRight.text = priceRightNumber;
        // The length is taken after the trim. "198" or "19.9" uses the wider layout (-22 and 90),
        // while "98" uses the narrower one (-16 and 70).
        if (priceRightNumber.Length > 2)
        {
            priceRight.rectTransform.localPosition = new Vector3(-22, 14, 0);
            priceUnitRight.rectTransform.localPosition = new Vector3(90, -10, 0);

        }
        else
        {
            priceRight.rectTransform.localPosition = new Vector3(-16, 14, 0);
            priceUnitRight.rectTransform.localPosition = new Vector3(70, -10, 0);
        }
        priceTipLeft.text = info.Goods[0].tip;
        priceTipRight.text = info.Goods[1].tip;

        // VipExpireAt must be an integer Unix timestamp string, because int.Parse throws on
        // anything else. Empty or non-positive values are stored as "0", for example a timestamp
        // is shown as "yyyy-M-d".
        if (!string.IsNullOrEmpty(info.VipExpireAt) && int.Parse(info.VipExpireAt) > 0)
        {
            strVipExpireAt = DataConverter.TimeStampToString(int.Parse(info.VipExpireAt), "yyyy-M-d");
        }
        else
        {
            strVipExpireAt = "0";
        }

        PlayerPrefs.SetString(UserDefaultKey.GameVipExpireNew, strVipExpireAt);


        strVipType = info.VipType;
        PlayerPrefs.SetString(UserDefaultKey.GameVipType, strVipType);
        otherVip.gameObject.SetActive(false);
        // The opened-plan panels are only ever switched on here and never off. The "exp" branch
        // sets the date but keeps whatever status text is already shown, and "permanent" shows no
        // expiry line.
        if (strVipType == "exp")
        {
            otherVip.gameObject.SetActive(true);
            otherVipDate.text = strVipExpireAt;
        }
        else if (strVipType == "month")
        {
            monthOpened.SetActive(true);
            commodityBottom.SetActive(false);
            otherVip.gameObject.SetActive(true);
            otherVipStatus.text = "月度VIP到期时间: ";
            otherVipDate.text = strVipExpireAt;
        }
        else if (strVipType == "quarter")
        {
            quarterOpened.SetActive(true);
            commodityBottom.SetActive(false);
            otherVip.gameObject.SetActive(true);
            otherVipStatus.text = "季度VIP到期时间: ";
            otherVipDate.text = strVipExpireAt;
        }
        else if (strVipType == "permanent")
        {
            permanentOpened.SetActive(true);
            commodityBottom.SetActive(false);
        }
        int isDialog = 0;
        int isEnable = PlayerPrefs.GetInt(UserDefaultKey.EnableInvite);
        // isDialog is always 0 here, so the banner depends only on VIP status and the EnableInvite
        // flag. HideTop only runs while the banner is active and ShowTop only while it is hidden,
        // so the 120-unit layout shift is never applied twice.
        if (Membership.GetInstance().Vip || isDialog == 1 || isEnable == 0)
        {
            if (imgLinkTop.gameObject.activeInHierarchy)
            {
                HideTop();
            }
        }
        else if (!imgLinkTop.gameObject.activeInHierarchy)
        {
            ShowTop();
        }
    }
    /// <summary>
    /// Shrinks the scroll content by 120 and moves goOther to y 3580 and commodityBottom to y 3510.
    /// It uses the first ScrollRect found in the scene.
    /// </summary>
    void HideTop()
    {
        RectTransform Content = FindObjectOfType<ScrollRect>().content;
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, Content.sizeDelta.y - 120f);
        goOther.transform.localPosition = new Vector3(goOther.transform.localPosition.x, 3460 + 120, 0);
        commodityBottom.transform.localPosition = new Vector3(commodityBottom.transform.localPosition.x, 3390 + 120, 0);
        imgLinkTop.gameObject.SetActive(false);
        imgTopBottom.sprite = Resources.Load<Sprite>("Sprites/Vip/bg_notop");
        imgTopBottom.rectTransform.sizeDelta = new Vector2(1051, 517);
    }
    /// <summary>
    /// The reverse of HideTop: it grows the content by 120 and places goOther at y 3525 and
    /// commodityBottom at y 3438. These are fixed positions, not offsets from the current ones.
    /// </summary>
    void ShowTop()
    {
        RectTransform Content = FindObjectOfType<ScrollRect>().content;
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, Content.sizeDelta.y + 120f);
        goOther.transform.localPosition = new Vector3(goOther.transform.localPosition.x, 3525, 0);
        commodityBottom.transform.localPosition = new Vector3(commodityBottom.transform.localPosition.x, 3438, 0);
        imgLinkTop.gameObject.SetActive(true);
        imgTopBottom.sprite = Resources.Load<Sprite>("Sprites/Vip/bg_top");
        imgTopBottom.rectTransform.sizeDelta = new Vector2(1051, 627);
    }

    public void ClickVipBannerLink()
    {
    }
    void ShowBindPhone()
    {
        var go = Resources.Load<GameObject>("Prefabs/Vip/BindngPhone");
        Instantiate(go, canvas.transform);
    }
    /// <summary>
    /// payIndex picks the entry in checkoutInfo.Goods. A guest without a mobile number is sent to
    /// phone binding first, except while ApplicationUtil reports iOS auditing.
    /// </summary>
    public void ClickPayment(int payIndex)
    {
        if (!ApplicationUtil.IsIosAuditing())
        {
            if (Membership.GetInstance().Guest && Membership.GetInstance().Mobile == "")
            {
                ShowBindPhone();
                return;
            }
        }

        // Without checkout data the tap only starts a new fetch, so the user has to tap again once
        // it loads.
        if (checkoutInfo == null)
        {
            UpdateVipStatus();
            return;
        }
        float payPrice = float.Parse(checkoutInfo.Goods[payIndex].price);
        int orderType = int.Parse(checkoutInfo.Goods[payIndex].orderType);

        // A month subscriber's tap on a product whose orderType is 2 does nothing.
        if (strVipType == "month" && orderType == 2)
        {
            return;
        }
        if (paymentObj == null)
        {
            // The channel tag comes from the Android activity's GetUmConfigTag. The matching
            // channel never sets paymentObj, so each of its taps asks for the tag again and
            // creates a new order.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            UmConfigTag = jo.Call<string>("GetUmConfigTag");
            Debug.Log("LoginBehaviour UmConfigTag ==" + UmConfigTag);

            if (UmConfigTag == UmChannelXiaomi)
            {
                XiaomiPay(orderType, payPrice);

            }
            else
            {
                GameObject paymentTemplate = Resources.Load<GameObject>("Prefabs/Vip/PaymentAndroid");
                paymentObj = Instantiate(paymentTemplate, canvas.transform);
                paymentObj.name = "Payment";
                PaymentAndroid paymentScript = paymentObj.GetComponent<PaymentAndroid>();
                paymentScript.SetPrice(payPrice, orderType);
                paymentScript.ActionPaySuccess = PaySuccess;
            }


        }
        else
        {
            // The cached panel is shown as it is, without a new SetPrice call.
            paymentObj.SetActive(true);
        }
    }
    /// <summary>
    /// Builds the iOS panel once and stretches it over the canvas with zero offsets at unit scale.
    /// On both the first and later calls it sets HaveDiscounts and the price before Binding.
    /// </summary>
    void PaymentOtherIos(float payPrice, int type, bool haveDiscounts)
    {
        if (paymentObj == null)
        {
            GameObject paymentTemplate = Resources.Load<GameObject>("Prefabs/Vip/PaymentIos");
            paymentObj = Instantiate(paymentTemplate);
            paymentObj.name = "Payment";
            RectTransform rectTransform = paymentObj.GetComponent<RectTransform>();
            rectTransform.transform.parent = canvas.transform;
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
            rectTransform.localScale = new Vector3(1, 1, 1);
            PaymentIos paymentScript = paymentObj.GetComponent<PaymentIos>();
            paymentScript.HaveDiscounts = haveDiscounts;
            paymentScript.SetPrice(payPrice, type);
            paymentScript.ActionPaySuccess = PaySuccess;
            paymentScript.Binding();
        }
        else
        {
            PaymentIos paymentScript = paymentObj.GetComponent<PaymentIos>();
            paymentScript.HaveDiscounts = haveDiscounts;
            paymentScript.SetPrice(payPrice, type);

            paymentObj.SetActive(true);
            paymentScript.Binding();
        }
    }
    /// <summary>
    /// First creates a server order, then passes four strings to the activity's XiaomiApiCall: the
    /// payment kind, the order id, the user id and the amount in hundredths. If the order fails,
    /// the server message is shown, or a default text when it is empty.
    /// </summary>
    void XiaomiPay(int orderType, float payPrice)
    {
        OrderDal orderDal = new OrderDal();
        GameManager.Instance.ShowLoading("正在创建支付订单");
        StartCoroutine(orderDal.CreateXiaomiPay(orderType,
        delegate(bool isOk, string msg, XiaomiPayOrderInfo info)
        {
            GameManager.Instance.HideLoading();
            if (isOk && info != null)
            {
                Debug.Log("info id>>" + info.OrderId);
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                string[] param = new string[4];
                param[0] = "2";//支付方式 2 vip充值
                param[1] = info.OrderId;
                param[2] = Membership.Instance.UserId.ToString();
                // The channel expects the amount in hundredths of the price unit: 19.9 becomes
                // "1990". The float multiply can give a value such as 989.99994 for 9.9, so it is
                // rounded to whole hundredths before it is formatted.
                param[3] = Mathf.RoundToInt(payPrice * 100).ToString();
                jo.Call("XiaomiApiCall", param);
            }
            else
            {
                GameManager.Instance.ShowMsg(string.IsNullOrEmpty(msg) ? "支付失败" : msg, null);
            }
        }));
    }
    /// <summary>
    /// 小米支付成功
    /// </summary>
    /// <param name="msg"></param>
    public void XiaomiPaySuccessCallback(string msg)
    {
        Debug.Log("支付成功");
        UpdateVipStatus();
    }
    /// <summary>
    /// 小米支付失败
    /// </summary>
    /// <param name="msg"></param>
    public void XiaomiPayFailCallback(string msg)
    {
        // A non-empty failure message is shown left-aligned; otherwise a default text is shown
        // centred.
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);

        }
        else
        {
            GameManager.Instance.ShowMsg("支付失败", null);
        }
    }


    public void ExchangeClick()
    {
        Debug.Log("兑换码");
        // Opens the code-entry dialog and only wires its success popup. The page data updates
        // through the UseCoupon message that UseCouponCallback handles.
        GameObject exchangeTemplate = Resources.Load<GameObject>("Prefabs/Vip/ExchangeCode");
        GameObject exchangeDialog = Instantiate(exchangeTemplate, canvas.transform);
        ConversionCode ConversionScript = exchangeDialog.GetComponent<ConversionCode>();
        ConversionScript.ConversionSuccess = ConversionSuccess;
    }
    void ConversionSuccess()
    {
        GameObject go = Resources.Load<GameObject>("Prefabs/Vip/ExchangeSuccess");
        Instantiate(go, canvas.transform);
    }

    public void ClickWhattobuy()
    {
        GameObject go = Resources.Load<GameObject>("Prefabs/Vip/PaymentNotice");
        Instantiate(go, canvas.transform);
    }
    /// <summary>
    /// Reads DialogEnable, which is a different key from the EnableInvite flag SetVipData uses. VIP
    /// users, or a disabled dialog, go straight to MainScene. Anyone else first sees the close tip,
    /// whose checkbox callback loads MainScene.
    /// </summary>
    public void ClickBack()
    {
        int isDialog = 0;
        int isEnable = PlayerPrefs.GetInt(UserDefaultKey.DialogEnable);
        if (Membership.GetInstance().Vip || isEnable == 0 || isDialog == 1)
        {
            PackageSceneHelper.LoadScene("MainScene");
            return;
        }
        else
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/Vip/VipCloseTip");
            go = Instantiate(go, canvas.transform);
            VipDialogCloseTip vipdialog_Script = go.GetComponent<VipDialogCloseTip>();
            vipdialog_Script.CheckBoxSuccess = VipCheckBoxSuccess;
        }


    }
    void VipCheckBoxSuccess()
    {
        PackageSceneHelper.LoadScene("MainScene");
    }

    /// <summary>
    /// Applies the same phone-binding rule as ClickPayment, then starts a subscription restore.
    /// </summary>
    public void ClickRestore()
    {
        if (!ApplicationUtil.IsIosAuditing())
        {
            if (Membership.GetInstance().Guest && Membership.GetInstance().Mobile == "")
            {
                ShowBindPhone();
                return;
            }
        }
        ResotreSubscribePay();
    }
    void PaySuccess()
    {
        UpdateVipStatus();
    }
    void ApplePay()
    {
        ApplePayment.GetInstance().Pay(false);

    }
    void ResotrePay()
    {
        ApplePayment.GetInstance().Pay(true);
    }
    public void ApplePaySuccessCallback(string msg)
    {
        ApplePayment.GetInstance().ApplePaySuccessCallback(msg);

    }
    public void AppleRestoreFailCallback(string msg)
    {
        ApplePayment.GetInstance().ApplePayFailCallback(msg);
    }
    public void ApplePayFailCallback(string msg)
    {
        ApplePayment.GetInstance().ApplePayFailCallback(msg);
    }
    /// <summary>
    /// Creates the subscription helper on first use and points its success action at PaySuccess.
    /// Each subscription entry point repeats this, so a platform callback that arrives first still
    /// finds a helper.
    /// </summary>
    void SubscribePay(int month)
    {
        if (appleSubscribePayment == null)
        {
            appleSubscribePayment = new AppleSubscribePayment();
            appleSubscribePayment.ActionPaySuccess = PaySuccess;
        }
        appleSubscribePayment.Pay(month);
    }
    void SubscribePaySuccess()
    {
        Debug.Log("苹果订阅支付成功");
        // The page refreshes only after the user confirms the box.
        GameManager.Instance.ShowConfirmBox("支付成功", delegate ()
        {
            PaySuccess();
        }, null);
    }
    void ResotreSubscribePay()
    {
        Debug.Log("ResotreSubscribePay");
        if (appleSubscribePayment == null)
        {
            appleSubscribePayment = new AppleSubscribePayment();
            appleSubscribePayment.ActionPaySuccess = PaySuccess;
        }
        appleSubscribePayment.RestorePay();
    }
    public void SubscribePaySuccessCallback(string msg)
    {
        if (appleSubscribePayment == null)
        {
            Debug.Log("appleSubscribePayment == null new");
            appleSubscribePayment = new AppleSubscribePayment();
            appleSubscribePayment.ActionPaySuccess = PaySuccess;
        }
        appleSubscribePayment.SubscribePaySuccessCallback(msg);
    }

    /// <summary>
    /// Restore failures go to the same SubscribePayFailCallback as purchase failures.
    /// </summary>
    public void SubscribeRestoreFailCallback(string msg)
    {
        if (appleSubscribePayment == null)
        {
            appleSubscribePayment = new AppleSubscribePayment();
            appleSubscribePayment.ActionPaySuccess = PaySuccess;
        }
        appleSubscribePayment.SubscribePayFailCallback(msg);
    }
    public void SubscribePayFailCallback(string msg)
    {
        if (appleSubscribePayment == null)
        {
            appleSubscribePayment = new AppleSubscribePayment();
            appleSubscribePayment.ActionPaySuccess = PaySuccess;
        }
        appleSubscribePayment.SubscribePayFailCallback(msg);
    }

    public void ShowPayLoading(string msg)
    {
        GameManager.Instance.ShowLoading(msg);
    }
    public void HidePayLoading()
    {
        GameManager.Instance.HideLoading();
    }


    /// <summary>
    /// The coupon result takes the place of checkoutInfo once it passes through SetVipData, which
    /// also works out the expiry text and stores it.
    /// </summary>
    void UseCouponCallback(CheckoutInfo payInfo)
    {
        Debug.Log("兑换码兑换后更新当前页面信息");
        strVipExpireAt = payInfo.VipExpireAt;
        if (!string.IsNullOrEmpty(payInfo.VipExpireAt) && int.Parse(payInfo.VipExpireAt) > 0)
        {
            strVipExpireAt = DataConverter.TimeStampToString(int.Parse(payInfo.VipExpireAt), "yyyy-M-d");
        }
        else
        {
            strVipExpireAt = "0";
        }
        SetVipData(payInfo);
    }

    void ApplePaySuccess()
    {
        PaySuccess();
    }

    private void OnDestroy()
    {
        Messenger<CheckoutInfo>.RemoveListener(MsgConst.UseCoupon, UseCouponCallback);
        Messenger.RemoveListener(MsgConst.ApplePaySuccess, ApplePaySuccess);
        // Clears the ApplePayment singleton so a later visit to the page starts with a fresh
        // instance.
        ApplePayment.DestoryInstance();
    }
    public void OnCallCustomerServiceBtn()
    {
        // Opens the settings web-service prefab as a child of the page canvas.
        var go = Resources.Load<GameObject>("Prefabs/Setting/SettingWebService");
        Instantiate(go, canvas.transform);
    }
}
