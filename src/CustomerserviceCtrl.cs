/*
 * Opens the customer-service web panel from a prefab as a sibling of this object, with zero
 * offsets, shifted 20 units left, and with a close callback that does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomerserviceCtrl : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	public void OnCallCustomerServiceBtn()
	{
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Setting/SettingWebService"));
		obj.transform.parent = gameObject.transform.parent;
		obj.GetComponent<UISettingWebService>().ActionClose = new System.Action(WebServiceCloseCallback);
		RectTransform rect = obj.GetComponent<RectTransform>();
		// Zero offsets match the panel's rect to its anchors.
		rect.offsetMin = new Vector2(0, 0);
		rect.offsetMax = new Vector2(0, 0);
		obj.transform.localPosition = new Vector3(-20, 0, 0);
		obj.transform.localScale = Vector3.one;
		Debug.Log("选择联系在线客服");
	}





	private void WebServiceCloseCallback()
	{
	}


	// Update is called once per frame
	void Update()
	{

	}
}
