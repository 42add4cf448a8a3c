/*
 * Drives SettingScene and the screens reached from it: each test starts from a guest signed in on
 * a fresh Session and checks results against the screen text, PlayerPrefs and the stub server's
 * user record. Profile edits stay local until leaving, when a save prompt either sends them or
 * discards them. The other tests cover the real-name check, learning settings and progress reset,
 * cache deletion, web pages, log out, the progress screen, and the rest screen that only the
 * parental gate clears. Answer reads the gate's question and types a right or wrong answer digit
 * by digit.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 7: SettingScene (profile, real name, learning settings, cache, protocol pages, log out), ProgressScene and the rest screen.</summary>
    public class SettingTests
    {
        /// <summary>A guest signed in, on the setting screen.</summary>
        static Session Setting()
        {
            // The one-second wait lets SettingScene load its data before the test reads the
            // screen.
            var s = new Session().SignIn();
            s.Do("scene SettingScene"); s.Do("wait 1");
            return s;
        }
        /// <summary>
        /// The server's own record of the signed-in user, found by Membership's id; tests read it
        /// to see what the program sent and write to it to set up data the program then loads.
        /// </summary>
        static GameServer.ServerStub.User Me(Session s) { return s.Runner.Server.FindUser(Membership.GetInstance().UserId); }
        static void Answer(Session s, bool right)
        {
            // The question text is split on 'X' and '=' and its first two parts trimmed and
            // parsed, so "6 X 7 =" gives 6 and 7.
            string q = GameObject.Find("GameManager").transform.Find("ParentalgateUI").GetComponent<ParentalgateUI>().textQuestion.text;
            int[] f = q.Split('X', '=').Take(2).Select(x => int.Parse(x.Trim())).ToArray();
            // A right answer is the product's decimal digits clicked one by one ("42" as 4 then
            // 2); a wrong answer is the single digit 0; the wait lets the gate act on it.
            string a = right ? (f[0] * f[1]).ToString() : "0";
            foreach (char c in a) s.Do("click ParentalgateUI.OnClickAnswer " + c);
            s.Do("wait 1");
        }

        [Fact]
        public void ProfileEditsAreSavedWhenLeaving()
        {
            using (var s = Setting())
            {
                Assert.Contains("userInfoCtrl/userId: " + Membership.GetInstance().UserId, s.Screen);
                // Edits the name, picks female, drags the age picker by 60, fills the post name
                // and address and picks a preset avatar.
                s.Do("type BabyNameInput 小明");
                s.Do("tap btnSex"); s.Do("click SexSelectCtrl.OnSelectBtn female"); s.Do("tap btnConfirm");
                s.Do("tap btnAge"); s.Do("drag PickCusView 0 60"); s.Do("tap btnConfirm");
                s.Do("type PostNameInput 张三"); s.Do("type PostAddressInput 北京市海淀区");
                s.Do("tap babyavatarRight"); s.Do("tap avatarBtnItem(Clone)"); s.Do("tap btnClose");
                Assert.Contains("babyNameLeft: 小明", s.Screen);
                Assert.Contains("babySex: 女", s.Screen);
                Assert.Contains("babyage: 7岁", s.Screen);
                // The server's nickname is still empty: edits only change the screen until
                // leaving.
                Assert.Equal("", Me(s).Nickname);
                s.Do("tap btnBack");
                // Leaving with changes asks whether to save; confirming sends them and moves to
                // MainScene.
                Assert.Contains("是否保存", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickConfirm"); s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                var u = Me(s);
                // Female is stored as gender 2, the picker drag gives age 7, and a preset avatar
                // has type 0.
                Assert.Equal(new object[] { "小明", 2, 7, "张三", "北京市海淀区", 0 }, new object[] { u.Nickname, u.Gender, u.Age, u.PostName, u.PostAddress, u.AvatarType });
                Assert.EndsWith("files/avatar/1.png", u.Avatar);
                // Nothing changed since: leaving asks nothing.
                s.Do("scene SettingScene"); s.Do("wait 1");
                // The reloaded screen shows the saved name, and with nothing changed the back
                // button goes straight to the map.
                Assert.Contains("babyNameLeft: 小明", s.Screen);
                s.Do("tap btnBack");
                Assert.Equal("MainScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void PhotoAvatarIsUploadedAndSavedAsCustom()
        {
            using (var s = Setting())
            {
                // Choosing the custom photo uploads it at once: the server's avatar already holds
                // an avatar_u file before any save.
                s.Do("tap babyavatarRight"); s.Do("tap btnCustom"); s.Do("wait 1");
                string uploaded = Me(s).Avatar;
                Assert.Contains("/files/avatar_u", uploaded);
                s.Do("tap btnClose");
                // Saving afterwards keeps that URL and sets avatar type 1.
                s.Do("tap btnBack"); s.Do("click MessageBoxBehaviour.OnClickConfirm"); s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                Assert.Equal(uploaded, Me(s).Avatar);
                Assert.Equal(1, Me(s).AvatarType);
            }
        }

        [Fact]
        public void AvatarListFailureHidesLoading()
        {
            using (var s = Setting())
            {
                // The server is stopped before the avatar list opens, so its request fails.
                s.Runner.Server.Stop();
                s.Do("tap babyavatarRight"); s.Do("wait 1");
                // transform.Find is used because GameObject.Find only returns active objects, and
                // the loading panel is expected to be inactive.
                Assert.False(GameObject.Find("GameManager").transform.Find("PanelLoading").gameObject.activeSelf);
            }
        }

        [Fact]
        public void UnsavedChangesCanBeDiscarded()
        {
            using (var s = Setting())
            {
                var u = Me(s);
                s.Do("type BabyNameInput 小红");
                // A failed save keeps the screen and tells why.
                s.Runner.Server.Users.Remove(u);
                s.Do("tap btnBack"); s.Do("click MessageBoxBehaviour.OnClickConfirm"); s.Do("wait 1");
                Assert.Equal("SettingScene", s.Scene);
                Assert.Contains("textMsg: 用户不存在", s.Screen);
                // The user is restored, the message is dismissed, and back followed by cancel on
                // the save prompt leaves without saving, so the nickname stays empty.
                s.Runner.Server.Users.Add(u);
                s.Do("click MessageBoxBehaviour.OnClickCancel");
                s.Do("tap btnBack"); s.Do("click MessageBoxBehaviour.OnClickCancel"); s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                Assert.Equal("", u.Nickname);
            }
        }

        [Fact]
        public void RealNameCheck()
        {
            using (var s = Setting())
            {
                // Before any check, the button shows the unverified label.
                Assert.Contains("realNameBtn/child0: 点击认证", s.Screen);
                s.Do("tap realNameBtn");
                // Confirming with empty fields is refused on the screen itself.
                s.Do("tap confirmBtn");
                Assert.Contains("tips/msg: 请正确输入信息！", s.Screen);
                s.Do("tap btnTips");
                s.Do("type nameInput 张三");
                // With 14 digits the 18-digit length hint appears as soon as the text is typed,
                // before any confirm.
                s.Do("type numInput 11010119900307");
                Assert.Contains("tips/msg: 请正确输入18位身份证号！", s.Screen);
                s.Do("tap btnTips");
                // Eighteen characters ending in letters pass the length check but are refused
                // after the request, and the server flag stays false.
                s.Do("type numInput 11010119900307ABCD");
                s.Do("tap confirmBtn"); s.Do("wait 1");
                Assert.Contains("tips/msg: 身份证号码格式错误", s.Screen);
                Assert.False(Me(s).RealVerified);
                s.Do("tap btnTips");
                // Eighteen digits are accepted; the button label changes and the server marks the
                // user verified.
                s.Do("type numInput 110101199003071234");
                s.Do("tap confirmBtn"); s.Do("wait 1");
                Assert.Contains("tips/msg: 实名认证成功！", s.Screen);
                s.Do("tap btnTips");
                Assert.Contains("realNameBtn/child0: 已认证", s.Screen);
                Assert.True(Me(s).RealVerified);
                // Verified: the next visit keeps the button locked.
                s.Do("scene SettingScene"); s.Do("wait 1");
                // The "taps:" line lists tappable names separated by commas; adding "," to its end
                // lets "realNameBtn," match the last name too, so the button is absent from
                // anywhere in the list.
                Assert.DoesNotContain("realNameBtn,", s.Screen.Split('\n').First(l => l.StartsWith("taps:")) + ",");
            }
        }

        [Fact]
        public void LearningSettingsAreKeptAndProgressReset()
        {
            using (var s = Setting())
            {
                s.Do("tap learningSettingBtn");
                // The time limit starts at 30, and dragging the slider by 50 stores 90.
                Assert.Equal(30, PlayerPrefs.GetInt(UserDefaultKey.TimeLimit));
                s.Do("drag timeslider 50 0");
                Assert.Equal(90, PlayerPrefs.GetInt(UserDefaultKey.TimeLimit));
                // After these five taps, four settings read 1 and free mode reads 0, and
                // EnablePlayBgAudio reports false.
                s.Do("tap passUBtn"); s.Do("tap limitBtn1Img"); s.Do("tap bgAudioBtn"); s.Do("tap effectAudioBtn"); s.Do("tap freemodeBtn");
                Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { UserDefaultKey.PassTeaching, UserDefaultKey.LevelLimit, UserDefaultKey.BgAudioIndex, UserDefaultKey.EffectAudioIndex, UserDefaultKey.FreeModeIndex }.Select(k => PlayerPrefs.GetInt(k)));
                Assert.False(LevelSceneHelper.EnablePlayBgAudio());
                // Mobile download on locks the parent check; off unlocks it.
                Assert.DoesNotContain("parentBtn", s.Screen);
                // Turning mobile download off stores 0, after which parentBtn can be tapped and
                // stores 1.
                s.Do("tap btnDownload4G");
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.Allow4GDownload));
                s.Do("tap parentBtn");
                Assert.Equal(1, PlayerPrefs.GetInt(UserDefaultKey.DownloadCheckByParent));
                // A new visit shows what was kept.
                s.Do("scene SettingScene"); s.Do("wait 1"); s.Do("tap learningSettingBtn");
                // On the new visit the slider stands at 3 while the stored limit is still 90.
                Assert.Equal(3f, GameObject.Find("timeslider").GetComponent<UnityEngine.UI.Slider>().value);
                Assert.Equal(90, PlayerPrefs.GetInt(UserDefaultKey.TimeLimit));
                Assert.Equal(1, PlayerPrefs.GetInt(UserDefaultKey.DownloadCheckByParent));
                s.Do("tap effectAudioBtn");   // stored on: the tap turns effects off
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.EffectAudioIndex));

                // A progress entry is placed on the server so the reset has something to clear;
                // confirming it empties the whole progress table.
                Me(s).Progress[1] = new[] { 4, 3, 0 };
                s.Do("tap btnReset");
                Assert.Contains("重置课程后会删除所有学习进度", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickConfirm"); s.Do("wait 1");
                Assert.Empty(Me(s).Progress);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void CacheWindowDeletesPackages()
        {
            using (var s = Setting())
            {
                s.Do("scene ExamListScene"); s.Do("wait 2");
                LevelResInfo level = LevelResService.getInstance().GetResInfo(2, LevelResType.Game);
                ModuleResInfo exam = ExamListResService.getInstance().GetResInfo(1);
                ModuleResInfo fish = SingleResService.getInstance().GetResInfo(FishModule.FishModuleId);
                // The four folders deletion must remove; each gets one file, the fish config file
                // is written and the three infos are marked complete so the cache window lists
                // them as deletable.
                string[] dirs = { LevelResService.getInstance().GetItemPath(2), ExamListResService.getInstance().GetItemPath(1), SingleResService.getInstance().GetItemPath(FishModule.FishModuleId), PathHelper.GetSaveDirectory() + "Fish" };
                foreach (string d in dirs) { Directory.CreateDirectory(d); File.WriteAllText(d + "/f", "x"); }
                File.WriteAllText(PathHelper.GetConfigPath() + "FishRes.txt", "[]");
                level.DownloadStatus = exam.DownloadStatus = fish.DownloadStatus = DownloadStatus.DownloadComplete;
                s.Do("scene SettingScene"); s.Do("wait 1");
                s.Do("tap learningSettingBtn"); s.Do("tap btnCache");
                // Level 3 was never marked, so it shows as not downloaded.
                Assert.Contains("content/level2/statusText: 删除", s.Screen);
                Assert.Contains("content/level3/statusText: 未下载", s.Screen);
                Assert.Contains("content/exam1/statusText: 删除", s.Screen);
                // For each row: tap delete, confirm, expect the success message, then cancel to
                // close it before the next row.
                foreach (string row in new[] { "level2/delBtn", "exam1/delBtn", "fishItem" })
                {
                    s.Do("tap " + row);
                    s.Do("click MessageBoxBehaviour.OnClickConfirm");
                    Assert.Contains("删除成功", s.Screen);
                    s.Do("click MessageBoxBehaviour.OnClickCancel");
                }
                Assert.Contains("content/level2/statusText: 未下载", s.Screen);
                Assert.Contains("content/exam1/statusText: 未下载", s.Screen);
                // The three deletions removed all four folders and the fish config, reset each
                // status to WaitDownload and rewrote the exam list file.
                Assert.All(dirs, d => Assert.False(Directory.Exists(d)));
                Assert.False(File.Exists(PathHelper.GetConfigPath() + "FishRes.txt"));
                Assert.Equal(DownloadStatus.WaitDownload, level.DownloadStatus);
                Assert.Equal(DownloadStatus.WaitDownload, exam.DownloadStatus);
                Assert.Equal(DownloadStatus.WaitDownload, fish.DownloadStatus);
                Assert.Contains("\"DownloadStatus\":0", File.ReadAllText(PathHelper.GetConfigPath() + "ExamResList.txt"));
                s.Do("tap btnClose");
                // Closing removes the cache window from the screen.
                Assert.DoesNotContain("cacheManager", s.Screen);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void ProtocolCenterAndCustomerService()
        {
            using (var s = Setting())
            {
                // Clearing the list first makes indexes 0 to 2 refer only to the three pages
                // opened below.
                UniWebView.LoadedUrls.Clear();
                s.Do("tap learningSettingBtn"); s.Do("tap btnProtocolCenter");
                // Privacy opens a web view with its title; the child privacy page and the
                // customer-service call load the second and third URLs.
                s.Do("tap btnPrivacy");
                Assert.Contains("ProtocolWebView(Clone)/titleText: 隐私政策", s.Screen);
                s.Do("tap btnChildPrivacy");
                s.Do("tap customerServiceBtn"); s.Do("tap btnCallService");
                Assert.Equal(3, UniWebView.LoadedUrls.Count);
                Assert.EndsWith("zhengce.htm", UniWebView.LoadedUrls[0]);
                Assert.EndsWith("zhiyin.htm", UniWebView.LoadedUrls[1]);
                // The customer-service URL carries the user id as a query parameter.
                Assert.Contains("service?user_id=" + Membership.GetInstance().UserId, UniWebView.LoadedUrls[2]);
            }
        }

        [Fact]
        public void LogOutAfterConfirm()
        {
            using (var s = Setting())
            {
                var u = Me(s);
                // Cancelling the exit prompt stays on SettingScene.
                s.Do("tap btnExit");
                s.Do("click MessageBoxBehaviour.OnClickCancel");
                Assert.Equal("SettingScene", s.Scene);
                // With an unsaved edit, a confirmed exit asks about saving; cancel discards the
                // edit, logs out to LoginScene, leaves the server's post name empty and stores
                // UserId 0.
                s.Do("type PostNameInput 李四");
                s.Do("tap btnExit"); s.Do("click MessageBoxBehaviour.OnClickConfirm");
                Assert.Contains("是否保存", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickCancel"); s.Do("wait 2");
                Assert.Equal("LoginScene", s.Scene);
                Assert.Equal("", u.PostName);
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.UserId));
            }
        }

        [Fact]
        public void ProgressSceneShowsStatistics()
        {
            using (var s = Setting())
            {
                // The progress button asks for a confirm before opening ProgressScene, where a new
                // guest has learned 0 lessons.
                s.Do("tap btnProgress"); s.Do("click MessageBoxBehaviour.OnClickConfirm"); s.Do("wait 1");
                Assert.Contains("progressIndexText: 已学0课", s.Screen);   // a new guest has no progress
                // The server record is changed and the screen is entered again through
                // SettingScene, so ProgressScene loads the new data.
                Me(s).Progress[2] = new[] { 2, 0, 0 };
                Me(s).Nickname = "豆豆";
                s.Do("scene SettingScene"); s.Do("wait 1");
                s.Do("tap btnProgress"); s.Do("click MessageBoxBehaviour.OnClickConfirm"); s.Do("wait 1");
                Assert.Equal("ProgressScene", s.Scene);
                Assert.Contains("progressIndexText: 已学1课", s.Screen);
                Assert.Contains("nickNameText: 豆豆", s.Screen);
                // From the single entry {2, 0, 0} the screen shows one lesson learned, 50%, 2 of 4
                // questions done and 11 of 12 lessons left.
                Assert.Contains("levelTitle: 第12课", s.Screen);
                Assert.Contains("itemPercentText: <color=#935908>50%</color>", s.Screen);
                Assert.Contains("itemFinishText: <color=#B2872E>完成2题,共4题</color>", s.Screen);
                Assert.Contains("progressFinishText: 剩<color=red>11</color>课,共<color=red>12</color>课", s.Screen);
                // The start date is today, counted as one day of study.
                Assert.Contains("registerTimeText: 从" + System.DateTime.Now.ToString("yyyy/MM/dd") + "开始学习，累计学习1天", s.Screen);
                // Back from ProgressScene returns to SettingScene, not the map.
                s.Do("tap btnBack"); s.Do("wait 1");
                Assert.Equal("SettingScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void RestScreenAfterTimeLimitOnlyParentalGateResets()
        {
            using (var s = Setting())
            {
                // After 1700 waited seconds Rest is not yet tappable; by 1820 it is.
                s.Do("wait 1700");
                Assert.DoesNotContain("Rest", s.Screen.Split('\n').First(l => l.StartsWith("taps:")));
                s.Do("wait 120");
                Assert.Contains("taps: Rest", s.Screen);
                // A wrong answer leaves the rest screen in place; a right one removes Rest from
                // the tap list and stores InRest as 0.
                s.Do("tap Rest"); Answer(s, false);
                Assert.Contains("taps: Rest", s.Screen);
                s.Do("tap Rest"); Answer(s, true);
                Assert.DoesNotContain("Rest", s.Screen.Split('\n').First(l => l.StartsWith("taps:")));
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.InRest));
            }
        }
    }
}
