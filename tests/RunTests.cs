/*
 * The endless run (J09-J13) played from login with the host's commands, and the rules it rests on:
 * the track built ahead and recycled behind, obstacles, the revival price, the result's bonuses
 * and the treasure box.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    /// <summary>
    /// Drives runs with the same tap, swipe and wait commands a player would give, and sets state
    /// such as distance, score or gold straight on the GameManager singleton to reach cases that
    /// would take long to play.
    /// </summary>
    public class RunTests
    {
        /// <summary>
        /// Both properties look the singleton up on every read, so after a restart they follow the
        /// runner the game holds then, not the one current when the test began.
        /// </summary>
        static GameManager Gm => GameManager.Instance;
        static PlayerController Player => GameManager.Instance.PlayerCtrl;

        /// <summary>Logs in, picks the boosters on the Prepare screen and starts a run.</summary>
        static Game StartRun(Action before = null, params string[] prepareTaps)
        {
            // Seeding Unity's generator with 7 before the Game is built gives every run started
            // here the same sequence of random draws, as long as nothing in between reseeds it.
            UnityEngine.Random.InitState(7);
            var game = new Game();
            game.RegisterAndLogin();
            // The callback runs after login and before the Prepare screen opens, so the counts and
            // gold it sets are the ones that screen shows and its booster toggles spend.
            before?.Invoke();
            game.Do("tap EndlessImgBg");
            game.WaitFor("page: PrepareFrameWrapper");
            // The taps go to the Prepare screen in the order given, before the start button is
            // tapped.
            game.Do(prepareTaps);
            game.Do("tap StartRunBtn");
            // Returns only once the run page is on screen, so callers can read the runner straight
            // away.
            game.WaitFor("page: RunFrameWrapper");
            return game;
        }



        /// <summary>The nearest active item of the kind at least `gap` metres ahead of the runner.</summary>
        static T Ahead<T>(float gap, Func<T, bool> which = null) where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>()
                .Where(i => i.gameObject.activeInHierarchy && i.transform.position.z > Player.transform.position.z + gap && (which == null || which(i)))
                .OrderBy(i => i.transform.position.z).FirstOrDefault();

        /// <summary>
        /// Maps an x position to lane -1, 0 or 1, the middle lane reaching 0.9 to either side: -1.8
        /// gives -1, 0.9 gives 0 and 1.0 gives 1.
        /// </summary>
        static int Lane(float x) => x < -0.9f ? -1 : x > 0.9f ? 1 : 0;

        /// <summary>Swipes to the lane of x, as a player steering toward what they see.</summary>
        static void Steer(Game game, float x)
        {
            // d is the lane difference still to cover and moves one step toward zero per pass, one
            // swipe per lane: from x -1.8 (lane -1) to an item at x 1.8 (lane 1), d starts at 2
            // and two right swipes go out; in the same lane none do.
            for (int d = Lane(x) - Lane(Player.transform.position.x); d != 0; d -= Math.Sign(d))
            {
                game.Do(d > 0 ? "swipe right" : "swipe left");
                game.Do("wait 0.2");
            }
        }

        /// <summary>Steers to the next item of the kind and runs until one is taken.</summary>
        static void TakeNext<T>(Game game) where T : Item
        {
            // Waits until the runner has passed z 0.5, so the run is moving before any item is
            // chosen.
            game.Until(() => Player.transform.position.z > 0.5f);
            // Up to five items are tried; each try picks one, steers to its lane and runs until
            // that item is taken, destroyed or passed.
            for (int tries = 0; tries < 5; tries++)
            {
                T item = null;
                // Polls until an active item of the kind lies more than 14 m ahead and keeps the
                // nearest in item.
                game.Until(() => (item = Ahead<T>(14)) != null, 60);
                Steer(game, item.transform.position.x);
                // The wait ends when the item is destroyed (Unity's == reports a destroyed object
                // as null), deactivated, or more than 1 m behind the runner.
                game.Until(() => item == null || !item.gameObject.activeInHierarchy || item.transform.position.z < Player.transform.position.z - 1, 60);
                // Only an item that still exists and went inactive counts as taken; a destroyed or
                // passed one leads to the next try.
                if (item != null && !item.gameObject.activeInHierarchy) return;
            }
            // Five tries without a take fail the test, naming the item type.
            throw new Xunit.Sdk.XunitException("never took a " + typeof(T).Name);
        }

        [Fact]
        public void PrepareShowsBoostersAndStartUsesThemUp()
        {
            UnityEngine.Random.InitState(7);
            var game = new Game();
            game.RegisterAndLogin();
            // 500 gold and one of booster 3, which the Prepare screen shows as the sprint count,
            // are set before that screen opens.
            Gm.TotalGold = 500;
            Gm.SetTotalPropCount(3, 1);
            game.Do("tap EndlessImgBg");
            string s = game.WaitFor("page: PrepareFrameWrapper");
            Assert.Equal("x1", Game.Value(s, "SprintPropCount_Text"));
            Assert.Equal("300", Game.Value(s, "InvinciblePropPrice_Text"));
            game.Do("tap Back2Main");
            game.WaitFor("page: MainFrameWrapper");

            // Opening Prepare again and choosing three boosters: invincible (300) and gold take
            // all 500 gold, and sprint uses the owned one, before the run even starts.
            game.Do("tap EndlessImgBg", "tap InvincibleToggle", "tap GoldToggle", "tap SprintToggle");
            s = game.Screen();
            Assert.Equal("0", Game.Value(s, "GoldCount_Text"));
            Assert.Equal("x0", Game.Value(s, "SprintPropCount_Text"));
            // With no gold left the score booster appears only as its mask, with no toggle entry,
            // and a tap on the mask answers with the not-enough message.
            Assert.Contains("ScoreToggleMask", s);
            Assert.DoesNotContain("ScoreToggle[", s);
            Assert.Contains("Not enough gold.", game.Do("tap ScoreToggle", "tap ScoreToggleMask", "screen"));

            game.Do("tap StartRunBtn");
            // Start passes through the loading page before the run page.
            game.WaitFor("page: LoadingFrameWrapper");
            game.WaitFor("page: RunFrameWrapper");
            Assert.Equal(0, Gm.TotalGold);
            Assert.Equal(0, Gm.GetTotalPropCount(3));
            Assert.True(Player.IsDistanceInvincible);
            Assert.True(Player.TimeSprint > 0);
            // Speed reads 15 here, against the 8 that SpeedRisesWithDistanceFrom8To15 finds on a
            // run with no boosters; the gold booster sets the gold factor to 5.
            Assert.Equal(15f, Gm.speed);
            Assert.Equal(5, Gm.PropGoldCoefficient);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void RunnerSteersJumpsRollsAndTakesPowerUps()
        {
            // The owned invincible booster serves the toggle, the 80 high score is there to be
            // beaten and the 200 gold pays for the gold booster bought mid-run.
            var game = StartRun(() => { Gm.SetTotalPropCount(0, 1); Gm.HighestScore = 80; Gm.TotalGold = 200; }, "tap InvincibleToggle");
            // The props panel pauses the run at time scale 0 and confirming it resumes; the in-run
            // gold booster gives factor 5 and takes all 200 gold.
            game.Do("tap PropsBtn");
            Assert.Equal(0f, Time.timeScale);
            game.Do("tap GoldToggle", "tap PropsConfirmBtn");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(5, Gm.PropGoldCoefficient);
            Assert.Equal(0, Gm.TotalGold);

            game.Until(() => Player.transform.position.z > 1);
            // One swipe left, given 0.3 s, puts the runner in the left lane at x -1.8, compared to
            // one decimal.
            game.Do("swipe left", "wait 0.3");
            Assert.Equal(-1.8f, Player.transform.position.x, 1);
            // Back to the middle and jump; the roll is sent only once the controller is grounded
            // again after rising above y 1, and it ends in the middle lane.
            game.Do("swipe right", "swipe up");
            game.Until(() => Player.transform.position.y > 1);
            game.Until(() => Player.CharacterController.isGrounded);
            game.Do("swipe down");
            Assert.True(Player.isRoll);
            game.Until(() => !Player.isRoll);
            Assert.Equal(0f, Player.transform.position.x, 1);

            // The high-score message shows once the score passes the 80 set before the run.
            game.WaitFor("New high score!");
            TakeNext<ItemGold>(game);
            TakeNext<ItemDoubleGold>(game);
            // Double gold starts a timer and shows an x2 skill icon; a coin taken while it runs
            // adds at least 2.
            Assert.True(Player.TimeDoubleGold > 0);
            Assert.Contains("SkillCountIcon_Text: x2", game.Screen());
            int gold = Gm.gold;
            TakeNext<ItemGold>(game);
            Assert.True(Gm.gold >= gold + 2);
            game.Do("wait 0.1");
            Assert.Equal(Gm.gold.ToString(), Game.Value(game.Screen(), "GoldCount_Text"));
            Assert.True(int.Parse(Game.Value(game.Screen(), "ScoreCount_Text")) > 80);

            // The fly item sets the runner flying with a Cloud child; steered to the middle it
            // rises above y 4 and gathers more than 3 gold before flying ends.
            TakeNext<ItemFly>(game);
            Assert.True(Player.isFly);
            Assert.NotNull(Player.transform.Find("Cloud(Clone)"));
            gold = Gm.gold;
            Steer(game, 0);
            game.Until(() => Player.transform.position.y > 4);
            game.Until(() => !Player.isFly);
            Assert.True(Gm.gold > gold + 3);
            Assert.True(Gm.isPlaying && Gm.life > 0);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void GiveUpFreezesResumesAndEndsWithoutBox()
        {
            var game = StartRun();
            // Give-up pauses at time scale 0: a 1 s wait leaves distance unchanged, and cancelling
            // lets it grow again.
            game.Until(() => Player.transform.position.z > 2);
            game.Do("tap GiveUpBtn");
            Assert.Equal(0f, Time.timeScale);
            float d = Gm.distance;
            game.Do("wait 1");
            Assert.Equal(d, Gm.distance);
            game.Do("tap GiveUpCancelBtn", "wait 0.2");
            Assert.True(Gm.distance > d);

            // 450 m and the lucky seed are what give a box on a crash ending in
            // TreasureBoxDropsOnlyFromRunsOf400mOrMoreOnAGoodRoll; ending by give-up gives none
            // even so.
            Gm.distance = 450;
            game.Do("tap GiveUpBtn");
            // Seeded after the dialog opens and before confirming, so a draw made as the run ends
            // starts from that seed.
            UnityEngine.Random.InitState(LuckySeed);
            game.Do("tap GiveUpConfirmBtn");
            string s = game.WaitFor("page: ResultFrameWrapper");
            Assert.False(Gm.IsTreasureBox);
            Assert.DoesNotContain("ResultTreasureBoxTitle", s);
        }

        [Fact]
        public void CrashOffersRevivalByAdOnceThenByDiamondsThenResult()
        {
            var game = StartRun();
            // No input is sent, so the run goes on until the runner dies; the first offer asks 10
            // diamonds and the free revival has no mask.
            string s = game.WaitFor("RevivalDiamond_Text: X10");
            Assert.Equal(0, Gm.life, 0);
            Assert.Null(RunnerHost.GameHost.Find("RevivalFreeBtnMask"));
            // The free revival brings the run back within 2 s and the runner moves forward again.
            game.Do("tap RevivalFreeBtn", "wait 2");
            Assert.True(Gm.isPlaying && Gm.life > 0);
            float z = Player.transform.position.z;
            game.Do("wait 0.5");
            Assert.True(Player.transform.position.z > z);

            // At the second death the price has doubled to 20, the free revival is masked and a
            // tap on it is answered as not taken.
            s = game.WaitFor("RevivalDiamond_Text: X20", 40);
            Assert.NotNull(RunnerHost.GameHost.Find("RevivalFreeBtnMask"));
            Assert.Equal("RevivalFreeBtn does not take that\n", game.Do("tap RevivalFreeBtn"));
            // Buying with no diamonds shows the shop prompt; cancelling returns to the offer, and
            // with 25 diamonds the 20-diamond revival leaves 5.
            game.Do("tap RevivalBuyBtn");
            Assert.Contains("Not enough diamonds. Go to the shop?", game.Screen());
            game.Do("tap DoubleCancelBtn");
            Assert.Contains("RevivalBuyBtn", game.Screen());
            Gm.TotalDiamond = 25;
            game.Do("tap RevivalBuyBtn", "wait 1");
            Assert.Equal(5, Gm.TotalDiamond);
            Assert.True(Gm.isPlaying && Gm.life > 0);

            // The third death asks 40; closing the offer ends the run on the result page.
            game.WaitFor("RevivalDiamond_Text: X40", 40);
            game.Do("tap CloseRevivalTip");
            game.WaitFor("page: ResultFrameWrapper");
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void ResultBanksGoldDoublesByAdRestartsAndGoesHome()
        {
            var game = StartRun();
            TakeNext<ItemGold>(game);
            // Gold and score are read once the runner dies; the 5.5 s with no tap lets the revival
            // bar run out and the result page opens.
            game.WaitFor("RevivalBuyBtn", 30);
            int gold = Gm.gold, score = (int)Gm.score;
            game.Do("wait 5.5");
            string s = game.WaitFor("page: ResultFrameWrapper");
            // The result shows that score and gold, and the totals on this new account become
            // exactly the run's gold and score.
            Assert.Equal(score.ToString(), Game.Value(s, "ResultScore"));
            Assert.Equal(gold.ToString(), Game.Value(s, "ResultGold"));
            Assert.True(gold > 0);
            Assert.Equal(gold, Gm.TotalGold);
            Assert.Equal(score, Gm.HighestScore);

            // The ad doubles both the shown gold and the total: 12 run gold becomes 24.
            game.Do("tap AdvConfirmBtn", "wait 1.5");
            Assert.Equal((2 * gold).ToString(), Game.Value(game.Screen(), "ResultGold"));
            Assert.Equal(2 * gold, Gm.TotalGold);

            // Restart zeroes gold, puts the runner behind z 0 and lays the track as four 64 m
            // sections from 0 to 192.
            game.Do("tap RestartBtn");
            game.WaitFor("page: RunFrameWrapper");
            Assert.Equal(0, Gm.gold);
            Assert.True(Player.transform.position.z < 0);
            Assert.Equal(new[] { 0f, 64f, 128f, 192f }, Sections());
            // Giving up and going home passes through loading to Main, which shows the doubled
            // gold and the run's score as the high score.
            game.Do("tap GiveUpBtn", "tap GiveUpConfirmBtn", "tap Back2MainBtn");
            game.WaitFor("page: LoadingFrameWrapper");
            s = game.WaitFor("HighScore_Text02");
            Assert.Equal((2 * gold).ToString(), Game.Value(s, "GoldCount_Text"));
            Assert.Equal(score.ToString(), Game.Value(s, "HighScore_Text02"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void TrackStaysAheadAndIsRecycledBehindAsTheRunGoesOn()
        {
            var game = StartRun(() => Gm.SetTotalPropCount(0, 1), "tap InvincibleToggle");
            // Each second, section starts must be distinct, the first no more than 1 m ahead of
            // the runner and the last at least 128 m ahead: at z 100 that needs one starting at or
            // before 101 and one at or past 228.
            while (Player.transform.position.z < 350)
            {
                game.Do("wait 1");
                float[] z = Sections(), p = { Player.transform.position.z };
                Assert.Equal(z.Length, z.Distinct().Count());
                Assert.True(z[0] <= p[0] + 1 && z[z.Length - 1] >= p[0] + 128, $"sections {string.Join(",", z)} runner {p[0]}");
            }
        }

        [Fact]
        public void SpeedRisesWithDistanceFrom8To15()
        {
            var game = StartRun();
            game.Until(() => Player.transform.position.z > 0.5f);
            Assert.Equal(8f, Gm.speed);
            // Each distance is set directly and given 0.1 s: 125 m reads 8.5, 490 m reads 10 and
            // 5000 m reads 15.
            Gm.distance = 125;
            game.Do("wait 0.1");
            Assert.Equal(8.5f, Gm.speed);
            Gm.distance = 490;
            game.Do("wait 0.1");
            Assert.Equal(10f, Gm.speed);
            Gm.distance = 5000;
            game.Do("wait 0.1");
            Assert.Equal(15f, Gm.speed);
        }

        [Fact]
        public void SpeedHoldsOneValueFrameToFramePastTheBandEdges()
        {
            var game = StartRun();
            game.Until(() => Player.transform.position.z > 0.5f);
            // Just past 650 m and 1600 m the speed must read 10.5 and 13.5 on each of four single
            // frames in a row.
            foreach ((float distance, float speed) in new[] { (650f, 10.5f), (1600f, 13.5f) })
            {
                Gm.distance = distance;
                for (int i = 0; i < 4; i++)
                {
                    game.Host.Frames(1);
                    Assert.Equal(speed, Gm.speed);
                }
            }
        }

        [Fact]
        public void InvincibleBoughtAgainInTheRunLasts400mFromThere()
        {
            var game = StartRun(() => Gm.SetTotalPropCount(0, 2), "tap InvincibleToggle");
            game.Until(() => Gm.distance > 8);
            game.Do("tap PropsBtn", "tap InvincibleToggle", "tap PropsConfirmBtn");
            // start is the distance at the second purchase, past 8 m; the distance then jumps to
            // 380.
            float start = Gm.distance;
            Gm.distance = 380;
            // 400 + start / 2 lies past 400 m yet short of start + 400: with start 10 the wait
            // ends past 405, inside 400 to 410, so invincibility there comes from the second
            // booster.
            game.Until(() => Gm.distance > 400 + start / 2);
            Assert.True(Player.IsDistanceInvincible);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<SkillCount>(), c => c.CheckSkillCountInUse(ItemClipID.ClipInvincibleDistance));
        }

        [Fact]
        public void ATapAfterASwipeSwitchesNoModel()
        {
            var game = Game.LoggedIn();
            int moves = 0;
            // No run is needed: a SwitchModelOnTouch on a new Models object counts its left and
            // right moves, and one swipe right gives one.
            var touch = new GameObject("Models").AddComponent<SwitchModelOnTouch>();
            touch.moveLeft = () => moves++;
            touch.moveRight = () => moves++;
            game.Do("swipe right", "wait 0.1");
            Assert.Equal(1, moves);
            // A one-tap touch begins and ends on one point in two separate frames, and must add no
            // move.
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Input.SimulateTouches(new Touch { phase = phase, position = new Vector2(100, 100), tapCount = 1 });
                game.Host.Frames(1);
            }
            game.Do("wait 0.1");
            Assert.Equal(1, moves);
        }

        [Fact]
        public void JumpOrRollPastObstaclesAndASideHitDizziesFirst()
        {
            var game = StartRun();
            game.Until(() => Player.transform.position.z > 0.5f);
            // The section after the first starts with the city's first pattern, as after a theme door.
            TrackController.Instance.SwitchTrackTheme(0);
            // The runner is put at z 70, 6 m into the section starting at 64, and must survive
            // landing there; the message lists items within 3 m if not.
            Player.transform.position = new Vector3(0, 0, 70);
            game.Do("wait 0.1");
            Assert.True(Gm.life > 0, "died at " + Player.transform.position + " items " + string.Join(";", UnityEngine.Object.FindObjectsOfType<Item>().Where(i => Math.Abs(i.transform.position.z - Player.transform.position.z) < 3).Select(i => i.name + i.transform.position + i.gameObject.activeInHierarchy)));
            // The jump goes 4 m before z 86 (64 + 22) and life is still 1 past 87.
            game.Until(() => Player.transform.position.z > 64 + 22 - 4);
            game.Do("swipe up");
            game.Until(() => Player.transform.position.z > 64 + 23);
            Assert.Equal(1f, Gm.life);
            // A swipe left, then a roll sent 2 m before 98 (64 + 34), passes with life 1 past 99.
            game.Do("swipe left");
            game.Until(() => Player.transform.position.z > 64 + 34 - 2);
            game.Do("swipe down");
            game.Until(() => Player.transform.position.z > 64 + 35);
            Assert.Equal(1f, Gm.life);
            game.Do("swipe right");
            game.Until(() => Player.transform.position.z > 64 + 43);
            Assert.Equal(1f, Gm.life);
            // Past 107 (64 + 43) a swipe right is a side hit: touch count 1, life stays 1, x is
            // back to 0 to the nearest whole and a dizzy effect shows.
            game.Do("swipe right", "wait 0.2");
            Assert.Equal(1, Player.touchTimes);
            Assert.Equal(1f, Gm.life);
            Assert.Equal(0f, Player.transform.position.x, 0);
            Assert.NotNull(RunnerHost.GameHost.Find("DizzyEffect"));
            // A second side hit while dizzy takes the last life and brings up the revival offer.
            game.Do("swipe right");
            Assert.Equal(0f, Gm.life);
            game.WaitFor("RevivalBuyBtn");
        }

        [Fact]
        public void RevivalPriceDoublesUpTo500AndTheBarRunningOutEndsTheRun()
        {
            var game = StartRun(() => Gm.TotalDiamond = 2000);
            int paid = 0;
            // Eight revivals are bought from 2000 diamonds: 10, 20, 40, 80, 160, 320, then 500
            // twice at the cap, 1630 in all, leaving 370.
            foreach (int price in new[] { 10, 20, 40, 80, 160, 320, 500, 500 })
            {
                game.WaitFor("RevivalDiamond_Text: X" + price, 40);
                game.Do("tap RevivalBuyBtn");
                paid += price;
                Assert.Equal(2000 - paid, Gm.TotalDiamond);
            }
            // At the ninth death no tap is sent; after 5.2 s the bar has run out and the result
            // must show within 1 more.
            game.WaitFor("RevivalBuyBtn", 40);
            game.Do("wait 5.2");
            game.WaitFor("page: ResultFrameWrapper", 1);
        }

        [Fact]
        public void ResultAddsParkAndBoosterBonusesAndSavesToServer()
        {
            var game = StartRun(() => { Gm.ScoreCoefficient = 10; Gm.GoldCoefficient = 20; Gm.TotalGold = 200; }, "tap GoldToggle");
            game.Until(() => Player.transform.position.z > 0.5f);
            // Score 200 and gold 40 set mid-run: the result shows 200 + 10% = 220 and 40 + 25% =
            // 50, the gold factor being the park's 20 plus the booster's 5.
            Gm.score = 200;
            Gm.gold = 40;
            game.Do("tap GiveUpBtn", "tap GiveUpConfirmBtn");
            string s = game.WaitFor("page: ResultFrameWrapper");
            Assert.Equal("220", Game.Value(s, "ResultScore"));
            Assert.Equal("+10%", Game.Value(s, "ResultScoreCoefficient_Text"));
            Assert.Equal("50", Game.Value(s, "ResultGold"));
            Assert.Equal("+25%", Game.Value(s, "ResultGoldCoefficient_Text"));
            // The total is 50 alone, so the 200 set before the run went on the booster.
            Assert.Equal(50, Gm.TotalGold);
            game.Do("wait 0.5");

            // A second login keeping the stored prefs sees the 220 high score, 50 gold and the
            // park's +20% without the booster's part.
            var again = new Game(freshPrefs: false);
            again.Do("tap Toggle", "tap LoginBtn");
            s = again.WaitFor("HighScore_Text02: 220");
            Assert.Equal("50", Game.Value(s, "GoldCount_Text"));
            Assert.Equal("+20%", Game.Value(s, "GoldCoefficient_Text"));
        }

        [Fact]
        public void TreasureBoxDropsOnlyFromRunsOf400mOrMoreOnAGoodRoll()
        {
            var game = StartRun();
            // Three crash endings in one run: 399 m lucky, 450 m unlucky and 450 m lucky; only the
            // last gives a box, also named on the result page.
            foreach ((float distance, int seed, bool box) in new[] { (399f, LuckySeed, false), (450f, UnluckySeed, false), (450f, LuckySeed, true) })
            {
                game.WaitFor("RevivalBuyBtn", 30);
                Gm.distance = distance;
                // Seeded just before the offer is closed, so the draw at the run's end starts from
                // that seed.
                UnityEngine.Random.InitState(seed);
                game.Do("tap CloseRevivalTip");
                string s = game.WaitFor("page: ResultFrameWrapper");
                Assert.Equal(box, Gm.IsTreasureBox);
                Assert.Equal(box, s.Contains("ResultTreasureBoxTitle: You won a run chest!"));
                game.Do("tap RestartBtn");
            }
            // The box won sits in slot 0, ready to open.
            Assert.Equal(EndlessBoxStatus.CanOpen, Gm.PlayerEndlessBoxList.list[0].status);
        }

        /// <summary>Where the track's sections start, in order.</summary>
        static float[] Sections() =>
            UnityEngine.Object.FindObjectsOfType<TrackSection>().Select(t => t.transform.position.z).OrderBy(z => z).ToArray();

        /// <summary>
        /// The first seed from 0 to 99 whose first System.Random draw is above 0.5; UnluckySeed is
        /// the first at or below 0.5. Both search again on every read.
        /// </summary>
        static int LuckySeed => Enumerable.Range(0, 100).First(i => new System.Random(i).NextDouble() > 0.5);
        static int UnluckySeed => Enumerable.Range(0, 100).First(i => new System.Random(i).NextDouble() <= 0.5);
    }
}
