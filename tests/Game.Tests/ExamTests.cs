/*
 * Each test signs in through List, which can make the user VIP and mark lessons done, and then
 * opens the exam list. Tests hold downloads with UnityWebRequest.Held and count requests with
 * Session.Requests. Until runs frames with short real sleeps, since some checks answer off the
 * main thread, and Started waits for the quiz scene scene_1. Answer plays the questions in order,
 * right or wrong per flag, through taps and contacts, with a Submit after each. Item(i) is the
 * list entry for exam i + 1, and Res(id) is that exam's resource info.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MathTest;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    /// <summary>ExamListScene: the exam list, downloading an exam, the maths quiz, and back.</summary>
    public class ExamTests
    {
        /// <summary>A fresh program signed in as a guest, the lessons given complete, on the exam list.</summary>
        static Session List(bool vip = false, params int[] lessonsDone)
        {
            var s = new Session().SignIn(vip);
            Assert.Equal(vip, Membership.GetInstance().Vip);
            // Each listed lesson id is recorded as a finished game level, which is what opens the
            // exam with the same id.
            foreach (int id in lessonsDone) StudyProgressService.getInstance().UpdateProgressForLevel(id, StudyType.Game, 3, 3);
            s.Do("scene ExamListScene");
            Assert.Equal("ExamListScene", s.Scene);
            return s;
        }

        static ExamListItem Item(int i) { return GameObject.Find("Item" + i).GetComponent<ExamListItem>(); }
        static ModuleResInfo Res(int id) { return ExamListResService.getInstance().GetResInfo(id); }

        /// <summary>Runs frames until the check off the main thread (real time) has answered, as the engine's frames would.</summary>
        static void Until(Session s, Func<bool> done)
        {
            // Runs at most 300 rounds of a 5 ms sleep plus 0.05 s of frames, about 1.5 s real and
            // 15 s frame time. It ends early once done is true and returns quietly if it never is,
            // leaving the caller's assert to fail.
            for (int i = 0; i < 300 && !done(); i++) { System.Threading.Thread.Sleep(5); s.Do("wait 0.05"); }
        }

        static void Started(Session s) { Until(s, () => s.Scene == "scene_1"); Assert.Equal("scene_1", s.Scene); s.Do("wait 0.05"); }

        static void Submit(Session s) { s.Do("tap button"); s.Do("wait 2.5"); }

        /// <summary>Answers the five questions (single choice, up and down, multi-select, draw line, drag), each right or wrong; given four, stops at the drag.</summary>
        static void Answer(Session s, bool[] right)
        {
            s.Do("wait 1.5");
            for (int q = 0; q < 2; q++)
            {
                s.Do(right[q] ? "tap object_1" : "tap object_2");
                Submit(s);
            }
            s.Do("tap object_1");
            s.Do(right[2] ? "tap object_3" : "tap object_2");
            Submit(s);
            // Questions one and two take object_1 as right and object_2 as wrong; the multi-select
            // takes object_1 with object_3 as right and object_1 with object_2 as wrong.
            for (int n = 1; n <= 5; n++)
            {
                s.Do("tap object_" + n);
                // Line n is drawn from object_n, and its tip touches object-n when right or
                // object-(6 - n) when wrong, so a wrong set pairs 1 with 5, 2 with 4 and 3 with
                // itself.
                s.Do("contact line_" + n + "/tip object-" + (right[3] ? n : 6 - n));
            }
            Submit(s);
            // Four flags end after the line question, leaving the quiz on the drag question.
            if (right.Length < 5) return;
            // When right, items ending in 1 go left and those ending in 2 go right. When wrong,
            // the test flips for all but 21 and 22: 11 and 31 go right, 12 and 32 go left, while
            // 21 stays left and 22 stays right, so only pairs 1 and 3 are swapped.
            foreach (string item in new[] { "11", "21", "31", "12", "22", "32" })
                s.Do("contact object_" + item + " " + ((item.EndsWith("1") == (right[4] || item == "21" || item == "22")) ? "left" : "right"));
            s.Do("wait 1");
            Submit(s);
        }

        [Fact]
        public void ListShowsPagesOfEightWithLocksFromCache()
        {
            using (var s = List(false, 1))
            {
                // Eight items fit on a page: Item7 (exam 8) ends page0 and Item9 sits on page1,
                // with one dot for each of the two pages.
                Assert.Contains("page0/Item7/textTitle: 第8课测试", s.Screen);
                Assert.Contains("page1/Item9/textTitle: 第10课测试", s.Screen);
                Assert.Equal(2, GameObject.Find("pageControl").transform.childCount);
                // The lesson done and the first exam: open to download; the others locked.
                Assert.False(Item(0).goLock.activeSelf);
                Assert.True(Item(0).goDownload.activeSelf);
                Assert.True(Item(1).goLock.activeSelf);
                // A drag of 1000 to the left reaches the last page, so the scroll ends at 1 and
                // page1's image turns white.
                s.Do("drag pageView -1000 0");
                Assert.Equal(1f, GameObject.Find("pageView").GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition);
                Assert.Equal(Color.white, GameObject.Find("page1").GetComponent<UnityEngine.UI.Image>().color);
                s.Do("tap Item1");
                Assert.Contains("需要学习完第二关，才能解锁这个测试关卡", s.Screen);
                // The lesson done is not enough for exam 2 without VIP.
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                // With lesson 2 now done, the list rebuilt from cache still locks exam 2 for a
                // user without VIP, and no list or package request is sent again.
                StudyProgressService.getInstance().UpdateProgressForLevel(2, StudyType.Game, 3, 3);
                int lists = Session.Requests("v1/test/list"), packages = Session.Requests("v1/test/package");
                s.Do("scene ExamListScene");
                Assert.Equal(lists, Session.Requests("v1/test/list"));
                Assert.Equal(packages, Session.Requests("v1/test/package"));
                Assert.True(Item(1).goLock.activeSelf);
                s.Do("tap Item1");
                Assert.Contains("购买课程后，才能进入这关评测", s.Screen);
                Assert.Equal(DownloadStatus.WaitDownload, Res(2).DownloadStatus);
                // Fetched again once the server's cache time moves.
                s.Runner.Server.BumpCacheTimes();
                CacheTimeService.getInstance().RequestCacheTime();
                s.Do("wait 1");
                s.Do("scene ExamListScene");
                Assert.Equal(lists + 1, Session.Requests("v1/test/list"));
                Assert.Equal(packages + 1, Session.Requests("v1/test/package"));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void VipOpensEveryExamWhoseLessonIsDone()
        {
            // For a VIP user with lesson 2 done, exam 2 opens while exam 3, whose lesson is not
            // done, stays locked.
            using (var s = List(true, 2))
            {
                Assert.False(Item(1).goLock.activeSelf);
                Assert.True(Item(2).goLock.activeSelf);
                s.Do("tap Item1");
                Started(s);
                Assert.Equal(2, ExamSceneHelper.ItemId);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void DownloadShowsProgressPausesOnSecondTapThenChecksAndStartsQuiz()
        {
            using (var s = List(false, 1))
            {
                bool hold = true;
                // The predicate reads the local hold, so setting hold to false later releases the
                // zip download without replacing the predicate.
                UnityWebRequest.Held = url => hold && url.EndsWith(".zip");
                s.Do("tap Item0");
                Assert.Equal(DownloadStatus.Downloading, Res(1).DownloadStatus);
                Assert.True(Item(0).goProgressBg.activeSelf);
                // While held, the progress bar is expected at half and the size text at 0.0/0.0MB.
                Assert.Equal(0.5f, Item(0).imgProgress.fillAmount);
                Assert.Contains("Item0/goProgressBg/text_size: 0.0/0.0MB", s.Screen);
                // A second tap pauses the download: the status returns to WaitDownload, the
                // download mark comes back, and a second later no saved file is left.
                s.Do("tap Item0");
                Assert.Equal(DownloadStatus.WaitDownload, Res(1).DownloadStatus);
                Assert.True(Item(0).goDownload.activeSelf);
                Assert.False(Item(0).goProgressBg.activeSelf);
                s.Do("wait 1");
                Assert.False(File.Exists(Res(1).SavePath));
                Assert.Equal("ExamListScene", s.Scene);
                hold = false;
                // With the hold lifted, one tap downloads, unzips, checks and starts the quiz on
                // the first of its five questions.
                s.Do("tap Item0");
                Started(s);
                Assert.Equal(DownloadStatus.DownloadComplete, Res(1).DownloadStatus);
                Assert.True(File.Exists(ExamListResService.getInstance().GetItemPath(1) + "Json/1/question.json"));
                Assert.Contains("textManager/question: 数一数，一共有几个苹果？", s.Screen);
                Assert.Contains("textManager/label: 1/5", s.Screen);
                s.Do("tap back");
                Assert.Equal("ExamListScene", s.Scene);
                Assert.False(Item(0).examScoreBg.activeSelf);
                Assert.Empty(s.Errors);
            }
        }

        /// <summary>On mobile data a download goes on to the parent's check while the learning settings allow it (their default), and is refused once they are switched off.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MobileDataDownloadFollowsTheLearningSetting(bool allowed)
        {
            using (var s = List(false, 1))
            {
                if (!allowed) PlayerPrefs.SetInt(UserDefaultKey.Allow4GDownload, 0);   // as the learning settings store "off"
                Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
                // The finally sets the network back to LAN even if the tap throws, so no later
                // test runs on mobile data.
                try { s.Do("tap Item0"); }
                finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
                // Exactly one of the two messages appears: the refusal when downloads on mobile
                // data are off, or the parent's check when they are on; in neither case has a
                // download started.
                Assert.Equal(!allowed, s.Screen.Contains("当前设置为4G网络环境下，不允许下载！"));
                Assert.Equal(allowed, s.Screen.Contains("4G环境下载，需要家长验证"));
                Assert.NotEqual(DownloadStatus.Downloading, Res(1).DownloadStatus);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void FailedOrCorruptDownloadShowsErrorAndRetapDownloadsAgain()
        {
            using (var s = List(false, 1))
            {
                string url = Res(1).FileUrl;
                // With a URL the server does not have, the download fails and the item goes back
                // to its download mark.
                Res(1).FileUrl = url.Replace(".zip", "x.zip");
                s.Do("tap Item0");
                Assert.Equal(DownloadStatus.WaitDownload, Res(1).DownloadStatus);
                Assert.True(Item(0).goDownload.activeSelf);
                Assert.False(Item(0).goProgressBg.activeSelf);
                // Another exam's package: its MD5 is not this file's, so the check fails.
                Res(1).FileUrl = Res(2).FileUrl;
                s.Do("tap Item0");
                Until(s, () => !Item(0).goLoading.activeSelf);
                Assert.Equal("ExamListScene", s.Scene);
                Assert.True(Item(0).goDownload.activeSelf);
                Assert.False(Item(0).goLoading.activeSelf);
                Assert.Equal(DownloadStatus.WaitDownload, Res(1).DownloadStatus);
                Res(1).FileUrl = url;
                // Counts requests for the real package so far; each repair below must add exactly
                // one.
                int downloads = Session.Requests(url);
                s.Do("tap Item0");
                Started(s);
                Assert.Equal(downloads + 1, Session.Requests(url));
                // The unzipped bundle gone: the check before the quiz says so and the next tap downloads again.
                s.Do("scene ExamListScene");
                // Deleting the unzipped levelresources bundle after a good install leaves a gap
                // that only the check before the quiz finds.
                File.Delete(ExamListResService.getInstance().GetAssetBundleFilePath(1, "levelresources"));
                s.Do("tap Item0");
                Assert.Contains("同步测试资源缺失，请重新下载", s.Screen);
                Assert.Equal(DownloadStatus.WaitDownload, Res(1).DownloadStatus);
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                s.Do("tap Item0");
                Started(s);
                Assert.Equal(downloads + 2, Session.Requests(url));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void QuizGradesEachKindShowsScoreAndFeedbackAndSavesIt()
        {
            using (var s = List(false, 1))
            {
                s.Do("tap Item0");
                Started(s);
                Assert.Contains("speaker", s.Screen);
                // Only the first single choice is wrong: 4 of 5 right gives 80 and one feedback
                // page.
                Answer(s, new[] { false, true, true, true, true });
                Assert.Contains("overPage/title/userScore: 80", s.Screen);
                Assert.Contains("feedback/title: 错误1/1", s.Screen);
                // The camera sits at y 9.5 on the results and moves to 19 for the feedback pages.
                Assert.Equal(9.5f, Camera.main.transform.position.y);
                // The wrong single choice shows the picture picked on its feedback page.
                s.Do("tap btnWrong");
                Assert.Equal(19f, Camera.main.transform.position.y);
                Transform pages = Feedback.ProxyFace.content.transform;
                Assert.True(pages.GetChild(1).gameObject.activeSelf);
                Assert.False(pages.GetChild(2).gameObject.activeSelf);
                // Feedback page 1 is shown and page 2 is hidden, and its panel's wrong image is
                // the picture that was tapped.
                Assert.Equal("q0b", pages.GetChild(1).Find("panel").GetComponent<_2or3setPicture>().wrong.sprite.name);
                s.Do("tap btnReturn");
                Assert.Equal(9.5f, Camera.main.transform.position.y);
                // The score is saved locally at once and reaches the server's copy of the user
                // within a second.
                Assert.Equal(80, StudyProgressService.getInstance().GetProgress(1).Exam);
                s.Do("wait 1");
                Assert.Equal(80, s.Runner.Server.FindUser(Membership.GetInstance().UserId).Progress[1][2]);
                s.Do("tap back");
                Assert.Equal("ExamListScene", s.Scene);
                Assert.True(Item(0).examScoreBg.activeSelf);
                Assert.Equal("80", Item(0).examScore.text);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void EveryWrongKindCountsAndFeedbackPagesWalkTheWrongOnes()
        {
            using (var s = List(false, 1))
            {
                StudyProgressService.getInstance().UpdateProgressForLevel(1, StudyType.Exam, 60, 0);
                s.Do("tap Item0");
                Started(s);
                // Only the first answer is right, which gives 20 points and four feedback pages.
                Answer(s, new[] { true, false, false, false, false });
                Assert.Contains("overPage/title/userScore: 20", s.Screen);
                Assert.Contains("feedback/title: 错误1/4", s.Screen);
                // The results page marks each kind (images0 right, images1 wrong); the feedback pages show what was picked.
                Transform results = OverPageManager.ProxyFace.content.transform;
                Assert.Equal(new[] { "images1", "images1", "images0", "images1" }, new[] { "3/mark", "4/mark1", "4/mark3", "5/mark1" }.Select(p => results.Find(p).GetComponent<UnityEngine.UI.Image>().sprite.name));
                s.Do("tap btnWrong");
                Transform pages = Feedback.ProxyFace.content.transform;
                Assert.True(pages.GetChild(2).gameObject.activeSelf);
                // The feedback pages replay the picks: object_1 and object_2 chosen in the
                // multi-select, and drag item 1 on one side only.
                Assert.Equal(new[] { true, true, false }, new[] { "3/select1", "3/select2", "3/select3" }.Select(p => pages.Find(p).gameObject.activeSelf));
                Assert.Equal(new[] { false, true }, new[] { "4/lines/0/line_1", "4/lines/0/line_5" }.Select(p => pages.Find(p).gameObject.activeSelf));
                Assert.NotEqual(pages.Find("5/item1left").gameObject.activeSelf, pages.Find("5/item1right").gameObject.activeSelf);
                // Each UpdateTitle 1 steps forward one wrong page, from child 2 at 1/4 to child 3
                // at 2/4, and after four steps to child 5 at 4/4.
                s.Do("click Feedback.UpdateTitle 1");
                Assert.Contains("feedback/title: 错误2/4", s.Screen);
                Assert.True(pages.GetChild(3).gameObject.activeSelf);
                Assert.False(pages.GetChild(2).gameObject.activeSelf);
                s.Do("click Feedback.UpdateTitle 1");
                s.Do("click Feedback.UpdateTitle 1");
                s.Do("click Feedback.UpdateTitle 1");
                Assert.Contains("feedback/title: 错误4/4", s.Screen);
                Assert.True(pages.GetChild(5).gameObject.activeSelf);
                // The best score is kept.
                Assert.Equal(60, StudyProgressService.getInstance().GetProgress(1).Exam);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void RetryForMissingResourceInfoBuildsTheListAnew()
        {
            using (var s = List(false, 1))
            {
                // No resource info for exam 1: the retry fetches it and builds the list again, in place of the old one.
                ExamListResService.getInstance().GetList().Remove(Res(1));
                s.Do("tap Item0");
                Assert.Contains("未获取到资源信息", s.Screen);
                s.Runner.Server.BumpCacheTimes();
                CacheTimeService.getInstance().RequestCacheTime();
                s.Do("wait 1");
                // Confirming the message retries: it fetches the info again and rebuilds the list,
                // which must still hold two pages, not a second set added to the first.
                s.Do("click MessageBoxBehaviour.OnClickConfirm");
                s.Do("wait 1");
                Assert.Equal(2, GameObject.Find("scrollContent").transform.childCount);
                s.Do("tap Item0");
                Started(s);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void QuizTakesWhatIsChangedBeforeSubmit()
        {
            using (var s = List(false, 1))
            {
                s.Do("tap Item0");
                Started(s);
                s.Do("wait 1.5");
                for (int q = 0; q < 2; q++) { s.Do("tap object_1"); Submit(s); }
                // A picture picked, the selection cleared, then picked again with the right one: graded right.
                s.Do("tap object_1");
                s.Do("click MultiSelect.CleanSelect");
                s.Do("tap object_1");
                s.Do("tap object_3");
                Submit(s);
                // A line's end takes the point where its tip touched.
                for (int n = 1; n <= 5; n++)
                {
                    s.Do("tap object_" + n);
                    s.Do("contact line_" + n + "/tip object-" + n);
                }
                Transform tip = GameObject.Find("line_1").transform.Find("tip");
                Assert.Equal(tip.position, tip.parent.GetComponent<DrawLine>().triggerPoint);
                Submit(s);
                // A press on the empty space below an item does not pick it up.
                Transform item = GameObject.Find("object_11").transform;
                Vector3 home = item.position;
                // A press 2 units below object_11 and a move 3 units right must leave the item in
                // place; the release and a second's wait end the gesture.
                Input.Press(Camera.main.WorldToScreenPoint(home + Vector3.down * 2));
                s.Do("wait 0.05");
                Input.Move(Camera.main.WorldToScreenPoint(home + Vector3.right * 3));
                s.Do("wait 0.05");
                Assert.Equal(home, item.position);
                Input.Release();
                s.Do("wait 1");
                // Two items put on their sides, then taken out and swapped: graded wrong.
                s.Do("contact object_11 left");
                s.Do("contact object_12 right");
                Physics2D.ReportExit(item.gameObject, GameObject.Find("left"));
                Physics2D.ReportExit(GameObject.Find("object_12"), GameObject.Find("right"));
                s.Do("contact object_11 right");
                s.Do("contact object_12 left");
                foreach (string other in new[] { "21", "31" }) s.Do("contact object_" + other + " left");
                foreach (string other in new[] { "22", "32" }) s.Do("contact object_" + other + " right");
                s.Do("wait 1");
                Submit(s);
                Assert.Contains("overPage/title/userScore: 80", s.Screen);
                Assert.Contains("feedback/title: 错误1/1", s.Screen);
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void LeavingTheQuizAtTheDragQuestionLetsGoOfItsTriggerHandlers()
        {
            // Reads a private static event field of TriggerEventSystem by name; null means no
            // handler is attached.
            Func<string, object> handlers = e => typeof(TriggerEventSystem).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            using (var s = List(false, 1))
            {
                s.Do("tap Item0");
                Started(s);
                // Four flags leave the quiz on the drag question, where its trigger handlers are
                // attached, and going back must detach both the enter and exit handlers.
                Answer(s, new[] { true, true, true, true });
                Assert.NotNull(handlers("OnTriggerEnter2D"));
                s.Do("tap back");
                Assert.Equal("ExamListScene", s.Scene);
                Assert.Null(handlers("OnTriggerEnter2D"));
                Assert.Null(handlers("OnTriggerExit2D"));
                Assert.Empty(s.Errors);
            }
        }

        [Fact]
        public void BackStopsDownloadsAndReturnsToMap()
        {
            using (var s = List(false, 1))
            {
                // Every zip download is held, so the back tap comes while exam 1 is still
                // downloading.
                UnityWebRequest.Held = url => url.EndsWith(".zip");
                s.Do("tap Item0");
                Assert.Equal(DownloadStatus.Downloading, Res(1).DownloadStatus);
                s.Do("tap btnBack");
                s.Do("wait 1");
                Assert.Equal("MainScene", s.Scene);
                // Going back resets the status, leaves no .tmp file next to the save path and
                // clears the downloader's completion callback.
                Assert.Equal(DownloadStatus.WaitDownload, Res(1).DownloadStatus);
                Assert.False(File.Exists(Res(1).SavePath + ".tmp"));
                Assert.Null(Downloader.getInstance().CompleteCallback);
                Assert.Empty(s.Errors);
            }
        }
    }
}
