/*
 * Drives the VIP, gift and activity-list scenes of a running game session by taps, typed text,
 * direct method clicks and waits, and checks what the screen, the server stub and the recorded
 * platform calls show afterwards. Each test opens a fresh session through Start, which signs in as
 * a guest and loads a scene. The small helpers find scene objects or filter the recorded calls,
 * requests and statistics at the moment they are called. Static state is shared between tests
 * (AndroidSide settings, PlayerPrefs, the stub's price table), and several tests change it and put
 * it back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>VipScene and its payments, GiftScene and ActivityListScene.</summary>
    public class VipTests
    {
        /// <summary>A fresh program signed in as a guest, then the given scene.</summary>
        static Session Start(string scene = "VipScene")
        {
            // SignIn must leave the session on MainScene before the test switches scenes, so a
            // failed sign-in stops the test here and not in the scene under test.
            var s = new Session().SignIn();
            Assert.Equal("MainScene", s.Scene);
            s.Do("scene " + scene);
            // Gives the new scene one second of game time for its startup requests before the test
            // reads the screen.
            s.Do("wait 1");
            return s;
        }

        /// <summary>
        /// These helpers look objects up by name on every use, so they follow the objects a scene
        /// reload creates and never keep a destroyed one.
        /// </summary>
        static int Uid { get { return Membership.GetInstance().UserId; } }
        static string Msg { get { return GameObject.Find("GameManager").transform.Find("PanelMessage/textMsg").GetComponent<Text>().text; } }
        static VipOpenControl Vip { get { return GameObject.Find("VipOpenControl").GetComponent<VipOpenControl>(); } }
        /// <summary>
        /// Keeps the recorded platform calls to one method name and joins each call's arguments
        /// with "|". For example, arguments 2, an order id, a user id and 19800 become
        /// "2|id|uid|19800", the form the assertions compare against.
        /// </summary>
        static string[] Calls(string method) { return AndroidSide.Calls.Where(c => c.Method == method).Select(c => string.Join("|", c.Args)).ToArray(); }
        /// <summary>
        /// The statistics list is read under a lock on the list itself, and ToArray copies the
        /// matches out before the lock is released.
        /// </summary>
        static string[] Stats(Session s, string path) { lock (s.Runner.Server.Stats) return s.Runner.Server.Stats.Where(x => x.StartsWith(path)).ToArray(); }
        static Transform Items() { return GameObject.Find("VipActivityList").GetComponent<VipActivityList>().activityList.content; }

        /// <summary>The guest binds a mobile through the dialog a purchase opens (captcha from the server's SMS).</summary>
        static void Bind(Session s, string mobile = "13800001111")
        {
            s.Do("tap btnBuyLeft");
            // A guest without a mobile gets this bind dialog in place of the payment screen. The
            // object name is written exactly as the code spells it.
            Assert.NotNull(GameObject.Find("BindngPhone(Clone)"));
            s.Do("type inputMobile " + mobile);
            s.Do("tap btnCode");
            // The captcha comes from the stub's LastCaptcha, which the preceding btnCode tap
            // filled through the stub's SMS.
            s.Do("type inputCaptcha " + s.Runner.Server.LastCaptcha);
            s.Do("tap btnBind");
            Assert.Equal("绑定成功", Msg);
        }

        // ---- one test a job ----

        [Fact]
        public void VipPageShowsCheckoutPricesAndWritesVipState()
        {
            using (var s = Start())
            {
                // Both prices come from the server stub's checkout data: 30 on the left product,
                // 198 on the right.
                Assert.Contains("VipOpenControl/priceLeft: 30", s.Screen);
                Assert.Contains("VipOpenControl/priceRight: 198", s.Screen);
                Assert.Contains("priceTipLeft: 月度会员", s.Screen);
                Assert.False(Membership.GetInstance().Vip);
                Assert.True(Vip.commodityBottom.activeSelf);
                // The invite banner shows for a non-member while the setting (the server's) enables it.
                Assert.True(Vip.imgLinkTop.gameObject.activeSelf);
                // Turning the invite setting off and reloading hides the banner. The setting is
                // set back to 1 at once because the later checks in this test expect it on.
                PlayerPrefs.SetInt(UserDefaultKey.EnableInvite, 0);
                s.Do("scene VipScene");
                Assert.False(Vip.imgLinkTop.gameObject.activeSelf);
                PlayerPrefs.SetInt(UserDefaultKey.EnableInvite, 1);
                // A member (the server's word) gets the member panel, no banner and no purchase section.
                s.Runner.Server.SetVip(Uid, true);
                // The VIP type is set on the stub's user record, and after the reload the page
                // copies it into the GameVipType preference.
                s.Runner.Server.FindUser(Uid).VipType = "permanent";
                s.Do("scene VipScene");
                Assert.True(Membership.GetInstance().Vip);
                Assert.True(Vip.permanentOpened.activeSelf);
                Assert.False(Vip.commodityBottom.activeSelf);
                Assert.False(Vip.imgLinkTop.gameObject.activeSelf);
                Assert.Equal("permanent", PlayerPrefs.GetString(UserDefaultKey.GameVipType));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void AndroidPaymentsFailUnlessPaidThenPaidOrderMakesVip()
        {
            using (var s = Start())
            {
                // Binding a mobile first is needed because a guest without one never reaches the
                // payment screen.
                Bind(s);
                s.Do("tap btnBuyLeft");
                Assert.Contains("Payment/textPrice: 支付 ￥ 30", s.Screen);
                AndroidSide.InstalledApps.Remove("Wechat");
                // The app is removed only for this one tap, and the finally block puts it back
                // even if the tap throws, so later steps and tests still see it installed.
                try { s.Do("tap btnPay"); } finally { AndroidSide.InstalledApps.Add("Wechat"); }
                Assert.Equal("未检测到微信客户端，请先安装", Msg);
                // When the app is missing, the pay tap stops before any order is created.
                Assert.Null(s.Runner.Server.LastOrder);
                s.Do("tap btnPay");
                s.Do("wait 1");
                Assert.Equal("支付失败", Msg);
                // An order is made with payment "wechat", but the billing result stays false, so
                // the payment fails after the order exists.
                Assert.Equal("wechat", s.Runner.Server.LastOrder.Payment);
                Assert.Single(Calls("createWxPay"));
                s.Do("tap btnAlipay");
                s.Do("tap btnPay");
                s.Do("wait 1");
                Assert.Equal("支付失败", Msg);
                Assert.Equal("ali", s.Runner.Server.LastOrder.Payment);
                // The QR code: drawn by ZXing from the order's image url; the check polls the unpaid order, then gives up.
                s.Do("tap btnScanWechat");
                s.Do("tap btnPay");
                Image qr = GameObject.Find("PaymentScan(Clone)").GetComponent<PaymentScanWechat>().imgQrcode;
                // A blank image would have no pixel with a zero red channel, so finding one shows
                // a code was drawn into the sprite.
                Assert.Contains(qr.sprite.texture.GetPixels32(), p => p.r == 0);
                s.Do("tap btnCheckPay");
                s.Do("wait 14");
                Assert.Equal("获取服务器支付验证失败，请联系客服人员。", Msg);
                // During the 14-second wait the unpaid order is polled exactly four times before
                // the failure message appears.
                Assert.Equal(4, Session.Requests("v1/order/paid"));
                Assert.False(Membership.GetInstance().Vip);
                // Paid: the billing says so (the test's call), the server confirms the order (the test's call).
                AndroidSide.PayResultForTests = true;
                s.Do("tap btnWeixin");
                s.Do("tap btnPay");
                s.Runner.Server.SetPaid(s.Runner.Server.LastOrder.Id);
                s.Do("wait 4");
                Assert.True(Membership.GetInstance().Vip);
                Assert.Contains("Payment/textPrice: 完成", s.Screen);
                Assert.True(Vip.monthOpened.activeSelf);
                // Once paid, the button only closes the payment screen.
                int orders = s.Runner.Server.Orders.Count;
                s.Do("tap btnPay");
                Assert.Equal(orders, s.Runner.Server.Orders.Count);
                Assert.False(GameObject.Find("VipOpenControl").transform.Find("canvas/Payment").gameObject.activeSelf);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void XiaomiChannelPaysThroughXiaomiApiCall()
        {
            // The channel tag and callback delay are static and shared by all tests, so both are
            // saved here and restored in the outer finally.
            string tag = AndroidSide.ChannelTag; float delay = AndroidSide.CallbackDelay;
            try
            {
                using (var s = Start())
                {
                    AndroidSide.ChannelTag = "Xiaomi";
                    Bind(s);
                    s.Do("tap btnBuyRight");
                    s.Do("wait 1");
                    // The last argument is the price in hundredths: 198 × 100 = 19800 for the
                    // right product. The order id and user id sit between the leading 2 and the
                    // price.
                    Assert.Equal("2|" + s.Runner.Server.LastOrder.Id + "|" + Uid + "|19800", Calls("XiaomiApiCall").Single());
                    Assert.Equal("xiaomi", s.Runner.Server.LastOrder.Payment);
                    Assert.Equal("支付失败", Msg);
                    // On this channel the game calls the channel's API directly, and no payment
                    // screen is opened.
                    Assert.Null(GameObject.Find("Payment"));
                    // A price with cents (the server's) reaches the channel in whole hundredths.
                    double[] prices = (double[])typeof(GameServer.ServerStub).GetField("Prices", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                    prices[1] = 9.9;
                    // Index 1 holds the left product's price, 30. It is set to 9.9 only for one
                    // reload and purchase, and the finally block restores 30.
                    try { s.Do("scene VipScene"); s.Do("wait 1"); s.Do("tap btnBuyLeft"); s.Do("wait 1"); } finally { prices[1] = 30; }
                    // 9.9 becomes 990 hundredths, so the price reaches the channel as whole
                    // hundredths with no fraction.
                    Assert.EndsWith("|990", Calls("XiaomiApiCall").Last());
                    AndroidSide.PayResultForTests = true;
                    // A two-second callback delay leaves time to mark the order paid on the stub
                    // before the channel's result arrives.
                    AndroidSide.CallbackDelay = 2;
                    s.Do("tap btnBuyLeft");
                    s.Runner.Server.SetPaid(s.Runner.Server.LastOrder.Id);
                    s.Do("wait 2");
                    Assert.True(Membership.GetInstance().Vip);
                    Assert.True(Vip.monthOpened.activeSelf);
                    Assert.Empty(s.Errors);
                }
            }
            finally { AndroidSide.ChannelTag = tag; AndroidSide.CallbackDelay = delay; }
        }

        [Fact]
        public void GuestWithoutMobileBindsOneBeforePaying()
        {
            using (var s = Start())
            {
                s.Do("tap btnBuyLeft");
                // Without a bound mobile, tapping buy opens the bind dialog and not the payment
                // screen.
                Assert.Null(GameObject.Find("Payment"));
                s.Do("tap btnCode");
                // The code button first checks for an empty mobile and shows the
                // server-independent prompt without sending anything.
                Assert.Equal("请输入手机号码", Msg);
                s.Do("type inputMobile 13800002222");
                s.Do("tap btnCode");
                // Once a code is sent, the countdown starts from 59 seconds.
                Assert.Contains("textCountdown: 59s", s.Screen);
                s.Do("tap btnBind");
                Assert.Equal("请输入手机验证码", Msg);
                // "0" is a captcha the stub rejects, so the bind fails with the server's error and
                // the dialog stays open.
                s.Do("type inputCaptcha 0");
                s.Do("tap btnBind");
                Assert.Equal("验证码错误", Msg);
                s.Do("type inputCaptcha " + s.Runner.Server.LastCaptcha);
                s.Do("tap btnBind");
                Assert.Equal("绑定成功", Msg);
                Assert.Null(GameObject.Find("BindngPhone(Clone)"));
                // The stub's user record now carries the bound mobile, and the next buy tap
                // reaches the payment screen.
                Assert.Equal("13800002222", s.Runner.Server.FindUser(Uid).Mobile);
                s.Do("tap btnBuyLeft");
                Assert.NotNull(GameObject.Find("Payment"));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void ExchangeCodeUpdatesPageOrGivesServerMessage()
        {
            using (var s = Start())
            {
                s.Do("tap btnExchangeCode");
                s.Do("tap btnFinish");
                // An empty code is caught on the client. "nope" is sent and the server's reason is
                // shown.
                Assert.Equal("请输入兑换码", Msg);
                s.Do("type textInputField nope");
                s.Do("tap btnFinish");
                Assert.Equal("使用兑换码失败,原因：兑换码无效", Msg);
                s.Do("type textInputField math2024");
                s.Do("tap btnFinish");
                // A valid discount code reloads the page with the new left price, 10 in place of
                // 30, closes the code dialog and opens the success dialog.
                Assert.Contains("VipOpenControl/priceLeft: 10", s.Screen);
                Assert.NotNull(GameObject.Find("ExchangeSuccess(Clone)"));
                Assert.Null(GameObject.Find("ExchangeCode(Clone)"));
                // A member is asked before a VIP code overwrites the membership.
                s.Runner.Server.AddCoupon("VIP30", 30);
                s.Runner.Server.SetVip(Uid, true);
                s.Do("tap btnExchangeCode");
                s.Do("type textInputField vip30");
                s.Do("tap btnFinish");
                // A VIP code used by a member first shows a confirm box and keeps the code dialog
                // open until it is answered.
                Assert.Contains("兑换后将覆盖当前会员", s.Screen);
                Assert.NotNull(GameObject.Find("ExchangeCode(Clone)"));
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // Confirming resends the coupon request with is_cover=1, the flag that allows the
                // current membership to be overwritten.
                Assert.Contains("is_cover=1", UnityWebRequest.Requested.Last(u => u.Contains("v1/coupon/use")));
                Assert.Null(GameObject.Find("ExchangeCode(Clone)"));
                Assert.True(Membership.GetInstance().Vip);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void NoticeServiceAndBackThroughRetentionDialog()
        {
            using (var s = Start())
            {
                s.Do("tap btnWhattobuy");
                Assert.NotNull(GameObject.Find("PaymentNotice(Clone)"));
                s.Do("tap btnNoticeClose");
                Assert.Null(GameObject.Find("PaymentNotice(Clone)"));
                // An ampersand in the nickname would split the query unless it is escaped. Parsing
                // the web view's URL back must return the whole "Tom & Jerry".
                Membership.GetInstance().Nickname = "Tom & Jerry";
                s.Do("tap btnService");
                string url = GameObject.Find("SettingWebService(Clone)").GetComponent<UISettingWebService>().webView.Url;
                Assert.Equal("Tom & Jerry", System.Web.HttpUtility.ParseQueryString(new Uri(url).Query)["nickname"]);
                // With the dialog enabled (the server's setting) a non-member is asked first: nothing picked shakes, a pick sends feedback and leaves.
                PlayerPrefs.SetInt(UserDefaultKey.IsShowGuide, 1);
                s.Do("scene VipScene");
                s.Do("tap btnBack");
                VipDialogCloseTip tip = GameObject.Find("VipCloseTip(Clone)").GetComponent<VipDialogCloseTip>();
                // The confirm tap settles for 0.1 instead of the default 0.5, so the shake is
                // checked while it is still enabled. The default is restored right after the tap.
                s.Runner.Settings.Settle = 0.1f;
                s.Do("tap imgBtnConfirm");
                s.Runner.Settings.Settle = 0.5f;
                Assert.True(tip.checkPriceOff.GetComponent<ObjectShake>().isEnable);
                Assert.Equal("VipScene", s.Scene);
                // Checkbox argument 3 turns on checkProductOn. The feedback that follows carries
                // type=2.
                s.Do("click VipDialogCloseTip.ClickCheckBox 3");
                Assert.True(tip.checkProductOn.gameObject.activeSelf);
                s.Do("tap imgBtnConfirm");
                s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                // Exactly one app-feedback statistic with type=2 is recorded for the pick.
                Assert.Single(Stats(s, "v1/stats/app-feedback"), x => x.Contains("type=2"));
                // The pick (2: product) is shown once on the map; its button opens the mini program.
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.IsShowVipDialogCheck));
                s.Do("tap imgBtnConfirm");
                Assert.Single(Calls("WXLaunchMiniProgram"));
                s.Do("tap imgBtnClose");
                Assert.Null(GameObject.Find("VipProduct(Clone)"));
                // Without the dialog, back goes straight to the map.
                PlayerPrefs.SetInt(UserDefaultKey.DialogEnable, 0);
                s.Do("scene VipScene");
                s.Do("tap btnBack");
                s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void AppleCallbacksCheckReceiptsWithServer()
        {
            using (var s = Start())
            {
                // With no order paid, the subscription check is sent four times during the
                // 16-second wait, and then the failure message is shown.
                s.Do("click VipOpenControl.SubscribePaySuccessCallback r1&&&r2");
                s.Do("wait 16");
                Assert.Equal("订阅校验失败", Msg);
                Assert.Equal(4, Session.Requests("v1/order/apple-subscribe"));
                s.Do("click VipOpenControl.ApplePaySuccessCallback receipt");
                // Without any order, the receipt callback gives its empty-order message and sends
                // no check.
                Assert.Equal("订单号为空，检测失败！", Msg);
                // With an order (as the iOS payment screen makes one) the receipt is checked; unpaid twice, then the server's message.
                ApplePayment.GetInstance().Pay(false);
                s.Do("wait 1");
                Assert.Equal("apple", s.Runner.Server.LastOrder.Payment);
                s.Do("click VipOpenControl.ApplePaySuccessCallback receipt");
                s.Do("wait 8");
                Assert.Equal("支付校验失败", Msg);
                // The unpaid receipt is checked twice within eight seconds, and then the failure
                // message is shown.
                Assert.Equal(2, Session.Requests("v1/order/apple-receipt"));
                Assert.False(Membership.GetInstance().Vip);
                ApplePayment.GetInstance().Pay(false);
                s.Do("wait 1");
                // The second order is marked paid before its receipt arrives, so the first check
                // succeeds and makes the user a member.
                s.Runner.Server.SetPaid(s.Runner.Server.LastOrder.Id);
                s.Do("click VipOpenControl.ApplePaySuccessCallback receipt2");
                s.Do("wait 4");
                Assert.True(Membership.GetInstance().Vip);
                // Only the two Pay calls' checkout requests are expected at this point in the
                // recorded URLs.
                Assert.Equal(2, UnityWebRequest.Requested.Count(u => u.Contains("v1/order/checkout")));
                // Both fail callbacks show the text they are given unchanged.
                s.Do("click VipOpenControl.SubscribePayFailCallback 已取消");
                Assert.Equal("已取消", Msg);
                s.Do("click VipOpenControl.ApplePayFailCallback 购买失败");
                Assert.Equal("购买失败", Msg);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void GiftSceneOpensInviteShareImageAndGoesBack()
        {
            using (var s = Start())
            {
                s.Do("tap imgLinkTop");
                s.Do("wait 1");
                Assert.Equal("GiftScene", s.Scene);
                // The invite page URL is the stub's base URL plus the source, the user id, the
                // platform and the application version.
                Assert.Equal(s.Runner.Server.BaseUrl + "invite?from=vip&user_id=" + Uid + "&platform=android&framework_ver=" + Application.version, Calls("ShowX5Webview").Single());
                s.Do("click GiftCtl.AndroidGotoShare 0");
                // Sharing before the page has passed the user id gives a load error, and nothing
                // is shared.
                Assert.Equal("邀请信息不完整", Calls("WebShowLoadError").Single());
                s.Do("click GiftCtl.AndroidGetUid " + Uid);
                Directory.CreateDirectory(Application.persistentDataPath + "/GameShare");
                File.WriteAllBytes(Application.persistentDataPath + "/GameShare/gift.png", new byte[1 << 16]);   // an older, larger picture
                // After AndroidGetUid, sharing writes the picture over the larger file placed
                // there earlier.
                s.Do("click GiftCtl.AndroidGotoShare 1");
                s.Do("wait 2");
                string png = Application.persistentDataPath + "/GameShare/gift.png";
                Assert.True(File.Exists(png));
                Assert.Equal(new byte[] { 0xAE, 0x42, 0x60, 0x82 }, File.ReadAllBytes(png)[^4..]);   // the new PNG's end is the file's end
                // The share call gets 2 followed by the written picture's path, and the share
                // loading view is closed once.
                Assert.StartsWith("2|" + png, Calls("weChatShare").Single());
                Assert.Single(Calls("CloseShareLoading"));
                s.Do("click GiftCtl.GoBack 0");
                s.Do("wait 1");
                Assert.Equal("VipScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void ActivityListFiltersOpensAndRetries()
        {
            using (var s = Start("ActivityListScene"))
            {
                // A non-member sees the "always" and "default" activities.
                Assert.Equal(2, Items().childCount);
                s.Do("tap 0");
                // The first item opens a mini program and records a click statistic for activity
                // 1.
                Assert.Equal("gh_activity|pages/activity/index", Calls("WXLaunchMiniProgram").Single());
                Assert.Single(Stats(s, "v1/stats/activity-click"), x => x.Contains("activity_id=1"));
                s.Do("tap 1");
                s.Do("wait 1");
                Assert.Equal("GiftScene", s.Scene);
                // The second item opens GiftScene with the web view on activity 3. GoBack returns
                // to the list.
                Assert.Equal(s.Runner.Server.BaseUrl + "activity/3", Calls("ShowX5Webview").Last());
                s.Do("click GiftCtl.GoBack 0");
                s.Do("wait 1");
                Assert.Equal("ActivityListScene", s.Scene);
                // A member (written from the VIP page's checkout) sees the members' one instead; a failed list offers a retry.
                s.Runner.Server.SetVip(Uid, true);
                s.Do("scene VipScene");
                // The port is kept so the restarted server answers at the same base URL the game
                // already uses.
                int port = new Uri(s.Runner.Server.BaseUrl).Port;
                s.Runner.Server.Stop();
                s.Do("scene ActivityListScene");
                Assert.Contains("是否重试?", s.Screen);
                // While the server is stopped the list request fails, so the retry box appears and
                // the list stays empty.
                Assert.Equal(0, Items().childCount);
                s.Runner.Server.Start(port);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // Confirming the retry reloads the list from the restarted server. A member also
                // sees two items, with activity 2 in place of the non-member one.
                Assert.Equal(2, Items().childCount);
                s.Do("tap 1");
                s.Do("wait 1");
                Assert.Equal(s.Runner.Server.BaseUrl + "activity/2", Calls("ShowX5Webview").Last());
                s.Do("click GiftCtl.GoBack 0");
                s.Do("wait 1");
                s.Do("tap btnClose");
                s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void ActivityWithoutLinkDataKeepsTheList()
        {
            // An activity with no link target: the reply item has no link_data object.
            var reply = new JsonDataHelper().GetModelList<ActivityListInfo>(true, "{\"err_code\":0,\"err_msg\":\"\",\"data\":[{\"activity_id\":\"4\",\"show_rule\":\"always\",\"link_type\":\"url\"}]}");
            // A missing link_data object still maps the item, and linkUrl is left as an empty
            // string.
            Assert.Equal("4", reply.Data.Single().activityId);
            Assert.Equal("", reply.Data.Single().linkUrl);
        }
    }
}
