/*
 * Opens the protocol center's sub-pages: a customer-service view and three web views that differ
 * only in address and title. Each one is instantiated from a Resources prefab as a sibling of this
 * object, with zero offsets against its anchors. OnBtnClose runs the OnClose callback, if any, and
 * then destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProtocolCenter : MonoBehaviour {

    public System.Action OnClose;
	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// 联系在线客服
    /// </summary>
    public void OnUserInfoBtn()
    {
        // The prefab goes beside this object rather than inside it, so it remains after this
        // center is destroyed. Zero offsets stretch it over its anchors, and x is then shifted by
        // −20.
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Setting/SettingWebService"));
        
        obj.transform.parent = gameObject.transform.parent;

        RectTransform objRect = obj.GetComponent<RectTransform>();
        objRect.offsetMin = new Vector2(0, 0);
        objRect.offsetMax = new Vector2(0, 0);
         
        obj.transform.localPosition = new Vector3(-20, 0, 0);
        obj.transform.localScale = Vector3.one;

        Debug.Log("选择联系在线客服");
    }

    /// <summary>
    /// 隐私政策
    /// </summary>
    public void OnProtocolBtn1()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Login/ProtocolWebView"));
        obj.transform.parent = gameObject.transform.parent;
        RectTransform objRect = obj.GetComponent<RectTransform>();
        objRect.offsetMin = new Vector2(0, 0);
        objRect.offsetMax = new Vector2(0, 0);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = Vector3.one;
        // The address and title are assigned before StartLoadWebView, so loading begins with this
        // configuration.
        ProtocolWebView protical = obj.GetComponent<ProtocolWebView>();
        protical.protocolURL = "https://www.kidsapp.example/h5/privacy/zhengce.htm";
        protical.titleText.text = "隐私政策";
        protical.StartLoadWebView();
        
        Debug.Log("点击隐私政策");
    }

    public void OnProtocolBtn2()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Login/ProtocolWebView"));
        obj.transform.parent = gameObject.transform.parent;
        RectTransform objRect = obj.GetComponent<RectTransform>();
        objRect.offsetMin = new Vector2(0, 0);
        objRect.offsetMax = new Vector2(0, 0);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = Vector3.one;
        ProtocolWebView protical = obj.GetComponent<ProtocolWebView>();
        protical.protocolURL = "https://www.kidsapp.example/h5/privacy/xieyi.htm";
        protical.titleText.text = "用户协议";
        protical.StartLoadWebView();

        Debug.Log("点击用户协议");
    }

    public void OnProtocolBtn3()
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Login/ProtocolWebView"));
        obj.transform.parent = gameObject.transform.parent;
        RectTransform objRect = obj.GetComponent<RectTransform>();
        objRect.offsetMin = new Vector2(0, 0);
        objRect.offsetMax = new Vector2(0, 0);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = Vector3.one;
        ProtocolWebView protical = obj.GetComponent<ProtocolWebView>();
        protical.protocolURL = "https://www.kidsapp.example/h5/privacy/zhiyin.htm";
        protical.titleText.text = "儿童隐私保护指引";
        protical.StartLoadWebView();

        Debug.Log("点击儿童隐私保护指引");
    }

    public void OnBtnClose()
    {
        // The callback runs before Destroy, so the opener can react, for example by hiding its
        // panel, while this object still exists.
        if (OnClose != null)
        {
            OnClose();
        }
        Destroy(gameObject);
    }
}
