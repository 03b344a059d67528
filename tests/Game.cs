/*
 * Test helpers: one server stand-in for the whole run (on a free port, its data in a temporary
 * file, reached through the proxy setting as in the README's start) and a game booted in-process
 * as the host boots it, with its PlayerPrefs in a fresh temporary file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using RunnerHost;
using RunnerServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Runner.Tests
{
    public static class Server
    {
        static ServerHost host;
        static readonly string dataFile = Path.Combine(Path.GetTempPath(), $"runner-test-{Guid.NewGuid():N}.json");
        public static int Port { get; private set; }

        public static void Start(string version = "1.0.0")
        {
            if (host != null) return;
            host = ServerHost.Start(Port, dataFile, version);
            if (Port == 0)
            {
                Port = host.Port;
                Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{Port}");
            }
        }

        public static void Stop()
        {
            host?.Stop();
            host = null;
        }
    }

    /// <summary>A game booted as the README's start boots it, played with the host's commands.</summary>
    public class Game
    {
        public readonly GameHost Host = new GameHost(realTime: false);

        public Game(bool freshPrefs = true)
        {
            if (Server.Port == 0) Server.Start();
            Debug.output = TextWriter.Null;
            if (freshPrefs) Environment.SetEnvironmentVariable("RUNNER_PREFS", Path.Combine(Path.GetTempPath(), $"runner-prefs-{Guid.NewGuid():N}.json"));
            Host.Boot();
        }

        public string Do(params string[] commands)
        {
            string output = "";
            foreach (string c in commands) output += Host.Do(c);
            return output;
        }

        public string Screen() => Host.Screen();

        /// <summary>A new game with a new player on the main screen.</summary>
        public static Game LoggedIn()
        {
            var game = new Game();
            game.RegisterAndLogin();
            return game;
        }

        /// <summary>Steps frames until done holds, or fails after the given seconds of game time.</summary>
        public void Until(Func<bool> done, float seconds = 20)
        {
            for (float t = 0; !done(); t += GameHost.FrameTime)
            {
                if (t > seconds) throw new Xunit.Sdk.XunitException("timed out; the screen:\n" + Screen());
                Host.Frames(1);
            }
        }

        /// <summary>J01 as a player plays it: consent, log in, a new id, and on to the main screen; returns the id.</summary>
        public string RegisterAndLogin()
        {
            Do("tap Toggle", "tap LoginBtn");
            string id = Value(WaitFor("RegisterSuccess_Text: "), "RegisterSuccess_Text");
            Do("tap RegisterSuccessBtn");
            WaitFor("GoldCount_Text: ");
            return id;
        }

        /// <summary>The text a screen shows for that name.</summary>
        public static string Value(string screen, string name)
        {
            foreach (string line in screen.Split('\n'))
                if (line.StartsWith(name + ": ")) return line.Substring(name.Length + 2).Trim();
            return null;
        }

        /// <summary>Steps frames until the screen shows the text, or fails after the given seconds of game time.
        /// A page that just showed gets one more frame, for its Start (which fills and hooks it).</summary>
        public string WaitFor(string text, float seconds = 20)
        {
            for (float t = 0; t < seconds; t += 0.1f)
            {
                string s = Screen();
                if (s.Contains(text))
                {
                    Host.Frames(1);
                    string next = Screen();
                    return next.Contains(text) ? next : s;
                }
                Host.Wait(0.1f);
            }
            throw new Xunit.Sdk.XunitException($"'{text}' never showed; the screen:\n{Screen()}");
        }
    }
}
