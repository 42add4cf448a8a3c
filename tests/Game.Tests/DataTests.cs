/*
 * Most tests start a data-layer coroutine straight on GameManager.Instance, run 0.1 s of frames
 * and check what the callback stored in a local tuple. Stopping the session's server gives the
 * transport failure.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The data layer through the DALs as the app calls them: the reply envelope, a server error, a transport failure; and the image loader.</summary>
    public class DataTests
    {
        static (bool ok, string msg, UserInfo user) GuestLogin(Session s)
        {
            (bool, string, UserInfo) result = (false, null, null);
            // The callback overwrites the tuple; if it never runs within the 0.1 s waited, the
            // caller sees (false, null, null).
            GameManager.Instance.StartCoroutine(new UserDal().GuestLoagin((ok, msg, user) => result = (ok, msg, user)));
            s.Do("wait 0.1");
            return result;
        }

        [Fact]
        public void GoodReplyGivesTheModel()
        {
            using (var s = new Session())
            {
                var (ok, _, user) = GuestLogin(s);
                Assert.True(ok);
                Assert.NotNull(user);
                Assert.False(string.IsNullOrEmpty(user.UserToken));
            }
        }

        [Fact]
        public void NonZeroErrCodeGivesTheServersMessage()
        {
            using (var s = new Session())
            {
                (bool ok, string msg) result = (true, null);
                // The result starts with ok set to true, so a callback that never runs fails the
                // Assert.False below; the first callback passed is ignored.
                GameManager.Instance.StartCoroutine(new UserDal().MobileLogin("13800000009", "0000", (a, b, c, d) => { }, (ok, msg, user) => result = (ok, msg)));
                s.Do("wait 0.1");
                Assert.False(result.ok);
                Assert.Equal("验证码错误", result.msg);
            }
        }

        [Fact]
        public void TransportFailureGivesTheNoNetworkMessage()
        {
            using (var s = new Session())
            {
                // With the server stopped, the login's request fails, so the failure path is what
                // answers.
                s.Runner.Server.Stop();
                var (ok, msg, user) = GuestLogin(s);
                Assert.False(ok);
                Assert.Equal(AppConst.NoNetworkAlertMsg, msg);
                Assert.Null(user);
            }
        }

        [Fact]
        public void ImageLoaderAnswersNullWhenTheDownloadFails()
        {
            using (var s = new Session())
            {
                s.Runner.Server.Stop();
                (bool answered, Sprite sprite) result = (false, null);
                // The answered flag separates a callback given a null sprite from no callback at
                // all.
                GameManager.Instance.StartCoroutine(AsyncImageBehaviour.Instance.SetImageBlock(s.Runner.Server.BaseUrl + "files/img/share.png", sp => result = (true, sp)));
                s.Do("wait 0.1");
                Assert.True(result.answered);
                Assert.Null(result.sprite);
            }
        }

        [Fact]
        public void ImageKeepsTheLastUrlAskedForWhenAnEarlierDownloadEndsLater()
        {
            using (var s = new Session())
            {
                var image = new GameObject("thumb").AddComponent<Image>();
                string first = s.Runner.Server.BaseUrl + "files/img/level_1.png", second = s.Runner.Server.BaseUrl + "files/img/level_2.png";
                UnityWebRequest.Held = url => url == first;   // the first picture is slow to come
                AsyncImageBehaviour.Instance.SetImage(first, image);
                // The second request goes out while the first is still held, so the second
                // download ends first.
                AsyncImageBehaviour.Instance.SetImage(second, image);
                s.Do("wait 0.1");
                Sprite shown = image.sprite;
                Assert.NotNull(shown);
                // Lifting the hold lets the first download end late, and the image must keep the
                // sprite it already shows.
                UnityWebRequest.Held = null;
                s.Do("wait 0.1");
                Assert.Same(shown, image.sprite);
            }
        }
    }
}
