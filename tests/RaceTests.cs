/*
 * Race mode (J38): from the main screen to a race against two ghosts and back, and the rules the
 * race rests on: places by finishing time and their gold, records replayed frame by frame, and the
 * server's records taking the place of the track's own. Each test has a server stand-in of its own,
 * reached through the proxy setting, so that no test sees the race records another one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using RunnerHost;
using RunnerServer;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    public class RaceTests : IDisposable
    {
        readonly ServerHost server;
        readonly string dataFile = Path.Combine(Path.GetTempPath(), $"runner-race-{Guid.NewGuid():N}.json");
        readonly string sharedProxy;

        public RaceTests()
        {
            if (Server.Port == 0) Server.Start();
            sharedProxy = Environment.GetEnvironmentVariable("http_proxy");
            server = ServerHost.Start(0, dataFile);
            Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{server.Port}");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("http_proxy", sharedProxy);
            server.Stop();
            File.Delete(dataFile);
        }

        /// <summary>Logs a new player in, taps RacingImgBg and waits for the racers to line up.</summary>
        static Game StartRace()
        {
            var game = new Game();
            game.RegisterAndLogin();
            game.Do("tap RacingImgBg");
            Assert.Contains("page: LoadingFrameWrapper", game.Screen());
            game.WaitFor("page: UIRace");
            WaitRacing(game);
            return game;
        }

        static void WaitRacing(Game game) => game.Until(() => RaceController.Instance.isRacing);


        static string Inputs(string record) => record.Substring(record.IndexOf("\"inputs\""));

        static List<RacePlayer> Ghosts() => RaceController.Instance.racePlayers.Where(r => !r.isPlayer).ToList();

        /// <summary>The race's frames in seconds as the podium shows them.</summary>
        static float Seconds(string podiumLine) => float.Parse(podiumLine.Split(' ').Last().Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void RaceTwiceOnTheTrackAndTheFirstRecordComesBackAsAGhost()
        {
            var game = new Game();
            game.RegisterAndLogin();
            game.Do("tap RacingImgBg");
            game.WaitFor("page: UIRace");
            // The racers line up, then the count runs down from 3 before the timer starts.
            game.WaitFor("Name: Runner");
            game.Until(() => GameHost.Find("CountDown3") != null);
            Assert.False(RaceController.Instance.isRacing);
            game.Until(() => GameHost.Find("CountDown0") != null);
            // No record on the server yet: the ghosts replay the track's own records.
            var own = RaceController.Instance.curRaceTrackRes.data.Select(Inputs).OrderBy(s => s);
            Assert.Equal(own, Ghosts().Select(g => Inputs(g.SaveData())).OrderBy(s => s));
            WaitRacing(game);

            // The bean row fills the energy bar; sprint, move to the speed-up lane and jump.
            game.WaitFor("btnSprint", 10);
            Assert.Contains("RaceTime: 00:0", game.Screen());
            game.Do("tap btnSprint", "swipe right", "key UpArrow");
            Assert.True(RaceController.Instance.mainPlayer.isSprint);
            string podium = game.WaitFor("Score1: ", 30);
            Assert.StartsWith("You ", Game.Value(podium, "Score1"));
            Assert.True(Seconds(Game.Value(podium, "Score1")) < Seconds(Game.Value(podium, "Score2")));
            Assert.Equal("x400", Game.Value(game.WaitFor("RaceRewardInfo: "), "RaceRewardInfo"));
            Assert.Equal(400, GameManager.Instance.TotalGold);
            string first = RaceController.Instance.mainPlayer.SaveData();
            float firstTime = Seconds(Game.Value(podium, "Score1"));
            Assert.Contains("\"input\":5", first);

            // Again on the same track: the first race's record comes back from the server as a ghost.
            game.Do("tap btnReady");
            Assert.DoesNotContain("Score1", game.Screen());
            WaitRacing(game);
            Assert.Contains(Ghosts(), g => Inputs(g.SaveData()) == Inputs(first));
            podium = game.WaitFor("Score1: ", 30);
            Assert.StartsWith("Runner", Game.Value(podium, "Score1"));
            Assert.InRange(Seconds(Game.Value(podium, "Score1")), firstTime - 0.05f, firstTime + 0.05f);
            Assert.StartsWith("You ", Game.Value(podium, "Score2"));
            game.WaitFor("RaceRewardInfo: x200");

            game.Do("tap btnBack");
            Assert.Equal("600", Game.Value(game.WaitFor("page: MainFrameWrapper"), "GoldCount_Text"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void PlacesGoByFinishingTimeAndThirdPlacePaysOneHundredGold()
        {
            var game = StartRace();
            // The player runs straight into the bar over the middle lane; both ghosts finish first.
            string podium = game.WaitFor("Score1: ", 40);
            float[] times = { Seconds(Game.Value(podium, "Score1")), Seconds(Game.Value(podium, "Score2")), Seconds(Game.Value(podium, "Score3")) };
            Assert.True(times[0] <= times[1] && times[1] <= times[2]);
            Assert.StartsWith("You ", Game.Value(podium, "Score3"));
            var ranked = RaceController.Instance.racePlayers.OrderBy(r => r.raceTime).ToList();
            Assert.True(ranked[2].isPlayer);
            Assert.Equal("x100", Game.Value(game.WaitFor("RaceRewardInfo: "), "RaceRewardInfo"));
            Assert.Equal(100, GameManager.Instance.TotalGold);
        }

        [Fact]
        public void GhostsReplayTheServerRecordFrameByFrameOverTheTracksOwn()
        {
            // Left at frame 100, right again at 300, a jump at 500.
            string record = "{\"roleName\":\"\",\"role\":1,\"equips\":[],\"time\":2100,\"inputs\":[{\"frame\":100,\"input\":1},{\"frame\":300,\"input\":2},{\"frame\":500,\"input\":3}]}";
            using (var http = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["action"] = "save", ["uid"] = "7", ["race"] = "1", ["data"] = record, ["frames"] = "2100"
                });
                http.Send(new HttpRequestMessage(HttpMethod.Post, $"http://127.0.0.1:{server.Port}/runner/record.php") { Content = form }).EnsureSuccessStatusCode();
            }
            var game = StartRace();

            // The server's one record is the first ghost's; the second has none, not one of the track's.
            List<RacePlayer> ghosts = Ghosts();
            Assert.Equal(Inputs(record), Inputs(ghosts[0].SaveData()));
            Assert.Contains("\"inputs\":[]", ghosts[1].SaveData());

            RacePlayer ghost = ghosts[0];
            var x = new Dictionary<int, float>();
            var y = new Dictionary<int, float>();
            while (RaceController.Instance.currentFrame < 600)
            {
                game.Host.Frames(1);
                x[RaceController.Instance.currentFrame] = ghost.transform.position.x;
                y[RaceController.Instance.currentFrame] = ghost.transform.position.y;
            }
            float At(Dictionary<int, float> d, int frame) => d.Where(kv => kv.Key <= frame).OrderBy(kv => kv.Key).Last().Value;
            Assert.InRange(At(x, 99), -0.1f, 0.1f);
            Assert.InRange(At(x, 290), -1.55f, -1.4f);
            Assert.InRange(At(x, 499), -0.1f, 0.1f);
            Assert.Equal(0f, At(y, 499));
            Assert.True(At(y, 560) > 0.5f);
        }
    }
}
