/*
 * Coupon-code panel. Awake loads an image whose URL is stored under UserDefaultKey.CouponImage;
 * Start makes sure a GameManager object exists and creates the OrderDal. FinishClick sends the
 * entered code through UseCoupon. If the server answers with CoverCode 1, a confirm box shows
 * CoverTip, and accepting resends the same code with is_cover "1". Any other success closes the
 * panel, fires ConversionSuccess and broadcasts the CheckoutInfo under MsgConst.UseCoupon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兑换码界面.
/// </summary>
public class ConversionCode : MonoBehaviour
{
	//背景资源
	public RectTransform bgImg;
    //兑换码图片
    public Image imageCode;

    public GameObject ConversionUI; 

	//用于标记是否兑换完成
	public Text finishText; 
	public Text textField; //兑换码

    public InputField textInputField;
    		

    private bool isFinish;	//判断兑换码是否输入正确
	private OrderDal dal;	//订单DAL为检验兑换码服务


    public System.Action ConversionSuccess;

    private void Awake()
    {
        //兑换码
        string url = PlayerPrefs.GetString(UserDefaultKey.CouponImage);
        if (!string.IsNullOrEmpty(url))
        {
            StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(url, sp =>
            {
                if (sp != null && imageCode != null)
                {
                    imageCode.sprite = sp;
                }
            }));
        }
    }

    // Use this for initialization
    void Start ()  
	{
        // Naming the instantiated prefab "GameManager" lets this same Find succeed later, so no
        // second copy is created while one exists.
        if (GameObject.Find("GameManager") == null)
        {
            var go = Instantiate(Resources.Load<GameObject>("Prefabs/GameManager"));
            go.name = "GameManager";
        }

        isFinish = false;
		dal = new OrderDal ();
	}

    //设置兑换成功标志
    public void SetIsFinish(bool isOpen)
    {
        // With true, the input is hidden, the panel closes and ConversionSuccess fires; with
        // false, the input field is shown again.
        isFinish = isOpen;
        if (isFinish)
        {
            textInputField.gameObject.SetActive(false);
            // DestroyImmediate does not stop this method, so ConversionSuccess still fires after
            // the panel is gone.
            ClooseClick();

            if(ConversionSuccess != null)
            {
                ConversionSuccess();
            }
        }
        else
        {
            textInputField.gameObject.SetActive(true);
        }
    }


    //关闭弹框
    public void ClooseClick()  
	{  
        Debug.Log("ClooseClick");
		DestroyImmediate (this.gameObject);  
	}  

    /// <summary>
    /// 输入框改变字母大写
    /// </summary>
    public void ChangedText()
    {
        // For example "ab12" becomes "AB12".
        textInputField.text = textInputField.text.ToUpper();
    }


    /// 完成按钮点击
    public void FinishClick()
    {
        if (!isFinish)
        {
            Debug.Log("开始兑换" + textField.text);
            // The first attempt never asks to overwrite; "1" is only sent after the user confirms.
            UseCoupon("0");
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    //使用兑换码
    private void UseCoupon(string is_cover)
    {
        // The code is read from textField, not from textInputField.
        string code = textField.text;
        if (string.IsNullOrEmpty(code))
        {
            GameManager.Instance.ShowMsg("请输入兑换码");
            return;
        }
        GameManager.Instance.ShowLoading("正在使用兑换码");

        StartCoroutine(dal.UseCoupon(code, is_cover, (isOk, msg, couponInfo) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                // The confirmed retry goes back through this same callback, so a second CoverCode
                // 1 would ask again.
                if (couponInfo.CoverCode == 1)
                {
                    GameManager.Instance.ShowConfirmBox(couponInfo.CoverTip, () =>
                    //覆盖
                    {
                        UseCoupon("1");
                    });
                }
                else
                {
                    SetIsFinish(true);
                    Messenger<CheckoutInfo>.Broadcast(MsgConst.UseCoupon, couponInfo);

                }
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    GameManager.Instance.ShowMsg("使用兑换码失败,原因：" + msg, null, TextAnchor.MiddleLeft);
                }
                else
                {
                    GameManager.Instance.ShowMsg("使用兑换码失败");
                }
            }
        }));
    }
}
