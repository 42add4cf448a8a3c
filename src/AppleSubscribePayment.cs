/*
 * Verifies Apple subscription purchases and restores with the server. A success callback passes a
 * message of receipts joined by "&&&". GetPayParam splits it into receiptsList, and a coroutine
 * run on GameManager.Instance sends that list to OrderDal.CheckAppleSubscribePay. The purchase
 * path waits three seconds before each check and retries until a VIP record comes back or the
 * retry limit is passed, while the restore path checks once and reports the result. When the
 * returned record belongs to the current Membership user, its VIP info is stored and
 * ActionPaySuccess fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 苹果订阅支付.
/// </summary>
public class AppleSubscribePayment : MonoBehaviour
{

    public string BuyProductIds;        //下单时送到Apple的productIds,多个以逗号（,）连接

    //支付成功的回调方法
    public Action ActionPaySuccess;

    private OrderDal dal;               //订单DAL
    private OrderInfo orderInfo;        //苹果支付订单信息

    /// <summary>
    /// Receipts from the latest callback; GetPayParam clears and refills it, and both the purchase
    /// and restore checks send it unchanged.
    /// </summary>
    private IList<string> receiptsList; //收据信息

    /// <summary>
    /// Retries done by CheckSubscribePayForServer; reset to 0 on each purchase callback and raised
    /// after each check that returns no VIP record.
    /// </summary>
    private int checkNum;   //检验次数

    /// <summary>
    /// Only overwritten by a non-empty server message, so ShowSubscribePayFail shows the latest
    /// non-empty one seen.
    /// </summary>
    private string errorMsg;    //验证之后返回的错误信息


    // Use this for initialization
    public AppleSubscribePayment()
    {
        dal = new OrderDal();
        receiptsList = new List<string>();
    }

    //开始购买
    public void Pay(int month)
    {
        var userId = Membership.GetInstance().UserId;
    }

    //提示一些错误信息
    void ShowPayErrMsg(bool isOk, string msg)
    {
        // With isOk true, a message appears only when no order info is held; otherwise it shows
        // the failure reason, or a generic failure text when msg is empty.
        if (isOk)
        {
            if (orderInfo == null)
            {
                GameManager.Instance.ShowMsg("获取支付订单信息失败");
            }
        }
        else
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
    }

    /// <summary>
    /// IOS订阅支付回调
    /// </summary>
    /// <param name="msg"></param>
    public void SubscribePaySuccessCallback(string msg)
    {
        Debug.Log("SubscribePaySuccessCallback,msg=" + msg);
        //线检验支付信息
        GameManager.Instance.ShowLoading("验证支付信息");

        // Receipts must be parsed before the coroutine starts, since the check reads receiptsList.
        GetPayParam(msg);

        // The counter is reset so each purchase gets the full set of checks; the coroutine runs on
        // GameManager.Instance, so its lifetime follows that object rather than this component.
        checkNum = 0;
        GameManager.Instance.StartCoroutine(CheckSubscribePayForServer());
    }

    //获取支付参数
    void GetPayParam(string msg)
    {
        receiptsList.Clear();

        // msg must not be null. Empty pieces are dropped, so "A&&&&&&B&&&" yields two receipts, A
        // and B.
        string[] strList = msg.Split(new string[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries);
        if (strList != null && strList.Length > 0)
        {
            for (int i = 0; i < strList.Length; i++)
            {
                string str = strList[i];
                receiptsList.Add(str);
            }
        }
    }

    public void SubscribePayFailCallback(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            GameManager.Instance.ShowMsg(msg, null, TextAnchor.MiddleLeft);
        }

        ReleaseSubscribePay();
    }

    //清空订阅信息 
    public void ReleaseSubscribePay()
    {
    }

    //验证账单的结果
    private IEnumerator CheckSubscribePayForServer()
    {
        // Checks run with checkNum 0, 1, 2 and 3, each after a 3-second wait, so at most four
        // server checks happen; a start with checkNum 4 shows the failure instead.
        if (checkNum > 3)
        {
            //连接支付中心3次获取不到验证信息
            ShowSubscribePayFail();
            yield break;
        }

        yield return new WaitForSeconds(3f);

        //检验账单
        yield return dal.CheckAppleSubscribePay(receiptsList, (isOk, errMsg, vipInfo) =>
        {
            if (!string.IsNullOrEmpty(errMsg))
            {
                errorMsg = errMsg;
            }

            // A non-null vipInfo ends the retries whatever isOk is. VIP data and ActionPaySuccess
            // are applied only when the record's user id matches the signed-in user, but loading
            // is hidden and the flow is closed either way.
            if (vipInfo != null)
            {
                if (Membership.Instance.UserId == vipInfo.UserId)
                {
                    Membership.Instance.SetGameVipInfo(vipInfo);

                    if (ActionPaySuccess != null)
                    {
                        ActionPaySuccess();
                    }
                }

                //账单检验成功，成功购买
                GameManager.Instance.HideLoading();

                FinishSubscribePay();
                ReleaseSubscribePay();
            }
            else
            {
                //账单检验失败，继续检验一下
                checkNum++;
                // Each retry is a new coroutine started from inside the callback rather than a
                // loop, so checkNum is what carries the count between them.
                GameManager.Instance.StartCoroutine(CheckSubscribePayForServer());
            }
        });

    }

    void ShowSubscribePayFail()
    {
        //账单检验失败
        GameManager.Instance.HideLoading();

        if (string.IsNullOrEmpty(errorMsg))
        {
            GameManager.Instance.ShowMsg("获取服务器支付验证失败，请联系客服人员。", null, TextAnchor.MiddleLeft);
        }
        else
        {
            GameManager.Instance.ShowMsg(errorMsg, null, TextAnchor.MiddleLeft);
        }
        ReleaseSubscribePay();
    }


    //恢复购买
    public void RestorePay()
    {
        Debug.Log("只有iOS才提供苹果恢复购买");
    }

    //恢复购买成功的回调
    public void RestorePaySuccessCallback(string msg)
    {
        GameManager.Instance.ShowLoading("验证恢复购买信息");

        GetPayParam(msg);

        GameManager.Instance.StartCoroutine(CheckRestoreForServer());

    }

    /// <summary>
    /// A single check with no wait or retry; loading is hidden at the start of the callback for
    /// every outcome.
    /// </summary>
    private IEnumerator CheckRestoreForServer()
    {
        yield return dal.CheckAppleSubscribePay(receiptsList, (isOk, errMsg, vipInfo) =>
        {
            GameManager.Instance.HideLoading();

            if (isOk)
            {
                if (vipInfo != null)
                {
                    if (Membership.Instance.UserId == vipInfo.UserId)
                    {
                        // A matching user without an active GameVip gets a message but no VIP
                        // update and no ActionPaySuccess.
                        if (!vipInfo.GameVip)
                        {
                            GameManager.Instance.ShowMsg("恢复购买操作成功，但您不是VIP会员或VIP已过期");
                        }
                        else
                        {
                            GameManager.Instance.ShowMsg("恢复购买操作成功");

                            Membership.Instance.SetGameVipInfo(vipInfo);

                            if (ActionPaySuccess != null)
                            {
                                ActionPaySuccess();
                            }
                        }
                    }
                    else
                    {
                        GameManager.Instance.ShowMsg("没有找到您的购买记录");
                    }

                    // Reached for any non-null record, including one that belongs to a different
                    // user.
                    FinishSubscribePay();
                }
                else
                {
                    GameManager.Instance.ShowMsg("没有找到您的购买记录");
                }
            }
            else if (!string.IsNullOrEmpty(errMsg))
            {
                GameManager.Instance.ShowMsg(errMsg);
            }
            else
            {
                GameManager.Instance.ShowMsg("恢复购买请求失败");
            }
            ReleaseSubscribePay();
        });
    }

    private void FinishSubscribePay()
    {
    }

    //检查队列
    public void CheckSubscribeQueue()
    {
    }
}
