// Stands in for the app's Android side (its activity and the SDKs behind it: sign-in, billing, share, web view, store, photo picker): answers each Java method the code calls by name and calls back through UnitySendMessage as the Java side would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidSide
    {
        internal const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

        // ---- settings of the device and its build ----
        /// <summary>The build's channel tag (GetUmConfigTag).</summary>
        public static string ChannelTag = "LanbetroMath";
        /// <summary>Apps that IsInstalled finds on the device.</summary>
        public static readonly HashSet<string> InstalledApps = new HashSet<string> { "Wechat", "AlipayPay" };
        /// <summary>Whether one-tap mobile sign-in can run (CheckEnvAvailable), and the token it gives.</summary>
        public static bool OneLoginAvailable = true;
        public static string OneLoginToken = "test-one-login-token";
        /// <summary>The test identities the sign-in SDKs answer with ("key=value" pairs joined by commas, as the sns login takes them).</summary>
        public static string WechatIdentity = "openid=test-wechat-openid,unionid=test-wechat-unionid,nickname=WeChat Tester";
        public static string QQIdentity = "openid=test-qq-openid,nickname=QQ Tester";
        public static string XiaomiIdentity = "openid=test-xiaomi-openid,nickname=Xiaomi Tester";
        public static string PushToken = "test-push-token";
        /// <summary>The file the photo window picks; null: a small PNG written under the persistent data folder.</summary>
        public static string PhotoFile;
        /// <summary>Virtual seconds between a call and the Java side's answer through UnitySendMessage.</summary>
        public static float CallbackDelay = 0.5f;
        /// <summary>Objects the Java side sends results to. Payments go to the object the code names "Payment"; a null name means
        /// the receiver is the active object with a component that has the method (the Java side's own name is not known here).</summary>
        public static string PaymentReceiver = "Payment", LoginReceiver, VipReceiver;

        // ---- test hooks ----
        /// <summary>Billing (WeChat, Alipay, Huawei, Oppo, Xiaomi) answers unpaid/failed unless a test sets this; cleared by EngineHost.Reset.</summary>
        public static bool PayResultForTests;
        /// <summary>Every Java method called on the activity, with its arguments as strings; cleared by EngineHost.Reset.</summary>
        public static readonly List<(string Method, string[] Args)> Calls = new List<(string, string[])>();

        static AndroidSide() { EngineHost.ResetStatics += () => { Calls.Clear(); PayResultForTests = false; }; }

        internal static object Call(string method, object[] args)
        {
            string[] a = (args ?? new object[0]).Select(x => x?.ToString()).ToArray();
            Calls.Add((method, a));
            bool paid = PayResultForTests;
            switch (method)
            {
                case "GetUmConfigTag": return ChannelTag;
                case "IsInstalled": return InstalledApps.Contains(a[0]);
                case "GetPushToken": return PushToken;
                case "CheckEnvAvailable": return OneLoginAvailable;
                case "GetOneLoginToken": Later(LoginReceiver, "onClickOneLogin", OneLoginToken); return null;
                case "showWxLogin": Later(LoginReceiver, "LoginWeixinCallBack", WechatIdentity); return null;
                case "showQQLogin": Later(LoginReceiver, "LoginQQCallBack", QQIdentity); return null;
                case "XiaomiApiCall":
                    // [0] "1": sign in; "2": pay a VIP order (order id, user id, amount in cents).
                    if (a[0] == "1") Later(LoginReceiver, "LoginXiaomiCallBack", XiaomiIdentity);
                    else Later(VipReceiver, paid ? "XiaomiPaySuccessCallback" : "XiaomiPayFailCallback", "");
                    return null;
                case "createWxPay": Later(PaymentReceiver, paid ? "WechatPaySuccessCallback" : "WechatPayFailCallback", ""); return null;
                case "CreateAliPlayOder": Later(PaymentReceiver, paid ? "AlipayPaySuccessCallback" : "AlipayPayFailCallback", ""); return null;
                case "createOppoPay": Later(PaymentReceiver, paid ? "OppoPaySuccessCallback" : "OppoPayFailCallback", ""); return null;
                case "HuaweiPayPurchaseIntent":
                    // Paid: the purchase data and its signature joined by "&&&", as the Huawei SDK hands them over.
                    Later(PaymentReceiver, paid ? "HuaweiPaySuccessCallback" : "HuaweiPayFailCallback",
                        paid ? "{\"orderId\":\"" + a[0] + "\",\"productId\":\"" + a[1] + "\",\"purchaseState\":0}&&&test-signature" : "");
                    return null;
                case "ShowPhotoWindow": Later(a[0], a[1], PickPhoto()); return null;
                case "HuaweiPayEnvReady":
                case "ApplicationAuthority":
                case "qqShare":
                case "weChatShare":
                case "WXLaunchMiniProgram":
                case "GoToScore":
                case "ShowX5Webview":
                case "WebShowLoadError":
                case "CloseShareLoading":
                    return null;
            }
            throw new Exception("java.lang.NoSuchMethodError: no non-static method with name='" + method + "' in class " + ActivityClass);
        }

        /// <summary>What the Java side sends when it finds a recommended app installed or removed.</summary>
        public static void ReportInstallStatus(int appType, bool installed)
        {
            UnitySendMessage("GameManager", "BackIsInstallation", (installed ? "1" : "0") + "&" + appType);
        }

        /// <summary>UnityPlayer.UnitySendMessage: the method on the named active object, with one string; a null name finds the receiver by the method.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject go = gameObjectName != null ? GameObject.Find(gameObjectName)
                : Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.isActiveAndEnabled && EngineHost.FindMethod(b.GetType(), methodName, true) != null)?.gameObject;
            if (go == null) { Debug.LogWarning("SendMessage: object " + (gameObjectName ?? "with " + methodName) + " not found!"); return; }
            go.SendMessage(methodName, message);
        }

        static void Later(string gameObjectName, string methodName, string message)
        {
            EngineHost.Delay(CallbackDelay, () => UnitySendMessage(gameObjectName, methodName, message));
        }

        static string PickPhoto()
        {
            if (PhotoFile != null) return PhotoFile;
            string path = Path.Combine(Application.persistentDataPath, "picked_photo.png");
            Directory.CreateDirectory(Application.persistentDataPath);
            // A 1x1 PNG.
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            return path;
        }
    }
}
