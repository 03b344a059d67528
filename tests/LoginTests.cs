using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RunnerHost;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    public class LoginTests
    {
        [Fact]
        public void BootShowsLoginPageAndPrivacyToast()
        {
            // Until the privacy Toggle is ticked, Log In only shows a toast, which is gone 1.5
            // seconds later.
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
            // The new account's id is digits only and is stored under "UserID". It starts with 0
            // gold and a 0 high score.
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
            // After half a second of frames, a second Game on the kept prefs logs in to the same
            // account and must show 1234 gold.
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
                // Inserting at 0 keeps the newest id first. After six registrations PlayerPrefs
                // must hold only the five newest, newest first, joined by '|'.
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
            // After logging out and registering a second account, the first id must be second in
            // the stored list.
            Assert.StartsWith(first + "|", PlayerPrefs.GetString("UserID").Split('|')[1] + "|");

            // An empty id and an unknown id are each refused with a toast, and tapping the
            // background closes the switch panel.
            game.Do("tap SwitchBtn", "type SwitchUserIDInputField", "tap SwitchLoginBtn");
            Assert.Contains("Please enter a user ID.", game.Screen());
            game.Do("type SwitchUserIDInputField 424242", "tap SwitchLoginBtn");
            Assert.Contains("That user ID was not found.", game.WaitFor("CommonTipWithoutBtn_Text"));
            game.Do("tap CloseSwitchUserIDBg");
            Assert.DoesNotContain("SwitchLoginBtn", game.Screen());

            // Picking dropdown entry 1 fills in the first account's id. Logging in with it moves
            // that id to the front of the stored list.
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
            // EnterGame signs in through the platform, and the shown id starts with "local-".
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
        public void ServerThatDoesNotAnswerTimesOutAfterASecond()
        {
            // Logs in once so an account exists, then starts a fresh Game on the kept prefs for
            // the login under test.
            Game.LoggedIn();
            var game = new Game(freshPrefs: false);
            game.Do("tap Toggle");
            // This server reads each request and never answers.
            var silent = new FakeServer(line => null);
            try
            {
                var live = new GameHost(realTime: true);   // its frames don't wait for the request
                live.Do("tap LoginBtn");
                // After 1.5 real seconds, the login must have given up with a timeout error.
                live.Do("wait 1.5");
                Assert.Contains("LoginErrorText: The connection timed out.", live.Screen());
            }
            finally { silent.Stop(); }
        }

        [Fact]
        public void ServerErrorReadingTheRecordShowsTheErrorPanel()
        {
            Game.LoggedIn();
            var game = new Game(freshPrefs: false);
            // load.php answers with err 500, now.php with a time string, and everything else with
            // err 0, so only reading the record fails.
            var failing = new FakeServer(line => line.Contains("load.php") ? "{\"err\":500,\"data\":\"\"}"
                : line.Contains("now.php") ? "2025-01-01 12:00:00" : "{\"err\":0,\"data\":\"\"}");
            try
            {
                game.Do("tap Toggle", "tap LoginBtn");
                Assert.Contains("LoginErrorRetryBtn", game.WaitFor("LoginErrorText: The server sent an unexpected reply."));
            }
            finally { failing.Stop(); }
        }

        [Fact]
        public void RaceRecordsAnsweredWithAnErrorPageFallBackToTheTrackGhosts()
        {
            var game = Game.LoggedIn();
            // record.php answers with an HTML error page, and the race must still start with three
            // racers.
            var page = new FakeServer(line => line.Contains("record.php") ? "<html>502 Bad Gateway</html>" : "{\"err\":0,\"data\":\"ok\"}");
            try
            {
                game.Do("tap RacingImgBg");
                game.WaitFor("page: UIRace");
                game.Until(() => RaceController.Instance.isRacing);
                Assert.Equal(3, RaceController.Instance.racePlayers.Count);
            }
            finally { page.Stop(); }
        }

        [Fact]
        public void FreeGiftPlaysTheRewardedVideoPlacement()
        {
            var game = Game.LoggedIn();
            var log = new StringWriter();
            // Debug.output is pointed at a StringWriter so the log written during the gift tap can
            // be searched.
            Debug.output = log;
            game.Do("tap AdvImgBg", "wait 1.5");
            Assert.Contains("Advertisement: showing rewardedVideo", log.ToString());
        }

        [Fact]
        public void LogOutReturnsToLoginWithOneGameManager()
        {
            var game = new Game();
            game.RegisterAndLogin();
            // Restore asks for confirmation first. Confirming returns to the login page with a
            // single GameManager, and platform sign-in works again.
            game.Do("tap SetupImg", "tap RestoreBtn");
            Assert.Contains("DoubleCancelBtn", game.Screen());
            game.Do("tap DoubleConfirmBtn");
            game.WaitFor("page: LoginFrameWrapper");
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            game.Do("tap Toggle", "tap EnterGame");
            game.WaitFor("page: MainFrameWrapper");
            Assert.StartsWith("local-", Game.Value(game.Do("tap SetupImg", "screen"), "UserID_Text"));
        }

        /// <summary>In the server stand-in's place until Stop: answers each request with a 200 and the
        /// body reply gives for its first line, or for null leaves it unanswered.</summary>
        class FakeServer
        {
            /// <summary>
            /// Uses the same loopback port as Server; the constructor stops Server before starting
            /// the listener so the port is free.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Server.Port);
            /// <summary>
            /// Every accepted client is kept, answered or not, so Stop can close them. The lock is
            /// needed because the accept thread and Stop use the list from different threads.
            /// </summary>
            readonly List<TcpClient> clients = new List<TcpClient>();

            public FakeServer(System.Func<string, string> reply)
            {
                Server.Stop();
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // AcceptTcpClient blocks until a client connects. Once Stop closes the
                            // listener it throws, and the empty catch ends the thread.
                            TcpClient client = listener.AcceptTcpClient();
                            lock (clients) clients.Add(client);
                            var buffer = new byte[4096];
                            // A single read of at most 4096 bytes; only the request line, up to
                            // the first '\r', is passed to reply.
                            int n = client.GetStream().Read(buffer, 0, buffer.Length);
                            string body = reply(Encoding.ASCII.GetString(buffer, 0, n).Split('\r')[0]);
                            // For null the connection stays open and unanswered until Stop closes
                            // it, which is what the timeout test needs.
                            if (body == null) continue;
                            byte[] bytes = Encoding.UTF8.GetBytes(body);
                            // Content-Length counts the UTF-8 bytes of the body, not its
                            // characters, and Connection: close tells the client not to reuse the
                            // socket.
                            client.GetStream().Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n"));
                            client.GetStream().Write(bytes);
                        }
                    }
                    catch (System.Exception) { }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Closes the listener and every kept connection, then starts Server again on the port.
            /// </summary>
            public void Stop()
            {
                listener.Stop();
                lock (clients) clients.ForEach(c => c.Close());
                Server.Start();
            }
        }
    }
}
