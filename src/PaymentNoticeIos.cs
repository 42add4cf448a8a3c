using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 支付提示界面
/// </summary>
public class PaymentNoticeIos : MonoBehaviour
{
    /// <summary>
    /// As on the other notice, the label text doubles as the URL opened on click.
    /// </summary>
    public Text linkPrivacyPolicy;  //隐私政策链接
    public Text linkServiceAgreement;//服务协议链接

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
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 点击订阅说明按钮
    /// </summary>
    public void Linksubscribe()
    {
        // The subscription help page is fixed in code, unlike the two policy links, which come
        // from label text.
        Application.OpenURL("https://support.apple.com/zh-cn/HT202039");
    }

    /// <summary>
    ///  点击隐私政策链接
    /// </summary>
    public void LinkPrivacyPolicy()
    {
        // Opens exactly the label's visible text, so editing the label changes the target.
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
