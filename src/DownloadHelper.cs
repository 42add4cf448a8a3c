/// <summary>
/// Decides whether a download may start by checking network reachability and two stored
/// preferences, in order. No network fails. Carrier data with downloads switched off fails. Carrier
/// data with parental checking on shows a parental gate at most once per day-of-year. Alerts go to
/// actionAlertMsg when it is given, else to GameManager, and noAlert suppresses both alerts and the
/// gate.
/// </summary>
public class DownloadHelper
{
    public static bool CheckPermissions(System.Action<bool> actionParentalgate, System.Action<string> actionAlertMsg = null, bool noAlert = false)
    {
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            if (!noAlert)
            {
                string msg = AppConst.NoNetworkAlertMsg;
                if (actionAlertMsg != null)
                {
                    actionAlertMsg(msg);
                }
                else
                {
                    GameManager.Instance.ShowNetworkAlert(msg);
                }
            }
            return false;
        }

        // A stored value of 0 (switched off in the learning settings) refuses carrier-data downloads. The default of 1 allows them.
        if (UnityEngine.PlayerPrefs.GetInt(UserDefaultKey.Allow4GDownload, 1) == 0 && UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            if (!noAlert)
            {
                string msg = "当前设置为4G网络环境下，不允许下载！";
                if (actionAlertMsg != null)
                {
                    actionAlertMsg(msg);
                }
                else
                {
                    GameManager.Instance.ShowMsg(msg);
                }
            }
            return false;
        }

        if (UnityEngine.PlayerPrefs.GetInt(UserDefaultKey.DownloadCheckByParent, 1) == 1 && UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            int day = System.DateTime.Now.DayOfYear;
            if (ApplicationUtil.AlreadyRemind4GDay != day)
            {
                if (!noAlert)
                    GameManager.Instance.ShowParentalgate(() =>
                    {
                        // The day is recorded only when the gate passes, so a refused gate is
                        // shown again on the next call.
                        ApplicationUtil.AlreadyRemind4GDay = day;
                        actionParentalgate?.Invoke(true);
                    },
                        () =>
                        {
                            actionParentalgate?.Invoke(false);
                        }, "4G环境下载，需要家长验证");
                // False is returned even while the gate is open, so the caller learns the result
                // only through actionParentalgate.
                return false;
            }
        }

        // Reached on non-carrier networks, or once today's gate has passed.
        return true;
    }
}
