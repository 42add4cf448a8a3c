/*
 * Each test starts a fresh Session and drives it with text commands (wait, click Type.Method, tap
 * an object, scene Name). It then checks the scene objects, the stats the test server recorded,
 * the requests logged by UnityWebRequest and the calls made through AndroidSide. Start passes the
 * protocol screen and, unless told not to, signs in as a guest and expects the map. The tests
 * cover the app list screens, the fish module's download, unzip, check and reuse, and module-click
 * stats. They also cover recovery from missing module info and failed steps, deleting the module
 * from the cache window, and the install report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    /// <summary>The app list scene, the fish module and the module-click stats.</summary>
    public class AppListTests
    {
        /// <summary>A fresh program, signed in as a guest unless told not to, on the map.</summary>
        static Session Start(bool signIn = true)
        {
            var s = new Session();
            s.Do("wait 2");
            s.Do("click ProtocolOne.OnClickConfirm");
            // Without sign-in the session stops right after the protocol confirmation, so no guest
            // user exists; NoModuleClickWithoutUser relies on this.
            if (!signIn) return s;
            s.Do("click LoginBehaviour.onClickGuest");
            s.Do("wait 3");
            Assert.Equal("MainScene", s.Scene);
            return s;
        }

        /// <summary>
        /// The filter runs inside a lock on the server's stat list, and ToArray copies the matches.
        /// Callers get a snapshot taken while no code holding the same lock changes the list.
        /// </summary>
        static string[] Stats(Session s, string path) { lock (s.Runner.Server.Stats) return s.Runner.Server.Stats.Where(x => x.StartsWith(path)).ToArray(); }
        /// <summary>
        /// The container of screenshot pages is the first child of ImgPage's first child; its child
        /// count is the number of pages built.
        /// </summary>
        static Transform Pages() { return GameObject.Find("AppListUi").GetComponent<AppListUi>().ImgPage.transform.GetChild(0).GetChild(0); }
        static ModuleResInfo Fish() { return SingleResService.getInstance().GetResInfo(FishModule.FishModuleId); }
        static string FishDir() { return SingleResService.getInstance().GetItemPath(FishModule.FishModuleId); }
        /// <summary>
        /// Counts every logged request whose URL contains the fish package's file name; the
        /// difference between two counts tells whether the package was fetched in between.
        /// </summary>
        static int Downloads() { return UnityWebRequest.Requested.Count(u => u.Contains(Fish().LevelFile)); }

        [Fact]
        public void AppListShowsAppsScreenshotsVideoAndDownload()
        {
            using (var s = Start())
            {
                s.Do("scene AppListScene");
                AppListUi ui = GameObject.Find("AppListUi").GetComponent<AppListUi>();
                Assert.Equal(2, ui.AppContent.transform.childCount);
                // Single asserts that opening the list sent exactly one module-click stat, for
                // appFamily with sn=0.
                Assert.Contains("v1/stats/module-click?main_module=appFamily&sn=0", Stats(s, "v1/stats/module-click").Single());
                // Screenshots: one page per image of the screen's ratio, one dot per page.
                s.Do("tap 0/ImageBt");
                Assert.False(ui.MainPage.activeSelf);
                Assert.True(ui.ImgPage.activeSelf);
                Assert.Equal(1, Pages().childCount);
                Assert.Equal(1, ui.pageControl.transform.childCount);
                Assert.False(Pages().GetChild(0).GetChild(0).gameObject.activeSelf);
                s.Do("tap btnBack");
                Assert.True(ui.MainPage.activeSelf);
                Assert.False(ui.ImgPage.activeSelf);
                Assert.Equal(0, Pages().childCount);
                // The video plays over the list; at its end the list comes back.
                s.Do("tap 1/VideoBt");
                Assert.True(ui.Vp.isPlaying);
                Assert.EndsWith("files/app_2.mp4", ui.Vp.url);
                Assert.False(ui.MainPage.activeSelf);
                // Waiting one second past the placeholder video length lets playback reach its
                // end.
                s.Do("wait " + (VideoPlayer.PlaceholderLength + 1));
                Assert.False(ui.Vp.isPlaying);
                Assert.True(ui.MainPage.activeSelf);
                // Download: the click is counted, then the Android side opens the store.
                s.Do("tap 1/DownBt");
                Assert.Contains("app_id=2", Stats(s, "v1/stats/app-click").Single());
                // Single also fails if the download tap called GoToScore more than once.
                var call = AndroidSide.Calls.Single(c => c.Method == "GoToScore");
                Assert.Equal("com.example.family2", call.Args[0]);
                Assert.EndsWith("files/app_2.apk", call.Args[1]);
                s.Do("tap btnBack");
                s.Do("wait 3");
                Assert.Equal("MainScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void FishModuleDownloadsUnzipsChecksAndOpensItsScene()
        {
            using (var s = Start())
            {
                s.Do("tap btnFish");
                s.Do("wait 1");
                Assert.Equal("FishBowlScene", s.Scene);
                // One tap and one second must take the package through download and unzip: the
                // status is complete, FishBowlScene and Game.dll are in the module folder, and the
                // zip at SavePath is gone.
                Assert.Equal(DownloadStatus.DownloadComplete, Fish().DownloadStatus);
                Assert.True(Fish().IsUnZiped);
                Assert.True(File.Exists(FishDir() + "FishBowlScene") && File.Exists(FishDir() + "Game.dll"));
                Assert.False(File.Exists(Fish().SavePath));
                Assert.Contains(AssetBundle.Loaded, b => b.EndsWith("Module/1/FishBowlScene"));
                // Last picks the fish entry, the most recent module click recorded.
                Assert.Contains("main_module=fish", Stats(s, "v1/stats/module-click").Last());
                // Once there, the package is not fetched again.
                int downloads = Downloads();
                s.Do("scene MainScene");
                s.Do("tap btnFish");
                s.Do("wait 1");
                Assert.Equal("FishBowlScene", s.Scene);
                Assert.Equal(downloads, Downloads());
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void StatsComeFromEachScreenThatSendsThem()
        {
            using (var s = Start())
            {
                // One second in each screen gives it time to send its stat.
                foreach (string scene in new[] { "SettingScene", "VipScene", "ExamListScene", "AppListScene" }) { s.Do("scene " + scene); s.Do("wait 1"); }
                string[] clicks = Stats(s, "v1/stats/module-click");
                int user = Membership.GetInstance().UserId;
                // The module names pair in order with the scenes above, so ExamListScene sends
                // "test". The "&" after a name keeps it from matching a longer name that begins
                // with it, and each click must carry the signed-in user's id.
                foreach (string module in new[] { "setting", "vip", "test", "appFamily" })
                    Assert.Contains(clicks, c => c.Contains("main_module=" + module + "&") && c.Contains("user_id=" + user));
            }
        }

        /// <summary>Without a signed-in user no module click is counted; the list still loads.</summary>
        [Fact]
        public void NoModuleClickWithoutUser()
        {
            using (var s = Start(signIn: false))
            {
                s.Do("scene AppListScene");
                Assert.Equal(2, GameObject.Find("AppListUi").GetComponent<AppListUi>().AppContent.transform.childCount);
                // No module-click stat is recorded at all, not even the appFamily one seen in the
                // signed-in test.
                Assert.Empty(Stats(s, "v1/stats/module-click"));
            }
        }

        /// <summary>With no module info the app says so, fetches the list again (once, while the server lacks it) and then enters.</summary>
        [Fact]
        public void FishWithoutModuleInfoRefetchesAndEnters()
        {
            using (var s = Start())
            {
                // The client has an empty module list and the server has no module packages, so
                // the tap must fetch the list again and still find nothing.
                SingleResService.getInstance().SetList(new List<ModuleResInfo>());
                var modules = s.Runner.Server.Packages.Where(p => p.Kind == "module").ToList();
                s.Runner.Server.Packages.RemoveAll(p => p.Kind == "module");
                int asked = Session.Requests("v1/module/package");
                s.Do("tap btnFish"); s.Do("wait 1");
                Assert.Equal(asked + 1, Session.Requests("v1/module/package"));
                Assert.Contains("未获取到模块资源信息", s.Screen);
                Assert.Equal("MainScene", s.Scene);
                s.Runner.Server.Packages.AddRange(modules);
                // The client list is still empty at this tap, so the missing-info message shows
                // again; the fetch now finds the restored packages, and the wait ends in the fish
                // scene.
                s.Do("tap btnFish");
                Assert.Contains("未获取到模块资源信息", s.Screen);
                s.Do("wait 1");
                Assert.Equal("FishBowlScene", s.Scene);
            }
        }

        /// <summary>A failed step stops the queue with its message and leaves the package to be fetched again; the next tap repairs it.</summary>
        [Fact]
        public void FishQueueFailuresStopWithMessageAndRetry()
        {
            using (var s = Start())
            {
                string url = Fish().FileUrl;
                // Points the download at gone.zip, a file the test server is expected not to
                // serve.
                Fish().FileUrl = url.Replace(Fish().LevelFile, "gone.zip");
                s.Do("tap btnFish");
                Assert.Contains("鱼缸资源下载失败", s.Screen);
                // The failure resets the status to WaitDownload so that the next tap starts over.
                Assert.Equal(DownloadStatus.WaitDownload, Fish().DownloadStatus);
                Assert.Equal("MainScene", s.Scene);
                // A file missing after the unzip: the check names it and the next tap downloads again.
                Fish().FileUrl = url;
                s.Do("tap btnFish");
                s.Do("scene MainScene");
                // Removing Game.dll after a good install leaves a gap that only the check before
                // entry can notice.
                File.Delete(FishDir() + "Game.dll");
                s.Do("tap btnFish");
                Assert.Contains("程序集缺失", s.Screen);
                Assert.Equal(DownloadStatus.WaitDownload, Fish().DownloadStatus);
                Assert.Equal("MainScene", s.Scene);
                int downloads = Downloads();
                s.Do("tap btnFish");
                s.Do("wait 1");
                Assert.Equal("FishBowlScene", s.Scene);
                Assert.Equal(downloads + 1, Downloads());
                Assert.True(File.Exists(FishDir() + "Game.dll"));
            }
        }

        /// <summary>The cache window's fish button deletes the module and its saves; the next entry downloads again.</summary>
        [Fact]
        public void CacheWindowDeletesFishModule()
        {
            using (var s = Start())
            {
                s.Do("tap btnFish");
                s.Do("wait 1");
                // Creates a fish save folder and a FishRes.txt config file, which the delete must
                // remove as well.
                Directory.CreateDirectory(PathHelper.GetSaveDirectory() + "Fish");
                File.WriteAllText(PathHelper.GetConfigPath() + "FishRes.txt", "x");
                s.Do("scene SettingScene");
                s.Do("click UIsettingManager.OnLearningSettingBtn");
                s.Do("click LearningSettingCtrl.OnCacheSetting");
                UiCacheItemFish item = UnityEngine.Object.FindObjectOfType<UiCacheItemFish>();
                Assert.True(item.GetComponent<Button>().enabled);
                s.Do("tap " + item.name);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                Assert.False(Directory.Exists(FishDir()));
                Assert.False(Directory.Exists(PathHelper.GetSaveDirectory() + "Fish"));
                Assert.False(File.Exists(PathHelper.GetConfigPath() + "FishRes.txt"));
                Assert.Equal(DownloadStatus.WaitDownload, Fish().DownloadStatus);
                Assert.False(item.GetComponent<Button>().enabled);
                Assert.Contains("删除成功", s.Screen);
            }
        }

        /// <summary>The Android side's install report reaches the app list service.</summary>
        [Fact]
        public void InstallReportSetsInstallState()
        {
            using (var s = Start())
            {
                // Reads the service's private installed map by reflection; the report below goes
                // through AndroidSide, and the map shows where it lands.
                var installed = (Dictionary<AppRecommendType, bool>)typeof(AppListService).GetField("installed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppListService.getInstance());
                // The report for id 0 is checked under AppRecommendType.None, and the later false
                // report overwrites the earlier true one.
                AndroidSide.ReportInstallStatus(0, true);
                Assert.True(installed[AppRecommendType.None]);
                AndroidSide.ReportInstallStatus(0, false);
                Assert.False(installed[AppRecommendType.None]);
            }
        }
    }
}
