using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Shows the in-app customer service page in a UniWebView. ActionClose runs before this object is
/// destroyed.
/// </summary>
public class UISettingWebService : MonoBehaviour
{
    public UniWebView webView;
    [HideInInspector]
    public System.Action ActionClose;
    // Start is called before the first frame update
    void Start()
    {
        string userId = Membership.GetInstance().UserId.ToString();
        string nickname = Membership.GetInstance().Nickname;
        webView.SetAllowFileAccessFromFileURLs(true);

        int vip = 0;
        if (Membership.GetInstance().Vip)
        {
            vip = 1;
        }
        // The user id, nickname and VIP flag (1 or 0) are put into the query string; the nickname
        // is URL-encoded.
        webView.Load("https://service.example/h5/service?" + "user_id=" + userId + "&nickname=" + UnityWebRequest.EscapeURL(nickname) + "&vip=" + vip);
        webView.Show();
    }

    public void ClickClose()
    {
        if (ActionClose != null)
        {
            ActionClose();
        }
        Destroy(gameObject);
    }

}
