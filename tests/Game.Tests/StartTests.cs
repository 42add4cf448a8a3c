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
    }
}
