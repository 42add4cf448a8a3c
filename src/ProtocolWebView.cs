using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One agreement page in a UniWebView; the caller sets protocolURL and the title first.
/// </summary>
public class ProtocolWebView : MonoBehaviour
{
    public string protocolURL;

    public Text titleText;

    public UniWebView webView;

    public void StartLoadWebView()
    {
        webView.Load(protocolURL);
        webView.Show();
    }

    public void ClickClose()
    {
        Destroy(gameObject);
    }
}
