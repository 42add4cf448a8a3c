/*
 * Drives the level map of MainScene through Session's text commands and checks where each tap
 * leads. The paths covered are the guide for a new user, the transition and lesson video for level
 * 1, the buy prompt and parental gate for a non-VIP, and, for a VIP, a package download that is
 * held, released or broken before the game scene. Each test starts a fresh Session on its own data
 * folder and signs in. It then reads state back from the rendered screen text, Unity objects,
 * PlayerPrefs and the stub server's request log. Until the guide is done only level 1 answers, so
 * most tests call Guided before tapping.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    /// <summary>MainScene: the level map, and starting a level (downloads, loading, video).</summary>
    public class MapTests
    {
        /// <summary>A fresh program signed in as a guest, on the map.</summary>
        static Session Map(bool vip = false)
        {
            // SignIn runs consent and guest sign-in, and for a VIP a second sign-in after the stub
            // server marks the user VIP; the asserts make sure each test starts on the map with
            // the membership it asked for.
            var s = new Session().SignIn(vip);
            Assert.Equal("MainScene", s.Scene);
            Assert.Equal(vip, Membership.GetInstance().Vip);
            return s;
        }

        /// <summary>
        /// Looked up by name on each call, so it finds the item of whichever MainScene is loaded
        /// now, for example after a "scene MainScene" reload.
        /// </summary>
        static LevelItem Item(int id) { return GameObject.Find("levelItem" + id).GetComponent<LevelItem>(); }
        /// <summary>
        /// Writes 1, the value the guide flag takes once a level is finished (see the first test),
        /// so taps on levels other than 1 are handled normally.
        /// </summary>
        static void Guided() { PlayerPrefs.SetInt(UserDefaultKey.IsShowGuide, 1); }

        [Fact]
        public void MapShowsLevelsBadgesAndGuideForNewUser()
        {
            using (var s = Map())
            {
                // Screen lines read as "object/child: text", so these check the index and titles
                // the level list filled in.
                Assert.Contains("levelItem12/textIndex: 12", s.Screen);
                Assert.Contains("levelItem1/textTitle: 第1课", s.Screen);
                Assert.Contains("levelItem11/textTitle: 开发中...", s.Screen);
                // With no progress yet, level 1 has no bottom frame, a guest sees the buy sprite
                // on level 2, and the studying marker sits on level 1.
                Assert.False(Item(1).bottomFrame.activeSelf);
                Assert.Same(Item(2).spriteBuy, Item(2).imgStatus.GetComponent<UnityEngine.UI.Image>().sprite);
                Assert.True(Item(1).curStudying.activeSelf);
                Assert.NotNull(GameObject.Find("GuideMask(Clone)"));
                // Only level 1 answers until the guide is done.
                s.Do("tap levelItem2");
                // No message panel appears and the flag stays 0, so the tap on level 2 was
                // ignored.
                Assert.DoesNotContain("PanelMessage/textMsg", s.Screen);
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.IsShowGuide));
                // Stars and the studying level come from local progress; any finished level ends the guide.
                StudyProgressService.getInstance().UpdateProgressForLevel(1, StudyType.Game, 1, 2);
                // The list request count is taken before the reload; an unchanged count after it
                // shows the map used its cached list.
                int lists = Session.Requests("v1/scene/list");
                s.Do("scene MainScene");
                Assert.Equal(lists, Session.Requests("v1/scene/list"));
                // The progress call for level 1 ends in 2, and the map shows Star2 on and Star3
                // off, with the studying marker moved to level 2.
                Assert.True(Item(1).Star2.activeSelf);
                Assert.False(Item(1).Star3.activeSelf);
                Assert.True(Item(2).curStudying.activeSelf);
                Assert.Null(GameObject.Find("GuideMask(Clone)"));
                Assert.Equal(1, PlayerPrefs.GetInt(UserDefaultKey.IsShowGuide));
                // The list is fetched again once the server's cache time moves.
                s.Runner.Server.BumpCacheTimes();
                // RequestCacheTime fetches the bumped times and the wait lets the reply arrive;
                // the next map load then sees the change and asks for the list exactly once more.
                CacheTimeService.getInstance().RequestCacheTime();
                s.Do("wait 1");
                s.Do("scene MainScene");
                Assert.Equal(lists + 1, Session.Requests("v1/scene/list"));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void LevelOnePlaysTransitionVideoThenSceneOne()
        {
            using (var s = Map())
            {
                s.Do("tap levelItem1");
                // The transition object exists right after the tap and is gone once VideoScene is
                // active three seconds later.
                Assert.NotNull(GameObject.Find("TransitionMath"));
                s.Do("wait 3");
                Assert.Equal("VideoScene", s.Scene);
                Assert.Null(GameObject.Find("TransitionMath"));
                Assert.Contains("LevelTool/textTitle: 第1课", s.Screen);
                MediaPlayer player = GameObject.FindObjectOfType<MediaPlayer>();
                // The player component is read directly to check the path it was given and, below,
                // whether pausing really stops playback.
                Assert.Equal("lesson.mp4", player.m_VideoPath);
                s.Do("click LevelTool.ClickPause");
                Assert.False(player.Control.IsPlaying());
                // Ten paused seconds pass without the scene leaving VideoScene.
                s.Do("wait 10");
                Assert.Equal("VideoScene", s.Scene);
                s.Do("click LevelTool.ClickContinue");
                Assert.True(player.Control.IsPlaying());
                // The tool bar's next skips the lesson.
                s.Do("click LevelTool.ClickNext");
                s.Do("wait 4");
                Assert.Equal("scene_1", s.Scene);
                // The transition used on the way to the game is also removed once scene_1 is
                // active.
                Assert.Null(GameObject.Find("TransitionMath"));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void VideoBackButtonReturnsToMap()
        {
            using (var s = Map())
            {
                // Two seconds after the tap the video scene is up; the back button's confirm
                // dialog must be accepted before the map returns and the tool bar is gone.
                s.Do("tap levelItem1");
                s.Do("wait 2");
                s.Do("tap btnGameBack");
                Assert.Contains("确定要退出吗？", s.Screen);
                s.Do("tap btnConfirm");
                s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                Assert.Null(GameObject.Find("LevelTool"));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void LevelAboveOneAsksNonVipToBuyThroughParentalGate()
        {
            using (var s = Map())
            {
                // Without this the tap on level 2 would be swallowed by the guide and never reach
                // the buy check.
                Guided();
                s.Do("tap levelItem2");
                Assert.Contains("购买课程后，才能继续学习后面的内容", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // The question shows two single digits joined by "  X  ", and the gate takes the
                // product as two digit clicks, tens then units: 7 X 8 gives 56, clicked as 5 then
                // 6, and 2 X 3 gives 6, clicked as 0 then 6.
                Match m = Regex.Match(s.Screen, @"textQuestion: (\d)  X  (\d)");
                int answer = int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value);
                s.Do("click ParentalgateUI.OnClickAnswer " + answer / 10);
                s.Do("click ParentalgateUI.OnClickAnswer " + answer % 10);
                s.Do("wait 1");
                Assert.Equal("VipScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void VipLevelDownloadsUnzipsChecksAndStarts()
        {
            using (var s = Map(vip: true))
            {
                // For a VIP, level 2 shows the download badge instead of the buy badge.
                Assert.Same(Item(2).spriteDownload, Item(2).imgStatus.GetComponent<UnityEngine.UI.Image>().sprite);
                Guided();
                // While hold is true, Held keeps every request whose URL contains "/files/"
                // waiting, freezing the download at its first stage so that state can be read.
                bool hold = true;
                // The text component is kept as a reference because it is read again after the
                // scene has moved to VideoScene.
                UnityEngine.UI.Text progress = Item(2).textProgress;
                UnityWebRequest.Held = url => hold && url.Contains("/files/");
                s.Do("tap levelItem2");
                Assert.Contains("levelItem2/levelProgress/textProgress: 教学下载：0.0/0.0MB", s.Screen);
                // Releasing lets the held requests finish; within three seconds both packages
                // arrive and are unpacked to the paths checked below, the game package is marked
                // complete and the video starts.
                hold = false;
                s.Do("wait 3");
                Assert.Equal("练习下载：0.0/0.0MB", progress.text);
                Assert.True(File.Exists(LevelResService.getInstance().GetDllFilePath(2)));
                Assert.True(File.Exists(LevelResService.getInstance().GetVideoPath(2) + "lesson.mp4"));
                Assert.True(File.Exists(LevelResService.getInstance().GetGamePath(2) + "Share/share.png"));
                Assert.Equal(DownloadStatus.DownloadComplete, LevelResService.getInstance().GetResInfo(2, LevelResType.Game).DownloadStatus);
                Assert.Equal("VideoScene", s.Scene);
                // The video (5 s), the gold for watching it, then the transition to the game.
                s.Do("wait 16");
                Assert.Equal("scene_1", s.Scene);
                // AssetBundle.Loaded holds exactly one entry, the scene_1 bundle under level 2's
                // path.
                Assert.Equal(new[] { LevelResService.getInstance().GetAssetBundleFilePath(2, "scene_1") }, AssetBundle.Loaded);
                Assert.Empty(s.Errors);
            }
        }

        /// <summary>A failed download (the network gone, or a package whose MD5 does not match) alerts, resets the badge and lets the next tap try again.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FailedDownloadAlertsAndResetsBadge(bool networkDown)
        {
            using (var s = Map(vip: true))
            {
                Guided();
                // These are the stub server's own bytes for level 2's game package, so changing
                // the array changes what the program downloads.
                byte[] bytes = s.Runner.Server.Packages.First(p => p.Kind == "game" && p.Id == 2).Bytes;
                // Either the server goes away, or the low bit of the first byte is flipped so the
                // package no longer matches its MD5.
                if (networkDown) s.Runner.Server.Stop(); else bytes[0] ^= 1;
                s.Do("tap levelItem2");
                s.Do("wait 1");
                Assert.Contains(networkDown ? AppConst.NoNetworkAlertMsg : "资源校验失败，请重新下载", s.Screen);
                Assert.Equal("MainScene", s.Scene);
                // After the failure the progress bar is hidden, the badge is back to download and
                // the game package is not marked complete.
                Assert.False(Item(2).levelProgress.activeSelf);
                Assert.Same(Item(2).spriteDownload, Item(2).imgStatus.GetComponent<UnityEngine.UI.Image>().sprite);
                Assert.NotEqual(DownloadStatus.DownloadComplete, LevelResService.getInstance().GetResInfo(2, LevelResType.Game).DownloadStatus);
                Assert.Empty(s.Errors);
                // With the server stopped there is nothing to retry against.
                if (networkDown) return;
                // Flipping the same bit again restores the original bytes, so the retry gets a
                // package that passes the check.
                bytes[0] ^= 1;
                // The alert is dismissed first, and the second tap starts a new download that
                // reaches VideoScene.
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                s.Do("tap levelItem2");
                s.Do("wait 3");
                Assert.Equal("VideoScene", s.Scene);
                Assert.Empty(s.Errors);
            }
        }

        /// <summary>A queue that fails after the map was left alerts, and starts no cleanup on the item that is gone.</summary>
        [Fact]
        public void DownloadFailingAfterTheMapIsLeftAlertsWithoutError()
        {
            using (var s = Map(vip: true))
            {
                Guided();
                bool hold = true;
                UnityWebRequest.Held = url => hold && url.Contains("/files/");
                s.Do("tap levelItem2");
                // The map is left while the package requests are held; the server then stops and
                // the hold is released, so the failure arrives after levelItem2 is gone.
                s.Do("scene SettingScene");
                s.Runner.Server.Stop();
                hold = false;
                s.Do("wait 2");
                Assert.Contains(AppConst.NoNetworkAlertMsg, s.Screen);
                // Errors only collects lines starting with "Exception", so lines starting with
                // "Error" are checked here separately.
                Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error"));
            }
        }

        /// <summary>With no list cached (a first launch) and the list request failing, the map says so.</summary>
        [Fact]
        public void LevelListFailingWithNoneCachedShowsTheFailure()
        {
            using (var s = Map())
            {
                // With the server down, the in-memory list cleared and the saved list file
                // deleted, the reload has neither a cache nor a network to fill the map from.
                s.Runner.Server.Stop();
                LevelListInfoService.getInstance().SetList(null);
                File.Delete(PathHelper.GetConfigPath() + "LevelListInfoList.txt");
                s.Do("scene MainScene");
                s.Do("wait 1");
                Assert.Contains("PanelMessage/textMsg: " + AppConst.NoNetworkAlertMsg, s.Screen);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void LevelsInDevelopmentStepModeAndDailyLimitHold()
        {
            using (var s = Map(vip: true))
            {
                Guided();
                // Level 11 gives the in-development message even for a VIP.
                s.Do("tap levelItem11");
                Assert.Contains("正在开发中，敬请期待！", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // With FreeModeIndex 0, level 2 shows the lock badge because level 1 is
                // unfinished, and tapping it explains that the previous level comes first.
                PlayerPrefs.SetInt(UserDefaultKey.FreeModeIndex, 0);
                s.Do("scene MainScene");
                Assert.Same(Item(2).spriteLock, Item(2).imgStatus.GetComponent<UnityEngine.UI.Image>().sprite);
                s.Do("tap levelItem2");
                Assert.Contains("要先完成上一关，才能继续学习后面的内容", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // Free mode; the sign-in set the daily limit to two new levels.
                PlayerPrefs.SetInt(UserDefaultKey.FreeModeIndex, 1);
                Assert.Equal(2, PlayerPrefs.GetInt(UserDefaultKey.LevelLimit));
                // Two completion times recorded now, with level 3 finished, reach the daily limit
                // of two, so the unfinished level 2 is refused.
                StudyTimeService.getInstance().SetLastCompleteTime();
                StudyTimeService.getInstance().SetLastCompleteTime();
                StudyProgressService.getInstance().UpdateProgressForLevel(3, StudyType.Game, 1, 1);
                s.Do("scene MainScene");
                s.Do("tap levelItem2");
                Assert.Contains("一天只能学习两个关卡，明天再来玩吧", s.Screen);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // A level already finished can be played again.
                s.Do("tap levelItem3");
                // The progress text starting with the game-download label shows that level 3's
                // download began.
                Assert.StartsWith("练习下载：", Item(3).textProgress.text);
                Assert.Empty(s.Errors);
            }
        }

        /// <summary>The map shows the VIP dialog that was left pending (1: welfare, 2: product) once, then clears the flag.</summary>
        [Theory]
        [InlineData(1, "VipWelfare(Clone)")]
        [InlineData(2, "VipProduct(Clone)")]
        public void PendingVipDialogShowsOnce(int flag, string dialog)
        {
            using (var s = Map())
            {
                Guided();
                // The flag is set before the reload so the map finds it pending when it loads.
                PlayerPrefs.SetInt(UserDefaultKey.IsShowVipDialogCheck, flag);
                s.Do("scene MainScene");
                Assert.NotNull(GameObject.Find(dialog));
                // Showing the dialog resets the flag to 0, so the second reload shows none.
                Assert.Equal(0, PlayerPrefs.GetInt(UserDefaultKey.IsShowVipDialogCheck));
                s.Do("scene MainScene");
                Assert.Null(GameObject.Find(dialog));
                Assert.Empty(s.Errors);
            }
        }
    }
}
