using System.Linq;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    public class LoginTests
    {
        [Fact]
        public void BootShowsLoginPageAndPrivacyToast()
        {
            var game = new Game();
            string screen = game.WaitFor("page: LoginFrameWrapper");
            Assert.Contains("LoginBtn_Text: Log In", screen);
            Assert.Contains("Toggle[ ]", screen);
            game.Do("tap LoginBtn");
            Assert.Contains("Please read and accept the privacy policy first.", game.Screen());
            game.Do("wait 1.5");
            Assert.DoesNotContain("privacy policy", game.Screen());
        }

        [Fact]
        public void FirstLaunchRegistersAndShowsMain()
        {
            var game = new Game();
            string id = game.RegisterAndLogin();
            Assert.Matches("^[0-9]+$", id);
            string main = game.Screen();
            Assert.Equal("0", Game.Value(main, "GoldCount_Text"));
            Assert.Equal("0", Game.Value(main, "HighScore_Text02"));
            Assert.Equal(id, PlayerPrefs.GetString("UserID"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void RestartLogsIntoRememberedAccountWithItsSavedData()
        {
            var game = new Game();
            game.RegisterAndLogin();
            GameManager.Instance.TotalGold = 1234;
            game.Do("wait 0.5");

            var again = new Game(freshPrefs: false);
            again.Do("tap Toggle", "tap LoginBtn");
            again.WaitFor("GoldCount_Text: 1234");
        }

        [Fact]
        public void QuickRegisterKeepsTheNewestFiveIds()
        {
            var game = new Game();
            var ids = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 6; i++)
            {
                game.Do("tap SwitchBtn", "tap OneKetRegisterBtn");
                string screen = game.WaitFor("RegisterSuccess_Text: ");
                ids.Insert(0, Game.Value(screen, "RegisterSuccess_Text"));
                Assert.DoesNotContain("SwitchLoginBtn", screen);
            }
            Assert.Equal(string.Join("|", ids.Take(5)), PlayerPrefs.GetString("UserID"));
        }

        [Fact]
        public void SwitchAccountByListOrTypedId()
        {
            var game = new Game();
            string first = game.RegisterAndLogin();
            game.Do("tap SetupImg", "tap RestoreBtn", "tap DoubleConfirmBtn", "wait 1");
            game.Do("tap SwitchBtn", "tap OneKetRegisterBtn");
            game.WaitFor("RegisterSuccess_Text: ");
            Assert.StartsWith(first + "|", PlayerPrefs.GetString("UserID").Split('|')[1] + "|");

            game.Do("tap SwitchBtn", "type SwitchUserIDInputField", "tap SwitchLoginBtn");
            Assert.Contains("Please enter a user ID.", game.Screen());
            game.Do("type SwitchUserIDInputField 424242", "tap SwitchLoginBtn");
            Assert.Contains("That user ID was not found.", game.WaitFor("CommonTipWithoutBtn_Text"));
            game.Do("tap CloseSwitchUserIDBg");
            Assert.DoesNotContain("SwitchLoginBtn", game.Screen());

            game.Do("tap SwitchBtn", "pick SwitchUserDropdown 1");
            Assert.Equal(first, Game.Value(game.Screen(), "SwitchUserIDInputField"));
            game.Do("tap SwitchLoginBtn");
            game.WaitFor("GoldCount_Text: ");
            Assert.Equal(first, Game.Value(game.Do("tap SetupImg", "screen"), "UserID_Text"));
            Assert.StartsWith(first + "|", PlayerPrefs.GetString("UserID"));
        }

        [Fact]
        public void PlatformSignInLogsInWithTheLocalPlayerId()
        {
            var game = new Game();
            game.Do("tap Toggle", "tap EnterGame");
            game.WaitFor("GoldCount_Text: ");
            Assert.StartsWith("local-", Game.Value(game.Do("tap SetupImg", "screen"), "UserID_Text"));
        }

        [Fact]
        public void ServerDownShowsErrorRetryAndNewerVersionAsksForUpdate()
        {
            var game = new Game();
            game.RegisterAndLogin();
            Server.Stop();
            try
            {
                var offline = new Game(freshPrefs: false);
                offline.Do("tap Toggle", "tap LoginBtn");
                Assert.Contains("The server sent an unexpected reply.", offline.WaitFor("LoginErrorText"));
                offline.Do("tap LoginErrorRetryBtn");
                Assert.Contains("LoginBtn", offline.Screen());

                Server.Start(version: "9.0.0");
                offline.Do("tap LoginBtn");
                offline.WaitFor("LoginVersionWrongBtn");
                offline.Do("tap LoginVersionWrongBtn");
                Assert.EndsWith("/update", Application.openedURLs.Last());
            }
            finally
            {
                Server.Stop();
                Server.Start();
            }
            var online = new Game(freshPrefs: false);
            online.Do("tap Toggle", "tap LoginBtn");
            online.WaitFor("page: MainFrameWrapper");
        }

        [Fact]
        public void LogOutReturnsToLoginWithOneGameManager()
        {
            var game = new Game();
            game.RegisterAndLogin();
            game.Do("tap SetupImg", "tap RestoreBtn");
            Assert.Contains("DoubleCancelBtn", game.Screen());
            game.Do("tap DoubleConfirmBtn");
            game.WaitFor("page: LoginFrameWrapper");
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            game.Do("tap Toggle", "tap EnterGame");
            game.WaitFor("page: MainFrameWrapper");
            Assert.StartsWith("local-", Game.Value(game.Do("tap SetupImg", "screen"), "UserID_Text"));
        }
    }
}
