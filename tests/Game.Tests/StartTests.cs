using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginScene()
        {
            using (var s = new Session())
            {
                Assert.Equal("LoginScene", s.Scene);
                Assert.Contains("taps:", s.Do("screen"));
                Assert.Empty(s.Errors);
            }
        }

        /// <summary>The parental gate: two digit taps; the right product runs the confirm action, a wrong one the cancel action.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ParentalGateRunsConfirmOnlyForTheRightAnswer(bool right)
        {
            using (var s = new Session())
            {
                string result = null;
                GameManager.Instance.ShowParentalgate(() => result = "confirm", () => result = "cancel");
                Match m = Regex.Match(s.Do("screen"), @"textQuestion: (\d)  X  (\d)");
                int answer = int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value);
                if (!right) answer = answer == 99 ? 98 : answer + 1;
                s.Do("click ParentalgateUI.OnClickAnswer " + answer / 10);
                s.Do("click ParentalgateUI.OnClickAnswer " + answer % 10);
                Assert.Equal(right ? "confirm" : "cancel", result);
                Assert.DoesNotContain("textQuestion", s.Screen);
            }
        }

        /// <summary>A settings reply without the product, price and dialog objects maps with their defaults.</summary>
        [Fact]
        public void SettingsWithoutPopupObjectsMap()
        {
            var reply = new JsonDataHelper().GetModel<SettingInfo>(true, "{\"err_code\":0,\"err_msg\":\"\",\"data\":{\"service_email\":\"a@b.c\"}}");
            Assert.Equal("a@b.c", reply.Data.ServiceEmail);
            Assert.Equal("", reply.Data.ProductAppId);
            Assert.Equal(0, reply.Data.DialogEnable);
        }

        /// <summary>AsyncEvent runs an action with a long delay, also when a shorter one is asked for after it.</summary>
        [Fact]
        public void AsyncEventRunsLongDelayedActions()
        {
            using (var s = new Session())
            {
                bool first = false, second = false;
                AsyncThread.AsyncEvent._instance.Create(() => first = true, 25f);
                s.Do("wait 26");
                Assert.True(first);
                AsyncThread.AsyncEvent._instance.Create(() => second = true, 30f);
                AsyncThread.AsyncEvent._instance.Create(() => { }, 1f);
                s.Do("wait 31");
                Assert.True(second);
            }
        }
    }
}
