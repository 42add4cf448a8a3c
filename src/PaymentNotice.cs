using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 支付提示界面
/// </summary>
public class PaymentNotice : MonoBehaviour
{
    /// <summary>
    /// The displayed text of this label is also the address opened when it is clicked, so the label
    /// must hold a full URL.
    /// </summary>
    public Text linkPrivacyPolicy;  //隐私政策链接
    public Text linkServiceAgreement;  //服务协议链接

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void CloseClick()
    {
        // The notice is destroyed at once rather than at frame end, so nothing on it runs after
        // the close click.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 点击隐私政策链接
    /// </summary>
    public void LinkPrivacyPolicy()
    {
        // Whatever the label currently shows is passed unchanged to the system browser.
        Application.OpenURL(linkPrivacyPolicy.text);
    }

    /// <summary>
    /// 点击服务协议链接
    /// </summary>
    public void LinkServiceAgreement()
    {
        Application.OpenURL(linkServiceAgreement.text);
    }
}
