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
                Assert.Contains("GameManager", s.Screen);
            }
        }
    }
}
