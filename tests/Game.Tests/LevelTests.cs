/*
 * Plays level 1 end to end through a scripted Session (sign in, tap, drag, contact, wait and scene
 * commands) and checks scene flow, gold, server progress and tool-bar state. Enter signs in a
 * guest and taps into scene_1. Until advances the game in half-second steps until a condition
 * holds. Get reads private fields by reflection, so tests can wait on flags such as canSelect and
 * Scene_num. Round answers one question of scene_2..4 from Answer_List and the children on screen,
 * and Play repeats Round for five rounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Playing a level (issue 6): the four game scenes, tips, gold collector, level over, back button and tool bar.</summary>
    public class LevelTests
    {
        /// <summary>A guest in level 1's scene_1, reached from the map through the transition and the video.</summary>
        static Session Enter(Action beforeLevel = null)
        {
            var s = new Session().SignIn();
            // Runs after sign-in but before the level item is tapped, so preferences it sets are
            // already in place when the level loads.
            beforeLevel?.Invoke();
            s.Do("tap levelItem1");
            Until(s, () => s.Scene == "scene_1");
            return s;
        }

        /// <summary>
        /// Each try costs one 0.5 second wait, so the default max of 120 allows 60 simulated
        /// seconds. done is checked once more after the loop, so a condition that turns true on the
        /// last wait still passes.
        /// </summary>
        static void Until(Session s, Func<bool> done, int max = 120)
        {
            for (int i = 0; i < max && !done(); i++) s.Do("wait 0.5");
            Assert.True(done(), "timed out in " + s.Scene);
        }

        /// <summary>
        /// Looks the field up by exact name on the runtime type, public or not. A missing name
        /// gives a null FieldInfo and a NullReferenceException, and T must match the field's type
        /// exactly for value types such as int.
        /// </summary>
        static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o); }

        /// <summary>
        /// Null when the AudioSource has no clip; throws if no object has that name.
        /// </summary>
        static string Clip(string source) { AudioClip c = GameObject.Find(source).GetComponent<AudioSource>().clip; return c == null ? null : c.name; }

        /// <summary>
        /// One round of scene_2..4: optionally a wrong tap first (it must count and replay the prompt), then the right one.
        /// The right side holds the asked-for count: in Scene3 the side showing one character (answer 0) or several (1), elsewhere
        /// the side whose first child is named for the answer. Returns the side showing Scene3's single character.
        /// </summary>
        static string Round(Session s, ILMonoBehaviour sc, bool wrongFirst)
        {
            string single = null;
            // Read before any tap: it indexes this round's answer and is the value Scene_num must
            // pass at the end.
            int round = Get<int>(sc, "Scene_num");
            // k = 0 is the deliberate wrong tap and k = 1 the right one; without wrongFirst the
            // loop starts at 1 and taps once.
            for (int k = wrongFirst ? 0 : 1; k < 2; k++)
            {
                // Input is refused while the prompt plays, so each tap first waits for canSelect.
                Until(s, () => Get<bool>(sc, "canSelect"));
                // wrong is captured before tapping so the wrong tap can be shown to add exactly
                // one.
                int ans = Get<List<int>>(sc, "Answer_List")[round], wrong = Get<int>(sc, "wrong");
                // The side with exactly one active child whose name starts with LS. For example,
                // Left with one and Right with three gives "Left"; if neither side has exactly
                // one, the result is null.
                single = new[] { "Left", "Right" }.FirstOrDefault(n => GameObject.Find(n).transform.Cast<Transform>().Count(c => c.name.StartsWith("LS") && c.gameObject.activeSelf) == 1);
                // Scene3: with single "Left" and ans 0, Left gives (true) == (true) and is chosen;
                // with ans 1, only Right gives false == false. Other scenes pick the side whose
                // first child is named ans, e.g. "3" for ans 3.
                string right = new[] { "Left", "Right" }.First(n => sc is Scene3 ? (n == single) == (ans == 0) : GameObject.Find(n).transform.GetChild(0).name == ans + "");
                string side = k == 0 ? (right == "Left" ? "Right" : "Left") : right;
                // Scene2 takes the tap on the side itself, the others on its first child, e.g.
                // "Left/3". A reply line starting with "no " means the tap did not land, so none
                // may appear.
                Assert.Null(s.Do("tap " + (sc is Scene2 ? side : side + "/" + GameObject.Find(side).transform.GetChild(0).name)).Split('\n').FirstOrDefault(l => l.StartsWith("no ")));
                if (k == 0)
                {
                    // After a wrong tap the counter rises by one and GameAudio holds the clip
                    // named for the answer, i.e. the prompt is spoken again.
                    Until(s, () => Get<bool>(sc, "canSelect"));
                    Assert.Equal(wrong + 1, Get<int>(sc, "wrong"));
                    Assert.Equal(ans + "", Clip("GameAudio"));
                }
            }
            // Only the right tap moves Scene_num on, so this proves the round was accepted.
            Until(s, () => Get<int>(sc, "Scene_num") == round + 1);
            return single;
        }

        /// <summary>Plays the scene named (already loading or loaded) through its five rounds; wrong: a wrong tap in every round.</summary>
        static ILMonoBehaviour Play(Session s, string scene, bool wrongEach = false, bool wrongFirstRound = false, ISet<string> sides = null)
        {
            Until(s, () => s.Scene == scene);
            // Takes the first enabled ILMonoBehaviour as the scene's controller, so the scene must
            // have just one enabled.
            var sc = UnityEngine.Object.FindObjectsOfType<ILMonoBehaviour>().First(b => b.enabled);
            for (int r = 0; r < 5; r++)
            {
                string single = Round(s, sc, wrongEach || (wrongFirstRound && r == 0));
                // Scene3 adds the single-character side; other scenes may add null.
                sides?.Add(single);
            }
            return sc;
        }

        /// <summary>
        /// Takes the most recently added server user as the one this session signed in.
        /// </summary>
        static GameServer.ServerStub.User User(Session s) { return s.Runner.Server.Users.Last(); }
        /// <summary>
        /// finish_num of level 1's scene detail, or 0 before the server has recorded any.
        /// </summary>
        static int Finished(Session s) { return User(s).SceneDetail.TryGetValue(1, out var d) ? (int)d["finish_num"] : 0; }

        [Fact]
        public void Scene1DragsThePlayerRunsTheRoundsAndEndsWithGoldAndTheLessonVideo()
        {
            using var s = Enter();
            var sc = UnityEngine.Object.FindObjectOfType<ObraLio.Scene1>();
            Transform player = GameObject.Find("PlayerRoot").transform;
            s.Do("drag Player 3 -2.68");
            // The drag comes while the opening prompt plays, so the player must stay at x = 0.
            Assert.Equal(0f, player.position.x);   // no drag while the prompt plays
            for (int round = 0; round < 4; round++)
            {
                Until(s, () => Get<bool>(sc, "canTouch"));
                // Alternates sides: rounds 0 and 2 drag to x = 3, rounds 1 and 3 drag to x = -3.
                s.Do("drag Player " + (round % 2 == 0 ? 3 : -3) + " -2.68");
                Assert.Equal(round % 2 == 0 ? 3f : -3f, player.position.x, 2);
                s.Do("contact ya0 inPos");          // not sprayed yet: does not count
                Assert.Equal(0, sc.finish_time);
                // Each item counts only after the player touches it and it then reaches inPos;
                // total is re-read from the scene on every pass.
                for (int k = 0; k < Get<int>(sc, "total"); k++) { s.Do("contact Player ya" + k); s.Do("contact ya" + k + " inPos"); }
                Until(s, () => sc.Scene_num == round + 1);
            }
            // After the fourth round, scene_1 goes to the lesson video and then on to scene_2.
            Until(s, () => s.Scene == "VideoScene");
            Until(s, () => s.Scene == "scene_2");
            Assert.Equal(30, LevelSceneHelper.Gold);   // two videos and scene_1
            Assert.Equal(1, Finished(s));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void Scenes2To4JudgeRightAndWrongReplayThePromptKeepProgressAndCompleteTheLevel()
        {
            using var s = Enter();
            // Jumps straight from scene_1, so the finish counts below rise one per completed
            // scene: 2, 3, then 4.
            s.Do("scene scene_2");
            Until(s, () => GameObject.Find("LevelTips") != null);
            Until(s, () => Clip("GameAudio") == "start");   // the tips speak the opening prompt
            // Only round 1 has a wrong tap, so wrong ends at 1; wrongEach in scene_3 gives one per
            // round, i.e. 5.
            Assert.Equal(1, Get<int>(Play(s, "scene_2", wrongFirstRound: true), "wrong"));
            Until(s, () => s.Scene == "scene_3");
            Assert.Equal(2, Finished(s));
            Assert.Equal(5, Get<int>(Play(s, "scene_3", wrongEach: true), "wrong"));
            Until(s, () => s.Scene == "scene_4");
            Assert.Equal(3, Finished(s));
            Play(s, "scene_4", wrongFirstRound: true);
            Until(s, () => GameObject.Find("LevelOver") != null);
            Assert.Equal(4, Finished(s));
            // The tool bar is removed once the level-over screen is up.
            Assert.Null(GameObject.Find("LevelTool"));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void Scene3PutsTheAskedForGroupOnEitherSideAndCountsItRight()
        {
            using var s = Enter();
            var sides = new HashSet<string>();
            // Which side holds the single character varies between plays, so up to three plays are
            // tried, stopping once both sides have been seen.
            for (int play = 0; play < 3 && sides.Count < 2; play++)
            {
                s.Do("scene scene_3");
                Assert.Equal(0, Get<int>(Play(s, "scene_3", sides: sides), "wrong"));
            }
            Assert.Equal(2, sides.Count);
        }

        [Fact]
        public void GoldCollectorFliesCoinsTakesTheCoinTapAndCallsBackOnce()
        {
            using var s = Enter();
            int loads = 0;
            // Counts scene_3 loads, to prove the gold collector's callback starts the next scene
            // only once.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> count = (sc, m) => { if (sc.name == "scene_3") loads++; };
            s.Do("scene scene_2");
            Play(s, "scene_2");
            Until(s, () => GameObject.Find("coin_0") != null);
            Assert.NotNull(GameObject.Find("GoldCollecter"));
            // Subscribed only after scene_2 is played, so only loads caused by the coin tap are
            // counted.
            SceneManager.sceneLoaded += count;
            try
            {
                s.Do("tap coin");
                // The coin tap stores USER_DEFAULT_CLICK and disables the coin, so a second tap
                // cannot fire the callback again.
                Assert.True(PlayerPrefs.HasKey("USER_DEFAULT_CLICK"));
                Assert.False(GameObject.Find("coin").GetComponent<TriggerButtonComponent>().Interactable);
                Until(s, () => s.Scene == "scene_3");
                // Ten more seconds give any second load the time to happen before loads is
                // checked.
                s.Do("wait 10");
            }
            finally { SceneManager.sceneLoaded -= count; }
            Assert.Equal(1, loads);
            Assert.Null(GameObject.Find("GoldCollecter"));
        }

        [Fact]
        public void LevelOverKeepsBetterStarsAddsGoldSendsProgressSharesReplaysAndReturns()
        {
            using var s = Enter();
            s.Do("scene scene_4");
            Play(s, "scene_4");
            Until(s, () => GameObject.Find("LevelOver") != null);
            var over = UnityEngine.Object.FindObjectOfType<LevelOverBehaviour>();
            Until(s, () => over.armatureAnim.animation.lastAnimationName == "7");   // three stars
            Assert.Equal(20, LevelSceneHelper.Gold);
            Assert.Equal(20, User(s).Credit);
            Assert.Equal(20, Membership.Instance.Gold);
            // Level 1's progress as the server holds it; its second element is the star count, 3
            // here.
            Assert.Equal(new[] { 1, 3, 0 }, User(s).Progress[1]);

            string png = LevelResService.getInstance().GetGamePath(1) + "Share/share.png";   // the share picture the level ships
            // The share step needs this file to exist, so a 4 x 4 PNG is written at the level's
            // share path.
            Directory.CreateDirectory(Path.GetDirectoryName(png));
            File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
            s.Do("click LevelOverBehaviour.ClickShare");
            s.Do("tap wxpy"); s.Do("tap qq");
            var calls = AndroidSide.Calls.Where(c => c.Method == "weChatShare" || c.Method == "qqShare").ToList();
            Assert.Equal(new[] { "weChatShare", "qqShare" }, calls.Select(c => c.Method));
            // The first share call's second argument is a file path that must exist.
            Assert.True(File.Exists(calls[0].Args[1]));
            Assert.DoesNotContain(Resources.FindObjectsOfTypeAll<Texture2D>(), t => t.format == TextureFormat.ARGB32);   // the capture, once its PNG is written

            s.Do("click LevelOverBehaviour.ClickRePlay");
            Until(s, () => s.Scene == "scene_1");
            s.Do("scene scene_4");
            Play(s, "scene_4", wrongEach: true);
            Until(s, () => GameObject.Find("LevelOver") != null);
            over = UnityEngine.Object.FindObjectOfType<LevelOverBehaviour>();
            Until(s, () => over.armatureAnim.animation.lastAnimationName == "9");   // fewer stars than before: none shown
            Assert.Equal(3, User(s).Progress[1][1]);
            Assert.Equal(3, StudyProgressService.getInstance().GetProgress(1).Star);
            s.Do("click LevelOverBehaviour.ClickReturn");
            Until(s, () => s.Scene == "MainScene");
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void BackButtonPausesResetsAndReturnsAndTheToolBarMovesBetweenSteps()
        {
            using var s = Enter();
            s.Do("tap btnPause");
            // Pause stops game time and shows the tool panel; Continue restores scale 1 and hides
            // it.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(LevelSceneHelper.IsShowToolPanel());
            s.Do("tap backPanel/btnContinue");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(LevelSceneHelper.IsShowToolPanel());

            var first = UnityEngine.Object.FindObjectOfType<ObraLio.Scene1>();
            s.Do("click GameBackBehaviour.ClickBtnBack");
            Assert.Equal(0f, Time.timeScale);
            s.Do("tap btnContinue");
            Assert.Equal(1f, Time.timeScale);
            // Continue after the back button resumes the same Scene1 instance, unlike Reset below.
            Assert.Same(first, UnityEngine.Object.FindObjectOfType<ObraLio.Scene1>());
            s.Do("click GameBackBehaviour.ClickBtnBack");
            s.Do("tap btnReset");
            // A new Scene1 instance proves Reset reloaded the scene rather than just resuming it.
            Until(s, () => UnityEngine.Object.FindObjectOfType<ObraLio.Scene1>() != first && s.Scene == "scene_1");
            Assert.Equal(1f, Time.timeScale);

            // Next and Pre step between scene_1 and the lesson video.
            s.Do("tap btnNext");
            Until(s, () => s.Scene == "VideoScene");
            s.Do("tap btnPre");
            Until(s, () => s.Scene == "scene_1");
            s.Do("click GameBackBehaviour.ClickBtnBack");
            s.Do("tap btnReturn");
            Until(s, () => s.Scene == "MainScene");
            Assert.Null(GameObject.Find("LevelTool"));
            Assert.Empty(s.Errors);
        }

        [Fact]
        public void LessonKeepsThePassTeachingLockAndItsBackButtonAsksToLeave()
        {
            // With PassTeaching set before the level loads, Next is disabled in the lesson video
            // and Pre stays enabled.
            using var s = Enter(() => PlayerPrefs.SetInt(UserDefaultKey.PassTeaching, 1));
            s.Do("tap btnNext");
            Until(s, () => s.Scene == "VideoScene");
            Assert.False(GameObject.Find("LevelTool").GetComponent<LevelTool>().btnNext.GetComponent<UnityEngine.UI.Button>().enabled);
            Assert.True(GameObject.Find("LevelTool").GetComponent<LevelTool>().btnPre.GetComponent<UnityEngine.UI.Button>().enabled);
            s.Do("click GameBackBehaviour.ClickBtnBack");
            // In the video the back button keeps game time running and asks for confirmation
            // through a message box before leaving.
            Assert.Equal(1f, Time.timeScale);
            s.Do("click MessageBoxBehaviour.OnClickConfirm");
            Until(s, () => s.Scene == "MainScene");
            Assert.Null(GameObject.Find("LevelTool"));
        }
    }
}
