/*
 * Runs an in-app purchase from order creation to server verification. Pay asks OrderDal for an
 * order and keeps the returned OrderInfo. When the store reports success, ApplePaySuccessCallback
 * pairs the receipt with that order id and starts CheckApplePayForServer, which asks the server to
 * verify the purchase and retries on failure. The class runs its coroutines through
 * GameManager.Instance, so Pay must complete before the success callback can find an order id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ApplePayment
{
    static ApplePayment _instance;
    public static ApplePayment GetInstance()
    {
        return Instance;
    }

    public static ApplePayment Instance
    {
        get
        {
            // Lazily created on first access; after DestoryInstance the next access builds a new
            // object with an empty order and attempt table.
            if (_instance == null)
            {
                _instance = new ApplePayment();
            }

            return _instance;
        }
    }

    public static void DestoryInstance()
    {
        _instance = null;
    }

    public string BuyProductIds;
    private OrderDal dal;
    private OrderInfo orderInfo;
    private string errorMsg;
    /// <summary>
    /// Verification attempts made so far, keyed by order id; CheckApplePayForServer reads and
    /// increments it.
    /// </summary>
    private Dictionary<string, int> dicCheckOrder;
    private int checkNum;

    public ApplePayment()
    {
        dal = new OrderDal();
        dicCheckOrder = new Dictionary<string, int>();
    }
    private void OnDestroy()
    {
        ReleaseApplePay();
    }
    public void Pay(bool isRestore)
    {
        GameManager.Instance.ShowLoading("正在创建支付订单");
        GameManager.Instance.StartCoroutine(dal.CreateApplePay(4,(isOk,msg,info) =>
        {
            GameManager.Instance.HideLoading();
            if (isOk)
            {
                // The order is stored only when creation succeeded; a failed call keeps the
                // previous orderInfo.
                orderInfo = info;
                if (info!=null)
                {
                    int userId = Membership.GetInstance().UserId;
                }
            }

            ShowPayErrMsg(isOk, msg);
        }));
    }

    public void RestorePay()
    {
        Pay(true);
    }

    void ShowPayErrMsg(bool isOk,string msg)
    {
        if (!isOk)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                GameManager.Instance.ShowMsg("支付失败,原因：" + msg, null, TextAnchor.MiddleLeft);
            }
            else
            {
                GameManager.Instance.ShowMsg("支付失败");
            }
        }
        else
        {
            // Creation can report success yet return no order, which is reported separately from a
            // failed call.
            if(orderInfo==null)
            {
                GameManager.Instance.ShowMsg("获取支付订单信息失败");
            }
        }
    }

    public void ApplePaySuccessCallback(string msg)
    {
        string orderNum = "";
        Debug.Log("支付成功,msg=" + msg);
        GameManager.Instance.ShowLoading("验证支付信息");
        string receipt = msg;
        if (orderInfo != null)
        {
            orderNum = orderInfo.OrderId;
            Debug.Log("orderInfo orderNum=" + orderNum);
        }

        if (string.IsNullOrEmpty(orderNum))
        {
            GameManager.Instance.HideLoading();
            GameManager.Instance.ShowMsg("订单号为空，检测失败！");
            return;
        }

        // An existing count is kept, so a repeated success callback for the same order continues
        // from its earlier attempt count.
        if (!dicCheckOrder.ContainsKey(orderNum))
        {
            dicCheckOrder.Add(orderNum, 0);
        }
        Debug.Log("orderNum=" + orderNum);
        GameManager.Instance.StartCoroutine(CheckApplePayForServer(receipt, orderNum));
    }

    public void ApplePayFailCallback(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);
        }
        ReleaseApplePay();
    }
    public void ReleaseApplePay()
    {
    }

    IEnumerator CheckApplePayForServer(string receipt, string orderId)
    {
        int checkNum;
        string orderNum = "";
        if (!string.IsNullOrEmpty(orderId))
        {
            orderNum = orderId;
            Debug.Log("CheckApplePayStatus orderId=" + orderNum);
        }
        else
        {
            // With an empty orderId this falls back to the stored order.
            orderNum = orderInfo.OrderId;
            Debug.Log("CheckApplePayStatus orderInfo.OrderId=" + orderNum);
        }
        // Orders not registered by ApplePaySuccessCallback end here without any server call.
        if (dicCheckOrder.ContainsKey(orderNum))
        {
            checkNum = dicCheckOrder[orderNum];
        }
        else
        {
            ReleaseApplePay();
            yield break;
        }
        // The count starts at 0, and each failed check adds 1 and restarts this coroutine. Checks
        // therefore run at counts 0 and 1, and count 2 stops with the last server error or a
        // default message. This gives at most two server checks.
        if (checkNum >= 2)
        {
            GameManager.Instance.HideLoading();
            if (!string.IsNullOrEmpty(errorMsg))
            {
                GameManager.Instance.ShowMsg(errorMsg, null, TextAnchor.MiddleLeft);
            }
            else
            {
                GameManager.Instance.ShowMsg("获取服务器支付验证失败，如有问题，请联系客服人员。", null, TextAnchor.MiddleLeft);
            }
            ReleaseApplePay();
            yield break;
        }
        // Each check waits 3 seconds before calling the server.
        yield return new WaitForSeconds(3);
        Debug.Log("CheckApplePayStatus orderNum=" + orderNum);
        yield return dal.CheckApplePayStatus(orderNum, receipt, (isOk, errMsg, isPay, userId) =>
        {
            if (isPay)
            {
                Debug.Log("CheckApplePayStatus orderNum=" + orderNum + ",userId=" + userId);
                int mId = Membership.Instance.UserId;
                // The server's userId is a string, so the local id is compared as text. Vip is
                // granted and the success message is broadcast only on a match, but loading is
                // hidden either way.
                if (mId.ToString() == userId)
                {
                    GameManager.Instance.ShowMsg("支付成功");
                    Membership.GetInstance().Vip = true;
                    Messenger.Broadcast(MsgConst.ApplePaySuccess);
                }
                GameManager.Instance.HideLoading();
                FinishApplePay();
                ReleaseApplePay();
            }
            else
            {
                //单次支付失败
                if(!string.IsNullOrEmpty(errMsg))
                {
                    // Only non-empty server errors replace the saved message, so the message shown
                    // after the final attempt is the latest non-empty one.
                    errorMsg = errMsg;
                }
                checkNum++;
                dicCheckOrder[orderNum] = checkNum;
                GameManager.Instance.StartCoroutine(CheckApplePayForServer(receipt, orderNum));
            }
        });
    }

    void ShowApplePayFail()
    {
        GameManager.Instance.HideLoading();
        GameManager.Instance.ShowMsg("获取服务器支付验证失败，请联系客服人员。", null, TextAnchor.MiddleLeft);
        ReleaseApplePay();
    }
    void FinishApplePay()
    {
    }
}
