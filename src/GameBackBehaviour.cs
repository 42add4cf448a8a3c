/*
 * Controls the in-game back button, whose show calls store the back and reset actions and whether
 * to skip confirmation. The overload without actions keeps the ones stored before. ClickBtnBack
 * may hide the button and run ActionBack directly. When a reset action exists, it instead pauses
 * time and video and opens the PanelBack prefab with both actions. Otherwise it shows a confirm
 * box that runs ActionBack. isShow records the shown state, which HideBtnBackNoStatus leaves
 * untouched.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GameBackBehaviour : MonoBehaviour
{
	private bool isShow;

	private Action ActionBack;

	private Action ActionReset;

	private bool NoAlertMsg;

	private void Start()
	{
		isShow = false;
	}

	private void Update()
    {

    }

	public void ShowBtnBack(bool noAlertMsg =false)
	{
		gameObject.SetActive(true);
		 NoAlertMsg= noAlertMsg;
		isShow = true;
	}

	public void ShowBtnBack(Action actionBack, Action actionReset, bool noAlertMsg = false, Action<GameObject> actionCustom = null)
	{
		gameObject.SetActive(true);
		ActionBack = actionBack;
		ActionReset = actionReset;
		NoAlertMsg = noAlertMsg;
		isShow = true;
		if (actionCustom != null)
        {
			actionCustom(gameObject);
        }
	}

	public void SetBtnBackCustom(Action<GameObject> actionCustom)
    {
		if (actionCustom != null)
        {
			actionCustom(gameObject);
        }
    }


	public void HideBtnBack()
	{
		gameObject.SetActive(false);
		isShow = false;
	}
	public void HideBtnBackNoStatus()
	{
		gameObject.SetActive(false);
	}

	public bool GetIsShowStatus()
	{
		return isShow;
	}

	public void ClickBtnBack()
	{
		if (NoAlertMsg)
		{
			HideBtnBack();
			if (ActionBack != null)
			{
				ActionBack();
			}
		}
		else
		{
			if (ActionReset!=null)
            {
				// Time stays frozen until a GameBackPanel button sets timeScale back to 1.
				Time.timeScale = 0;
				Messenger.Broadcast(MsgConst.PauseVideo);
				GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Level/PanelBack")).gameObject;
				obj.transform.parent = GameManager.Instance.transform;
				RectTransform rt = obj.GetComponent<RectTransform>();
				// Zero offsets stretch the panel over its GameManager parent.
				rt.offsetMin = new Vector2(0, 0);
				rt.offsetMax = new Vector2(0, 0);
				rt.localScale = new Vector3(1, 1, 1);
				GameBackPanel script = obj.GetComponent<GameBackPanel>();
				script.ActionBack = ActionBack;
				script.ActionReset = ActionReset;
			}
            else
            {
				GameManager.Instance.ShowConfirmBox("确定要退出吗？", () =>
				{
					HideBtnBack();
					if (ActionBack != null)
					{
						ActionBack();
					}
				}, null, TextAnchor.MiddleCenter);

			}
		}
	}
}
