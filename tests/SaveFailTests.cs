/*
 * The save-failure screen (J39): a save that can't reach the server shows it and pauses the game;
 * a save that goes through takes it away. While the server is down, saves don't flood it.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    public class SaveFailTests
    {
        [Fact]
        public void FailedSaveShowsScreenAndPausesRetryAfterServerReturnsSaves()
        {
            var game = new Game();
            game.RegisterAndLogin();
            game.Do("tap WelfareImgBg");
            // With the server stopped, the save that signing in sends fails, the failure screen
            // opens and the game pauses.
            Server.Stop();
            try
            {
                game.Do("tap SignInBtn");
                Assert.Contains("SaveFailFrameWrapper", game.WaitFor("SaveFailContentText: Your progress could not be saved."));
                Assert.Equal(0f, Time.timeScale);

                // Once the server is back the retry button's save goes through, the screen closes
                // and time runs again.
                Server.Start();
                game.Do("tap SaveFailBtn", "wait 1");
                Assert.DoesNotContain("SaveFailFrameWrapper", game.Screen());
                Assert.Equal(1f, Time.timeScale);
            }
            finally
            {
                // Stop then Start leaves a running server whatever state the try block left.
                Server.Stop();
                Server.Start();
            }
            // A second login on the stored prefs shows 300 gold, which the retried save put on the
            // server.
            var again = new Game(freshPrefs: false);
            again.Do("tap Toggle", "tap LoginBtn");
            again.WaitFor("GoldCount_Text: 300");
        }

        [Fact]
        public void ServerDownGetsOneSaveRequestPerSaveNotAStorm()
        {
            var game = new Game();
            game.RegisterAndLogin();
            game.Do("tap WelfareImgBg");
            Server.Stop();
            // DeadServer takes the stopped server's port, so save requests reach it and are
            // counted.
            var down = new DeadServer(Server.Port);
            try
            {
                game.Do("tap SignInBtn", "wait 3");
                // Three seconds after signing in only one save request has arrived, and each retry
                // adds exactly one; the page line lists the failure screen once.
                Assert.Equal(1, down.Saves);
                Assert.Equal(0f, Time.timeScale);

                game.Do("tap SaveFailBtn", "wait 3");
                Assert.Equal(2, down.Saves);
                string screen = game.Screen();
                Assert.Single(screen.Split('\n')[0].Split(" + ").Where(p => p == "SaveFailFrameWrapper"));
                Assert.Contains("SaveFailBtn", screen);
                Assert.Equal(0f, Time.timeScale);
            }
            finally
            {
                // The dead listener must free the port before the real server starts on it again.
                down.Stop();
                Server.Start();
            }
        }

        /// <summary>A server that is down: it takes each connection and drops it unanswered, counting the saves.</summary>
        class DeadServer
        {
            readonly TcpListener listener;
            int saves;
            /// <summary>
            /// Read with Volatile.Read because the serving thread changes the count through
            /// Interlocked.
            /// </summary>
            public int Saves => Volatile.Read(ref saves);

            public DeadServer(int port)
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                // A background thread does not keep the process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            void Serve()
            {
                try
                {
                    // Connections are handled one at a time; the using disposes each client at the
                    // end of its pass, closing it without a reply.
                    while (true)
                    {
                        using TcpClient client = listener.AcceptTcpClient();
                        var buffer = new byte[512];
                        // A connection counts as a save when its first read, up to 512 bytes,
                        // contains save.php.
                        int n = client.GetStream().Read(buffer, 0, buffer.Length);
                        if (Encoding.ASCII.GetString(buffer, 0, n).Contains("save.php")) Interlocked.Increment(ref saves);
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// Stopping the listener makes the blocked AcceptTcpClient throw, which the catch in
            /// Serve swallows, ending the thread.
            /// </summary>
            public void Stop() => listener.Stop();
        }
    }
}
