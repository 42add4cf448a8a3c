/*
 * Panel that binds a phone number to the current account through UserDal. Requesting a code
 * disables the code button and shows a status text. Once the server accepts, a 60-step countdown
 * runs via InvokeRepeating and re-enables the button at zero; a failed request restores the button
 * at once. Binding sends the number and code, and on success closes the panel and records the
 * number in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绑定手机界面.
/// </summary>
public class BindingPhone : MonoBehaviour
{
	//电话号码
	public InputField inputMobile;

    //验证码
    public InputField inputCaptcha;

    //获取验证码的按钮
    public Image btnCode;  

	//获取验证码文字
    public Text textCode;

    //验证码倒计时时间
    public Text textCountdown; 

	//数据处理
	private UserDal dal;

    /// <summary>
    /// Seconds left before a new code can be requested; set by the captcha callback and decremented
    /// by BeginCountdown.
    /// </summary>
    private int countdownNum;   //倒计时时间

    // Use this for initialization
    void Start ()  
	{
		dal = new UserDal ();
	}

	//获取验证码
	public void onClickCaptcha()
	{
		string strMobile = inputMobile.text;
		if (string.IsNullOrEmpty(strMobile)) 
		{
			GameManager.Instance.ShowMsg ("请输入手机号码");
			return;
		}
        // Disabling the Button component blocks repeated taps while a request or countdown is
        // running; both the failure branch and the end of the countdown re-enable it.
        btnCode.GetComponent<Button>().enabled = false;
        btnCode.GetComponent<Image>().sprite = Resources.Load("Sprites/Vip/code_off", typeof(Sprite)) as Sprite;
        textCode.gameObject.SetActive(false);
        // A smaller font fits the status text; the success branch switches back to 30 for the
        // digits.
        textCountdown.fontSize = 22;
        textCountdown.text = "正在获取";
        textCountdown.gameObject.SetActive(true);

        StartCoroutine (dal.GetCaptchaBinding (strMobile, (isOk, msg, value) =>
			{
				if (isOk)    
				{
                    textCountdown.fontSize = 30;
                    countdownNum = 60;
					textCountdown.text = countdownNum.ToString(); 
					// Zero delay makes the first tick run at once, so the text goes from 60 to 59s
					// straight away and reaches 0s about 59 seconds later.
					InvokeRepeating("BeginCountdown", 0, 1);  
				}
				else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GameManager.Instance.ShowMsg(msg);
                    }
                    else
                    {
                        GameManager.Instance.ShowMsg ("获取验证码失败");
                    }
                    btnCode.GetComponent<Button>().enabled = true;
                    textCountdown.gameObject.SetActive(false);
                    textCode.gameObject.SetActive(true);
                    btnCode.GetComponent<Image>().sprite = Resources.Load("Sprites/Vip/code_on", typeof(Sprite)) as Sprite;
                }
			}));
	}

    //开始倒计时
    void BeginCountdown()
    {
        countdownNum--;
        textCountdown.text = countdownNum.ToString() + "s";
        //倒计时结束
        if (countdownNum <= 0)
        {
            // At zero, this restores the same button state as a failed request and stops the
            // repeating call; without CancelInvoke the count would keep going below zero.
            btnCode.GetComponent<Button>().enabled = true;
            textCountdown.gameObject.SetActive(false);
            textCode.gameObject.SetActive(true);
            btnCode.GetComponent<Image>().sprite = Resources.Load("Sprites/Vip/code_on", typeof(Sprite)) as Sprite;
            CancelInvoke("BeginCountdown");
        }
    }
    //电话绑定按钮   
	public void BingingPhoneClick() {
		string mobile = inputMobile.text;
		if (string.IsNullOrEmpty(mobile)) 
		{ 
			GameManager.Instance.ShowMsg ("请输入手机号码");
			return;
		}
		string captcha =inputCaptcha.text;
		if (string.IsNullOrEmpty(captcha)) 
		{ 
			GameManager.Instance.ShowMsg ("请输入手机验证码");
			return;
		}

		
		GameManager.Instance.ShowLoading("正在获取数据...");

		StartCoroutine (dal.GetBindMobile (mobile,captcha,(isOk, msg, value) => 
			{
				GameManager.Instance.HideLoading();
                if (isOk)
                {
                    // The panel is destroyed first; the lines after still run, and they use only
                    // the captured mobile and GameManager, not this component's fields.
                    CloseClick();
                    GameManager.Instance.ShowMsg("绑定成功");
                    PlayerPrefs.SetInt(UserDefaultKey.Guest, 1);
                    // Stores the bound number under UserDefaultKey.Mobile, alongside setting the
                    // Guest key to 1.
                    PlayerPrefs.SetString(UserDefaultKey.Mobile, mobile);
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GameManager.Instance.ShowMsg(msg);
                    }
                    else
                    {
                        GameManager.Instance.ShowMsg("绑定失败");
                    }
                }
            }));
	}  
	//关闭弹框
	public void CloseClick()  
	{  
		DestroyImmediate (this.gameObject);  
	}  
}
