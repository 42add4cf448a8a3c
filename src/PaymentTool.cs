/*
 * Reports payment errors and polls the server until a third-party order is confirmed.
 * CheckPaymentStatus registers the order in dicCheckOrder and starts CheckOrderForServer on
 * GameManager. That coroutine waits three seconds per attempt and restarts itself while the server
 * returns no membership info. A confirmed status updates Membership and runs the success callback
 * passed to the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 支付工具类
/// </summary>
public class PaymentTool
{
    /// <summary>
    /// Entries are created at zero and are never removed, so a repeated order id keeps its earlier
    /// count.
    /// </summary>
    Dictionary<string, int> dicCheckOrder;   // 当前档位支付时不同的订单，key:orderid;value:检测次数
    OrderDal dal;
    System.Action actionPaySucess;

    public PaymentTool(OrderDal orderDal, System.Action actionPaySucess)
    {
        dicCheckOrder = new Dictionary<string, int>();
        dal = orderDal;
        this.actionPaySucess = actionPaySucess;
    }

    public void ShowPayErrMsg(bool isOk, string msg, OrderInfo orderInfo)
    {
        // With isOk true, a message appears only when orderInfo is null; a valid order shows
        // nothing.
        if (isOk)
        {
            if (orderInfo == null)
            {
                GameManager.Instance.ShowMsg("获取支付订单信息失败", null, TextAnchor.MiddleCenter);
                return;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(msg))
            {
                GameManager.Instance.ShowMsg("支付失败,原因：" + msg, null, TextAnchor.MiddleLeft);
                return;
            }
            else
            {
                GameManager.Instance.ShowMsg("支付失败", null, TextAnchor.MiddleCenter);
                return;
            }
        }
    }

    /// <summary>
    /// 三方付款流程
    /// </summary>
    /// <param name="orderInfo">Order info.</param>
    public void CheckPaymentStatus(OrderInfo orderInfo)
    {
        GameManager.Instance.ShowLoading("验证支付状态");
        if (!dicCheckOrder.ContainsKey(orderInfo.OrderId))
            dicCheckOrder.Add(orderInfo.OrderId, 0);
        GameManager.Instance.StartCoroutine(CheckOrderForServer(orderInfo));
    }

	/// <summary>
	/// 检查订单和状态
	/// </summary>
	/// <returns>The order for server.</returns>
	/// <param name="orderInfo">Order info.</param>
	IEnumerator CheckOrderForServer(OrderInfo orderInfo){
		// The order id stays in PlayerPrefs until the server returns membership info, which clears
		// it.
		PlayerPrefs.SetString (UserDefaultKey.CheckOrderForServer, orderInfo.OrderId);
		int checkNum;
		if (dicCheckOrder.ContainsKey (orderInfo.OrderId)) {
			checkNum = dicCheckOrder [orderInfo.OrderId];
		} else {
			yield break;
		}

		// Counts 0 through 3 each allow a query, so the server is asked four times. The fifth
		// call, with count 4, gives up with the contact-support message.
		if (checkNum > 3) {
			GameManager.Instance.HideLoading ();
			GameManager.Instance.ShowMsg ("获取服务器支付验证失败，请联系客服人员。", null, TextAnchor.MiddleLeft);
			yield break;
		}

        yield return new WaitForSeconds (3);
        yield return dal.CheckOrderStatus(orderInfo.OrderId, (isOk, errMsg, vipInfo) =>
		{
			// Any returned vipInfo ends the polling; only Status 1 counts as success.
			if(vipInfo != null){
                PlayerPrefs.SetString (UserDefaultKey.CheckOrderForServer, "");
				GameManager.Instance.HideLoading();
				if(vipInfo.Status == 1){
					Membership.GetInstance ().SetGameVipInfo (vipInfo);
					ShowSucessPay ();
				}else{
					GameManager.Instance.ShowMsg ("获取服务器支付验证失败，请联系客服人员。", null, TextAnchor.MiddleLeft);
				}
			} else {
				// No info yet: store the raised count and start a fresh coroutine, which waits
				// another three seconds.
				checkNum = checkNum + 1;
                dicCheckOrder [orderInfo.OrderId] = checkNum;
				GameManager.Instance.StartCoroutine(CheckOrderForServer(orderInfo));
			}
        });
    }

    /// <summary>
    /// 显示支付成功提示
    /// </summary>
    private void ShowSucessPay()
    {
        if (actionPaySucess != null)
        {
            actionPaySucess();
        }
    }
}
