/*
 * Tests startup and each way to sign in through a Session on the login scene, with a server stub
 * and AndroidSide recording native calls and sending their answers. Fresh resets the static
 * AndroidSide switches that tests change, and Agreed also accepts the consent dialog. The helpers
 * work on the Screen text dump: Taps reads its "taps:" line, Gate answers the multiplication
 * shown, Captcha fills the mobile form with the code the server sent, RealName completes the
 * real-name step and InMain checks the final state.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 4: the start (GameManager, LoginScene) and every way to sign in.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Read once when the class loads, so Fresh can restore the tag after a test sets another
        /// one.
        /// </summary>
        static readonly string Channel = AndroidSide.ChannelTag;

        /// <summary>A fresh program on the login screen, consent dialog up.</summary>
        static Session Fresh()
        {
            // AndroidSide's switches are static and outlive a session, so every fresh session
            // resets them.
            AndroidSide.ChannelTag = Channel;
            AndroidSide.OneLoginAvailable = true;
            var s = new Session();
            s.Do("wait 0.5");
            return s;
        }

        static Session Agreed() { var s = Fresh(); s.Do("tap btnAgree"); return s; }

        /// <summary>
        /// Takes the first line starting "taps:", drops those 5 characters and splits on commas.
        /// For example, "taps: btnAgree, btnGuest" gives ["btnAgree", "btnGuest"]; throws if no
        /// such line exists.
        /// </summary>
        static string[] Taps(Session s) { return s.Screen.Split('\n').First(l => l.StartsWith("taps:")).Substring(5).Split(',').Select(x => x.Trim()).ToArray(); }

        /// <summary>
        /// Counts across the whole recorded call log, not only the current session's calls.
        /// </summary>
        static int Calls(string method) { return AndroidSide.Calls.Count(c => c.Method == method); }

        /// <summary>Answers the parental gate's question shown on the screen (right or one off).</summary>
        static void Gate(Session s, bool right = true)
        {
            // Both factors are single digits, so the product is at most 81 and fits in two digit
            // taps.
            Match m = Regex.Match(s.Screen, @"textQuestion: (\d)  X  (\d)");
            Assert.True(m.Success, s.Screen);
            // For example, 7 X 8 gives 56 when right and 57 when one off.
            int a = int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value) + (right ? 0 : 1);
            // Tens digit first, then ones; a product below 10 such as 2 X 3 taps 0 then 6.
            s.Do("click ParentalgateUI.OnClickAnswer " + a / 10);
            s.Do("click ParentalgateUI.OnClickAnswer " + a % 10);
        }

        /// <summary>Mobile number and the captcha the server sent to it, into the open mobile form.</summary>
        static void Captcha(Session s, string mobile)
        {
            s.Do("type inputMobile " + mobile);
            s.Do("tap btnVerify");
            // The server stub keeps the captcha per mobile number once btnVerify has asked it to
            // send one.
            s.Do("type inputCaptcha " + s.Runner.Server.Captchas[mobile]);
        }

        static void RealName(Session s)
        {
            // Fills a name and an ID number the check accepts, confirms, expects the success tip,
            // dismisses it, then waits a second for the sign-in to reach the main scene.
            s.Do("type nameInput 张三");
            s.Do("type numInput 11010119900307123X");
            s.Do("tap confirmBtn");
            Assert.Contains("textTips: 实名认证成功！", s.Screen);
            s.Do("tap btnTips");
            s.Do("wait 1");
        }

        static void InMain(Session s, UserService.LoginType type)
        {
            Assert.Equal("MainScene", s.Scene);
            // The login type is saved as its integer value, and PassStartLearning set to 1 marks a
            // completed sign-in.
            Assert.Equal((int)type, PlayerPrefs.GetInt(UserDefaultKey.LoginType));
            Assert.Equal(1, PlayerPrefs.GetInt(UserDefaultKey.PassStartLearning));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void StartMakesOverlayAndAsksConsent()
        {
            using var s = Fresh();
            Assert.Equal("LoginScene", s.Scene);
            Transform gm = GameObject.Find("GameManager").transform;
            // GameManager builds these overlay panels at startup but keeps them all hidden.
            foreach (string panel in new[] { "PanelMessage", "PanelLoading", "btnGameBack", "ParentalgateUI", "PanelProgress" })
                Assert.False(gm.Find(panel).gameObject.activeSelf, panel);
            Assert.Contains("btnAgree", s.Screen);
            Assert.Contains("btnGuest", s.Screen);
            Assert.DoesNotContain("btnStartLearning", s.Screen);
            Assert.Empty(s.Errors);
            // The guest button shows only while the server allows guests.
            s.Runner.Server.AllowGuest = 0;
            s.Do("scene LoginScene");
            Assert.DoesNotContain("btnGuest", Taps(s));
        }

        [Fact]
        public void ConsentDeclinedKeepsAskingAndAgreedGoesToAndroid()
        {
            using var s = Fresh();
            s.Do("tap btnDisagree");
            // Declining leaves ProtocolIndex at 0, and every sign-in button below reopens the
            // consent dialog instead of calling native code.
            Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex));
            Assert.DoesNotContain("btnAgree", s.Screen);
            foreach (string button in new[] { "btnWeixin", "btnQQ", "btnMobile" })
            {
                s.Do("tap " + button);
                Assert.Contains("btnAgree", s.Screen);
                s.Do("tap btnDisagree");
            }
            Assert.Equal(0, Calls("showWxLogin") + Calls("showQQLogin") + Calls("CheckEnvAvailable") + Calls("ApplicationAuthority"));
            s.Do("tap btnProtocol");
            s.Do("tap btnAgree");
            Assert.Equal(1, PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex));
            // Agreeing stores ProtocolIndex 1 and makes exactly one ApplicationAuthority call.
            Assert.Equal(1, Calls("ApplicationAuthority"));
            // The check box under the buttons takes the consent back.
            s.Do("tap protocolBtn");
            s.Do("tap btnQQ");
            Assert.Contains("btnAgree", s.Screen);
            Assert.Equal(0, Calls("showQQLogin"));
        }

        [Fact]
        public void GuestSignInMergesCloudProgress()
        {
            using var s = Agreed();
            // A returning guest (same device) whose progress is on the server only.
            var server = s.Runner.Server;
            // Uses this device's identifier so the server treats the guest sign-in as this
            // returning user.
            var user = new GameServer.ServerStub.User { Id = 10500, Guest = true, DeviceId = ApplicationUtil.GetDeviceUniqueIdentifier() };
            user.Progress[2] = new[] { 1, 3, 0 };
            server.Users.Add(user);
            s.Do("tap btnGuest");
            s.Do("wait 1");
            InMain(s, UserService.LoginType.Guest);
            Assert.Equal(10500, Membership.GetInstance().UserId);
            // The server's three-star record for level 2 is merged into local study progress.
            Assert.True(StudyProgressService.getInstance().CompleteGame(2));
            Assert.Equal(3, StudyProgressService.getInstance().GetProgress(2).Star);
            // Sign-in also stores the TimeLimit of 30 and the LevelLimit of 2.
            Assert.Equal(30, PlayerPrefs.GetInt(UserDefaultKey.TimeLimit));
            Assert.Equal(2, PlayerPrefs.GetInt(UserDefaultKey.LevelLimit));
        }

        [Fact]
        public void MobileSignInWithCaptchaAndRealName()
        {
            using var s = Agreed();
            // Opening the mobile form hides the sign-in buttons; closing it brings them back.
            s.Do("tap btnOld");
            Assert.DoesNotContain("btnWeixin", s.Screen);
            // Closing the form brings the sign-in buttons back.
            s.Do("click MobileLogin.onCloseMobileLogin");
            Assert.Contains("btnWeixin", Taps(s));
            s.Do("tap btnOld");
            Captcha(s, "13800000001");
            // After a code is sent, the countdown starts at 59 and the verify button leaves the
            // tappable list.
            Assert.Contains("countdown: 59", s.Screen);
            Assert.DoesNotContain("btnVerify", Taps(s));
            s.Do("tap btnLogin");
            RealName(s);
            InMain(s, UserService.LoginType.Mobile);
            Assert.True(s.Runner.Server.Users.Single(u => u.Mobile == "13800000001").RealVerified);
        }

        [Fact]
        public void MobileFormMessagesAndCountdown()
        {
            using var s = Agreed();
            s.Do("tap btnOld");
            // Walks the validations in order: no mobile number, bad format (12345), no captcha,
            // then a wrong captcha; each message is closed with btnCancel.
            s.Do("tap btnVerify");
            Assert.Contains("textMsg: 请输入手机号码", s.Screen);
            s.Do("tap btnCancel");
            s.Do("type inputMobile 12345");
            s.Do("tap btnVerify");
            Assert.Contains("textMsg: 手机号码格式错误", s.Screen);
            Assert.Contains("btnVerify", s.Screen);
            s.Do("tap btnCancel");
            s.Do("type inputMobile 13800000002");
            s.Do("tap btnLogin");
            Assert.Contains("textMsg: 请输入手机验证码", s.Screen);
            s.Do("tap btnCancel");
            s.Do("tap btnVerify");
            s.Do("type inputCaptcha 0000");
            s.Do("tap btnLogin");
            Assert.Contains("textMsg: 验证码错误", s.Screen);
            Assert.Equal("LoginScene", s.Scene);
            // Sixty seconds end the countdown and restore the verify button.
            s.Do("wait 60");
            Assert.Contains("btnVerify/Text: 获取验证码", s.Screen);
            Assert.DoesNotContain("countdown", s.Screen);
            // The real-name step refuses a bad id number with the server's message and stays open.
            s.Do("type inputCaptcha " + s.Runner.Server.Captchas["13800000002"]);
            s.Do("tap btnLogin");
            // Confirming empty fields gives an error tip; a malformed ID number gives the server's
            // format message, and the form stays open.
            s.Do("tap confirmBtn");
            Assert.Contains("textTips: 请正确输入信息！", s.Screen);
            s.Do("tap btnTips");
            s.Do("type nameInput 张三");
            s.Do("type numInput 12345678901234567A");
            s.Do("tap confirmBtn");
            Assert.Contains("textTips: 身份证号码格式错误", s.Screen);
            s.Do("tap btnTips");
            Assert.Contains("confirmBtn", s.Screen);
            Assert.Equal("LoginScene", s.Scene);
        }

        [Fact]
        public void SavedTokenStartsLearningAndRefusedTokenAsksForMobile()
        {
            using var first = Agreed();
            first.Do("tap btnGuest");
            first.Do("wait 1");
            int userId = Membership.GetInstance().UserId;
            // Disposed before the second session starts, so the second one reads the same data
            // folder on a fresh start.
            first.Dispose();
            using var s = new Session(first.Runner.Settings.DataFolder);   // the program started again on the same data
            s.Do("wait 1");
            // The saved token skips the consent dialog and offers btnStartLearning instead.
            Assert.Contains("btnStartLearning", s.Screen);
            Assert.DoesNotContain("btnAgree", s.Screen);
            s.Do("tap btnStartLearning");
            s.Do("wait 1");
            InMain(s, UserService.LoginType.Guest);

            // Revoking the token on the server makes the next login scene load show an expiry
            // message and the mobile form, and resets PassStartLearning to 0.
            s.Runner.Server.FindUser(userId).Token = "revoked";
            s.Do("scene LoginScene");
            s.Do("wait 1");
            Assert.Contains("textMsg: 登录已失效，请重新登录", s.Screen);
            Assert.Contains("inputMobile", s.Screen);
            Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.PassStartLearning));
            s.Do("tap btnCancel");
            Captcha(s, "13800000003");
            s.Do("tap btnLogin");
            RealName(s);
            InMain(s, UserService.LoginType.Mobile);
        }

        [Fact]
        public void WechatBindsMobileThenSignsInDirectly()
        {
            using var s = Agreed();
            s.Do("tap btnWeixin");
            s.Do("wait 1");
            // A WeChat account with no bound mobile gets the mobile form in binding mode, with a
            // back button.
            Assert.Contains("btnLoginText: 绑定", s.Screen);
            Assert.Contains("BindingBackBtn", s.Screen);
            Captcha(s, "13800000004");
            s.Do("tap btnLogin");
            RealName(s);
            InMain(s, UserService.LoginType.WeiXin);
            // The account is now bound: the next WeChat sign-in goes straight in.
            s.Do("scene LoginScene");
            s.Do("tap btnWeixin");
            s.Do("wait 1");
            InMain(s, UserService.LoginType.WeiXin);
            // The second sign-in goes straight in as the user whose mobile was bound.
            Assert.Equal(s.Runner.Server.Users.Single(u => u.Mobile == "13800000004").Id, Membership.GetInstance().UserId);
        }

        [Fact]
        public void QQAndXiaomiSignInAndTheirFailures()
        {
            using var s = Agreed();
            s.Do("tap btnQQ");
            s.Do("wait 1");
            Assert.Contains("btnLoginText: 绑定", s.Screen);
            // The binding back button closes the form entirely.
            s.Do("tap BindingBackBtn");
            Assert.DoesNotContain("inputMobile", s.Screen);
            Assert.DoesNotContain("BindingBackBtn", s.Screen);
            // Stands in for the native layer's failure callbacks; the shown message carries the
            // error text passed in.
            AndroidSide.UnitySendMessage(null, "LoginQQFail", "cancelled");
            s.Do("wait 0.1");
            Assert.Contains("textMsg: QQ登录失败，错误信息：cancelled", s.Screen);
            s.Do("tap btnCancel");
            AndroidSide.UnitySendMessage(null, "LoginWeixinFail", "denied");
            s.Do("wait 0.1");
            Assert.Contains("textMsg: 微信登录失败，错误信息：denied", s.Screen);
            s.Do("tap btnCancel");

            // The Xiaomi build shows the partner entry instead of the original one.
            AndroidSide.ChannelTag = "Xiaomi";
            s.Do("scene LoginScene");
            Assert.Contains("btnJointOperation", s.Screen);
            Assert.Contains("btnMobileJo", s.Screen);
            Assert.DoesNotContain("btnOld", s.Screen);
            s.Do("tap btnJointOperation");
            s.Do("wait 1");
            // The partner entry's latest XiaomiApiCall must have "1" as its first argument.
            Assert.Equal("1", AndroidSide.Calls.Last(c => c.Method == "XiaomiApiCall").Args[0]);
            Captcha(s, "13800000005");
            s.Do("tap btnLogin");
            RealName(s);
            InMain(s, UserService.LoginType.xiaomi);
        }

        [Fact]
        public void OneTapMobileWithRealNameAndFallback()
        {
            using var s = Agreed();
            s.Do("tap btnMobile");
            s.Do("wait 1");
            // The first one-tap sign-in fetches a token and still needs the real-name step; the
            // login type saved is Guest.
            Assert.Equal(1, Calls("GetOneLoginToken"));
            RealName(s);
            InMain(s, UserService.LoginType.Guest);
            // Known now: the next one-tap sign-in needs no real-name step.
            s.Do("scene LoginScene");
            s.Do("tap btnMobile");
            s.Do("wait 1");
            Assert.Equal("MainScene", s.Scene);
            // A device that cannot do one-tap gets the mobile form.
            AndroidSide.OneLoginAvailable = false;
            s.Do("scene LoginScene");
            s.Do("tap btnMobile");
            Assert.Contains("inputMobile", s.Screen);
            // An unavailable device gets no token request: the count stays at the 2 from the
            // earlier one-tap sign-ins.
            Assert.Equal(2, Calls("GetOneLoginToken"));
        }

        [Fact]
        public void ShareServiceAndIntroVideo()
        {
            using var s = Agreed();
            s.Do("tap btnShare");
            // A wrong answer closes the gate without opening the share panel.
            Gate(s, false);
            Assert.DoesNotContain("wxpy", s.Screen);
            s.Do("tap btnShare");
            Gate(s);
            s.Do("tap wxpy");
            s.Do("tap wxpyq");
            s.Do("tap qq");
            var wx = AndroidSide.Calls.Where(c => c.Method == "weChatShare").ToList();
            // The wxpy and wxpyq targets differ only in the sixth argument, "0" and "1", and the
            // link starts with the server's share address.
            Assert.Equal(new[] { "0", "1" }, wx.Select(c => c.Args[5]));
            Assert.StartsWith(s.Runner.Server.BaseUrl + "share?channel_id=", wx[0].Args[1]);
            Assert.Equal(1, Calls("qqShare"));
            // Tapping choose closes the share panel.
            s.Do("tap choose");
            Assert.DoesNotContain("wxpy", s.Screen);

            s.Do("tap btnService");
            Gate(s);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<UISettingWebService>());

            AudioSource music = GameObject.Find("LoginBehaviour").GetComponent<LoginBehaviour>().audio;
            s.Do("tap btnVideo");
            Assert.Contains("btnCloseVideo", s.Screen);
            // Background music stops while the intro video plays and resumes when it ends within
            // six seconds.
            Assert.False(music.isPlaying);
            s.Do("wait 6");
            Assert.DoesNotContain("btnCloseVideo", s.Screen);
            Assert.True(music.isPlaying);
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void LoggedExceptionReachesServerOnce()
        {
            using var s = Fresh();
            s.Do("click GameManager.BackIsInstallation bad");
            s.Do("click GameManager.BackIsInstallation bad");
            s.Do("wait 0.5");
            // Each bad call logs an error, but the server receives only one report, starting with
            // "Common 0: ".
            Assert.Equal(2, s.Errors.Length);
            string report = Assert.Single(s.Runner.Server.Exceptions);
            Assert.StartsWith("Common 0: ", report);
        }

        [Fact]
        public void PlayTimeLimitShowsRestUntilParentResets()
        {
            using var s = Agreed();
            s.Do("tap btnGuest");
            // Set after the guest sign-in: Rest is absent at 50 seconds but shown by 65, so the
            // limit runs out between them.
            PlayerPrefs.SetInt(UserDefaultKey.TimeLimit, 1);
            s.Do("wait 50");
            Assert.DoesNotContain("Rest", Taps(s));
            s.Do("wait 15");
            Assert.Contains("Rest", Taps(s));
            Assert.Equal(1, PlayerPrefs.GetInt(UserDefaultKey.InRest));
            s.Do("tap Rest");
            // A wrong gate answer keeps the rest screen; a right one clears InRest.
            Gate(s, false);
            Assert.Contains("Rest", Taps(s));
            s.Do("tap Rest");
            Gate(s);
            Assert.DoesNotContain("Rest", Taps(s));
            Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.InRest));
            // Another 50 seconds show no Rest, so the play timer started again after the reset.
            s.Do("wait 50");
            Assert.DoesNotContain("Rest", Taps(s));
        }
    }
}
