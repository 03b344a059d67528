/*
 * The main screen's panels, played from login: settings (J08), daily missions (J23), daily sign-in
 * (J24), the month card (J16) and the ad reward (J25), and the daily rules they rest on. Days pass
 * by moving the game's clock (set from the server's now.php at login) rather than by waiting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RunnerHost;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Runner.Tests
{
    /// <summary>
    /// Every test starts its own game and drives it with command strings ("tap X", "wait N",
    /// "screen"). Results are checked two ways: against the text dump of what is shown, and against
    /// GameManager state read through GM.
    /// </summary>
    public class MainTests
    {
        /// <summary>
        /// Shorthand for GameManager.Instance. The tests set counters and totals directly through
        /// it, and the panels then show those values.
        /// </summary>
        static GameManager GM => GameManager.Instance;

        /// <summary>Moves the game's clock on by a day.</summary>
        static void NextDay(Game game)
        {
            // The new time is built from the game's own current time, not the wall clock, so two
            // calls move it on two days. The short wait lets the game run frames before the test
            // checks per-day state such as the sign-in flag, the ad count or mission progress.
            GM.InitTime(GM.GetTime().AddDays(1));
            game.Do("wait 0.1");
        }

        /// <summary>
        /// Tests treat a null result as the object not being shown.
        /// </summary>
        static GameObject Shown(string name) => GameHost.Find(name);

        /// <summary>
        /// The true argument makes the search include inactive children. That is what lets tests
        /// read activeSelf on marks such as MissionItemReceived while they are hidden. First throws
        /// if no child of that type has the name.
        /// </summary>
        static T Under<T>(GameObject root, string name) where T : Component =>
            root.GetComponentsInChildren<T>(true).First(c => c.name == name);

        /// <summary>A tap on that very object (rows of a list share their names).</summary>
        static void Tap(Game game, GameObject go)
        {
            // The tap's result is asserted, so a refused tap fails here with the object's name
            // rather than at some later check. The two frames give the UI time to respond before
            // anything is read.
            Assert.True(UIInput.Tap(go), go.name + " did not take the tap");
            game.Host.Frames(2);
        }

        /// <summary>Waits for the reward popup to show its rewards; their counts as shown ("x300").</summary>
        static string[] RewardsShown(Game game)
        {
            // The popup's page must appear within the limit of 3. The extra second comes before
            // the slots are read. Only Text children named RewardCount are kept, in child order,
            // so a single reward comes back as a one-element array such as {"x300"}.
            game.WaitFor("RewardFrameWrapper", 3);
            game.Do("wait 1");
            return Shown("RewardSlots").GetComponentsInChildren<Text>().Where(t => t.name == "RewardCount").Select(t => t.text).ToArray();
        }

        /// <summary>
        /// Rows keep the order GameHost.Ordered gives them. The claim test pairs row 0 with
        /// GM.GetMission()[0], so that order matters.
        /// </summary>
        static List<GameObject> MissionRows() => GameHost.Ordered().Where(g => g.name == "MissionItem").ToList();

        /// <summary>
        /// The text key is built from the mission id, so mission 5 reads "Text_10405".
        /// </summary>
        static string Description(int missionId) => GM.GetLanguage("Text_" + (10400 + missionId));

        /// <summary>Opens the missions panel on the first day whose missions include that one; its row.</summary>
        static GameObject MissionRowOnSomeDay(Game game, int missionId)
        {
            // Each pass opens the panel and looks for a row whose description matches. If none
            // matches, it closes the panel and moves the clock a day, for at most 40 days. A found
            // row is returned with the panel still open, so callers can tap its button straight
            // away.
            for (int day = 0; day < 40; day++)
            {
                game.Do("tap MissionImgBg");
                // The row is found by its localized description, not by position, because a row's
                // position does not identify its mission.
                GameObject row = MissionRows().FirstOrDefault(r => Under<Text>(r, "MissionItemDescription").text == Description(missionId));
                if (row != null) return row;
                game.Do("tap CloseMission");
                NextDay(game);
            }
            // Forty days without the mission fails the test instead of looping on.
            throw new Xunit.Sdk.XunitException("mission " + missionId + " never came up");
        }

        /// <summary>The page the game switched to from Main: shown when its view exists, asked for in any case.</summary>
        static void AssertSwitchedTo(Game game, string page)
        {
            // The first line of the dump names the shown page or pages, and Main must be gone from
            // it.
            string shown = game.Screen().Split('\n')[0];
            Assert.DoesNotContain("MainFrameWrapper", shown);
            // The recorded target frame is the page that was left, here Main. ParkTests sees
            // PlaygroundFrameWrapper the same way after leaving the park for the shop.
            Assert.Equal(GuiFrameID.MainFrameWrapper, GM.GetTargetGuiFrameID());
            // The page's name is only looked for on screen when its prefab loads from Resources.
            // Otherwise only the requested switch is checked.
            if (Resources.Load("GUI/GuiWrapper/" + page) != null) Assert.Contains(page, shown);
        }

        /// <summary>Everything the daily missions count, once each day's targets are all reached.</summary>
        static void DoEveryMission()
        {
            // Gold and bricks are set first so that the three upgrades below can be paid.
            GM.TotalGold = 3000;
            GM.TotalBrick = 100;
            for (int i = 0; i < 3; i++) MissionController.Instance.RecordEndlessData(1000, 200); // three runs
            // The upgrades go straight through FunBuildingLevelUp on building 0, not through the
            // park's buttons.
            for (int i = 0; i < 3; i++) GM.FunBuildingLevelUp(0);                             // 2100 gold spent
            GM.TodayUsePropCount = 1;
            GM.TodayUsePropCount = 1;
            MissionController.Instance.TodayEndlessBoxCount = 1;
        }

        // J08
        [Fact]
        public void SettingsShowIdAndVersionSwitchSoundKeptAfterRestartAndOpenTheVideo()
        {
            var game = Game.LoggedIn();
            // With "screen" as its last command, Do returns the dump, and Game.Value reads a named
            // label's text out of it.
            string screen = game.Do("tap SetupImg", "screen");
            Assert.Equal(GM.UserID, Game.Value(screen, "UserID_Text"));
            Assert.Equal(Application.version, Game.Value(screen, "CurrentVersion_Text"));
            Assert.NotNull(Shown("MusicBgOn"));
            // Turning both off removes the On icons and disables the camera's AudioSource, which
            // the next lines check.
            game.Do("tap MusicBgOff", "tap MusicEffectOff");
            Assert.Null(Shown("MusicBgOn"));
            Assert.Null(Shown("MusicEffectOn"));
            Assert.False(Camera.main.GetComponent<AudioSource>().enabled);
            game.Do("tap AnimationImgBg");
            // The host keeps every URL the game opens, so the video button's URL must be the last
            // one.
            Assert.Equal(GM.VideoURL, Application.openedURLs.Last());
            Assert.EndsWith(".mp4", GM.VideoURL);
            game.Do("tap CloseSetUp");
            // Once the panel is closed, none of its buttons are left on screen.
            Assert.DoesNotContain("MusicBgOff", game.Screen());

            // freshPrefs: false keeps the preferences the first game saved, so this is a restart
            // that reads back the sound choices. It logs in by hand and waits for the gold label,
            // which marks the main screen.
            var again = new Game(freshPrefs: false);
            again.Do("tap Toggle", "tap LoginBtn");
            again.WaitFor("GoldCount_Text: ");
            again.Do("tap SetupImg");
            Assert.Null(Shown("MusicBgOn"));
            Assert.False(GM.MusicEffect);
            // The same MusicBgOff button turns music back on. MusicBgOn returns and the
            // AudioSource is enabled again.
            again.Do("tap MusicBgOff");
            Assert.NotNull(Shown("MusicBgOn"));
            Assert.True(Camera.main.GetComponent<AudioSource>().enabled);
        }

        // J23
        [Fact]
        public void DailyMissionsListProgressClaimOneClaimAllAndTheBonus()
        {
            var game = Game.LoggedIn();
            string screen = game.Do("tap MissionImgBg", "screen");
            // A fresh day shows 0% and four rows, each target reading "0/" followed by the target.
            Assert.Equal("0%", Game.Value(screen, "MissionCompleteCount"));
            Assert.Equal(4, MissionRows().Count);
            Assert.All(MissionRows(), r => Assert.StartsWith("0/", Under<Text>(r, "MissionItemTargetCount").text));
            // The dump's last "buttons:" line lists tappable buttons separated by spaces.
            // Appending a space makes "MissionGetAll " match only the whole name, so the claim-all
            // button must not be tappable before anything is done.
            Assert.DoesNotContain("MissionGetAll ", screen.Split('\n').Last(l => l.StartsWith("buttons:")) + " ");

            DoEveryMission();
            // Closing and reopening rebuilds the rows from the progress DoEveryMission set.
            game.Do("tap CloseMission", "tap MissionImgBg");
            // The missions are read before claiming, so the expected gold can be worked out from
            // the first mission's rewards.
            List<Mission> missions = GM.GetMission();
            Assert.All(MissionRows(), r => Assert.Equal("Claim", Under<Text>(r, "MissionItemBtn_Text").text));

            int gold = GM.TotalGold;
            Tap(game, Under<Button>(MissionRows()[0], "MissionItemBtn").gameObject);
            game.WaitFor("page: MainFrameWrapper + RewardFrameWrapper");
            // Only rewards with id 0 go into TotalGold here. A mission paying 50 of id 0 plus some
            // other reward raises gold by exactly 50.
            Assert.Equal(gold + missions[0].rewardList.Where(r => r.id == 0).Sum(r => r.count), GM.TotalGold);
            Assert.Equal(GM.TotalGold.ToString(), Game.Value(game.Screen(), "GoldCount_Text"));
            Assert.True(Under<Image>(MissionRows()[0], "MissionItemReceived").gameObject.activeSelf);
            Assert.False(Under<Button>(MissionRows()[0], "MissionItemBtn").gameObject.activeSelf);
            // All four missions were already complete, yet one claim shows 25% (1 of 4). The rate
            // therefore counts claimed missions.
            Assert.Equal("25%", Game.Value(game.Do("tap CloseReward", "screen"), "MissionCompleteCount"));

            // Claim-all takes the three remaining rows with one tap and one popup.
            game.Do("tap MissionGetAll");
            game.WaitFor("RewardFrameWrapper");
            screen = game.Do("tap CloseReward", "screen");
            Assert.Equal("100%", Game.Value(screen, "MissionCompleteCount"));
            Assert.All(GM.GetMission(), m => Assert.True(m.isRewardReceived));

            int diamonds = GM.TotalDiamond;
            game.Do("tap MissionCompleteRewardReceived");
            game.WaitFor("RewardFrameWrapper");
            // The all-done bonus pays 20 diamonds and sets TodayMissionCompleteReward.
            Assert.Equal(diamonds + 20, GM.TotalDiamond);
            Assert.True(GM.TodayMissionCompleteReward);
            Assert.NotNull(Shown("MissionCompleteRewardReceivedText"));
            // Engine.exceptions holds exceptions raised while the game ran. It must be empty.
            Assert.Empty(Engine.exceptions);
        }

        // J23: what the missions count, and a fresh start on the next day of the server's clock.
        [Fact]
        public void MissionsCountWhatThePlayerDoesAndStartOverTheNextDay()
        {
            var game = Game.LoggedIn();
            var seen = new HashSet<int>();
            // Days are tried until all eight ids have come up, at most 40, because each day lists
            // only some missions.
            for (int day = 0; day < 40 && seen.Count < 8; day++)
            {
                // Every day starts at zero progress: the first pass right after login, the later
                // ones after NextDay.
                Assert.All(GM.GetMission(), m => Assert.Equal(0, m.curCount));
                Assert.Equal(0, GM.GetTodayMissionCompleteRate());
                MissionController.Instance.RecordEndlessData(1000, 400);
                MissionController.Instance.RecordEndlessData(300, 50);
                GM.TodayUsePropCount = 1;
                GM.TodayBuildingLevelUpCount = 1;
                MissionController.Instance.TodayEndlessBoxCount = 1;
                // Gold goes 1000, 600, 700, 400. Only the drops count toward mission 8, so 400 +
                // 300 = 700, and the +100 does not offset them.
                GM.TotalGold = 1000;
                GM.TotalGold -= 400;
                GM.TotalGold += 100;
                GM.TotalGold -= 300;
                // The expected values are traced from the calls above. Id 0 counts two runs. Id 1
                // sums the first argument (1000 + 300 = 1300). Id 2 sums the second (400 + 50 =
                // 450). Id 3 keeps the larger first argument (1000). Ids 5 to 7 count one each.
                var expected = new Dictionary<int, int> { { 0, 2 }, { 1, 1300 }, { 2, 450 }, { 3, 1000 }, { 5, 1 }, { 6, 1 }, { 7, 1 }, { 8, 700 } };
                foreach (Mission m in GM.GetMission())
                {
                    // Progress stops at the target, so a target of 500 for id 1 shows 500, not
                    // 1300.
                    Assert.Equal(System.Math.Min(expected[m.id], m.targetCount), m.curCount);
                    seen.Add(m.id);
                }
                NextDay(game);
            }
            Assert.Equal(8, seen.Count);
        }

        // J23: the all-done bonus, once a day.
        [Fact]
        public void AllDoneBonusIsPaidOnceADay()
        {
            var game = Game.LoggedIn();
            DoEveryMission();
            game.Do("tap MissionImgBg");
            // The bonus button stays hidden while missions are complete but unclaimed.
            Assert.Null(Shown("MissionCompleteRewardReceived"));
            game.Do("tap MissionGetAll", "wait 1", "tap CloseReward");
            Assert.NotNull(Shown("MissionCompleteRedPoint"));

            int diamonds = GM.TotalDiamond;
            game.Do("tap MissionCompleteRewardReceived", "wait 1", "tap CloseReward");
            // Do answers "no active" when the named object is inactive, so the button is gone
            // after one payment.
            Assert.Equal("no active MissionCompleteRewardReceived\n", game.Do("tap MissionCompleteRewardReceived"));
            game.Do("tap CloseMission", "tap MissionImgBg");
            Assert.Null(Shown("MissionCompleteRewardReceived"));
            Assert.NotNull(Shown("MissionCompleteRewardReceivedText"));
            Assert.Equal(diamonds + 20, GM.TotalDiamond);
            // Paying the bonus also clears the mission red point.
            Assert.False(GM.MissionRedPoint);

            NextDay(game);
            // The next day clears the bonus flag and the completion rate.
            Assert.False(GM.TodayMissionCompleteReward);
            Assert.Equal(0, GM.GetTodayMissionCompleteRate());
        }

        // J23: a mission not yet done takes the player where it is done.
        [Fact]
        public void MissionGoButtonsLeadToPrepareTheTreasureTabAndBuildMode()
        {
            var game = Game.LoggedIn();
            // A new player has done no runs, so mission 0's button leads to the prepare page.
            Tap(game, Under<Button>(MissionRowOnSomeDay(game, 0), "MissionItemBtn").gameObject);
            AssertSwitchedTo(game, "PrepareFrameWrapper");

            // Each case needs a new logged-in game, because the one before it has left Main.
            game = Game.LoggedIn();
            // shopType is static, so it is reset first. The 3 checked after the tap then comes
            // from this tap alone.
            ShopFrameWrapper.shopType = 0;
            Tap(game, Under<Button>(MissionRowOnSomeDay(game, 5), "MissionItemBtn").gameObject);
            Assert.Equal(3, ShopFrameWrapper.shopType);
            AssertSwitchedTo(game, "ShopFrameWrapper");

            game = Game.LoggedIn();
            Tap(game, Under<Button>(MissionRowOnSomeDay(game, 6), "MissionItemBtn").gameObject);
            Assert.True(GM.isInFunGround);
            // Build mode starts at once, with isInFunGround set and the current wrapper's Mask
            // enabled. The page switch comes only after the wait.
            Assert.True(GuiController.Instance.CurWrapper.GetComponent<Mask>().enabled);
            game.Do("wait 1.5");
            AssertSwitchedTo(game, "PlaygroundFrameWrapper");

            game = Game.LoggedIn();
            // Mission 8's button is inactive, so it offers no way to the place it is done.
            Assert.False(Under<Button>(MissionRowOnSomeDay(game, 8), "MissionItemBtn").gameObject.activeSelf);
        }

        // J24
        [Fact]
        public void SignInPaysTodaysRewardOnce()
        {
            var game = Game.LoggedIn();
            // A new player has a sign-in waiting, so the welfare red point shows.
            Assert.NotNull(Shown("WelfareRedPoint"));
            string screen = game.Do("tap WelfareImgBg", "screen");
            for (int day = 1; day <= 7; day++) Assert.Contains("SignInDay_Text: Day " + day, screen);
            Assert.Equal("Claim", Game.Value(screen, "SignInBtn_Text"));

            game.Do("tap SignInBtn");
            Assert.Equal(new[] { "x300" }, RewardsShown(game));
            screen = game.Screen();
            // A new player has no gold before this, so the x300 reward leaves TotalGold at exactly
            // 300.
            Assert.Equal(300, GM.TotalGold);
            Assert.Equal("Claimed", Game.Value(screen, "SignInBtn_Text"));
            // After the claim, SignInBtn is no longer in the tappable list.
            Assert.DoesNotContain(" SignInBtn ", screen.Split('\n').Last(l => l.StartsWith("buttons:")) + " ");
            // Only the first card, WelfareItem_0, gets the received mark.
            Assert.True(Under<Transform>(Shown("WelfareItem_0"), "SignInReceived").gameObject.activeSelf);
            Assert.False(Under<Transform>(Shown("WelfareItem_1"), "SignInReceived").gameObject.activeSelf);
            Assert.Null(Shown("WelfareRedPoint"));
        }

        // J24: once a day, on the server's clock; the next day pays the next card.
        [Fact]
        public void SignInIsOnceADayAndTheNextDayPaysTheNextCard()
        {
            var game = Game.LoggedIn();
            game.Do("tap WelfareImgBg", "tap SignInBtn", "wait 1", "tap CloseReward");
            // A second tap on the same day is refused, and Do reports it in this form.
            Assert.Equal("SignInBtn does not take that\n", game.Do("tap SignInBtn"));
            Assert.False(GM.CanSignIn);

            NextDay(game);
            Assert.True(GM.CanSignIn);
            // The panel is closed and reopened so it is rebuilt for the new day.
            game.Do("tap CloseWelfare", "tap WelfareImgBg", "tap SignInBtn");
            Assert.Equal(new[] { "x10" }, RewardsShown(game));
            // Sign-in indexes start at 0, so the second day is index 1. Gold stays 300 because the
            // x10 card is not paid in gold.
            Assert.True(GM.IsSignIn(1));
            Assert.False(GM.IsSignIn(2));
            Assert.Equal(300, GM.TotalGold);
            Assert.False(GM.CanSignIn);
        }

        // J16
        [Fact]
        public void MonthCardUnpaidShowsTheFailureAndCreditsNothing()
        {
            var game = Game.LoggedIn();
            string screen = game.Do("tap WelfareImgBg", "tap WelfareToggle_Month", "screen");
            Assert.Contains("MonthCard_Text: Buy a Month Card", screen);
            Tap(game, Shown("MonthCardBuyBtn"));
            Assert.Contains("CommonTipWithoutBtn_Text: Purchase failed.", game.Screen());
            // A failed purchase leaves no mask, no diamonds and no card; a remaining time of -1
            // stands for no card.
            Assert.Null(Shown("WelfareMask"));
            Assert.Equal(0, GM.TotalDiamond);
            Assert.Equal(-1, GM.MonthCardRemainTime());
            Assert.False(GM.CanGetMonthCardReward);
        }

        // J16: paid (billing set to pay by the test): diamonds now, then 20 a day from the next day on.
        [Fact]
        public void MonthCardPaidCreditsDiamondsAndPaysTheDailyDiamondsOnceADayFromTheNextDay()
        {
            var game = Game.LoggedIn();
            game.Do("tap WelfareImgBg", "tap WelfareToggle_Month");
            // Paid is static. The finally block resets it so later tests see purchases fail again,
            // even if an assert here throws.
            AndroidBridge.Paid = true;
            try
            {
                // The tap goes through UIInput.Tap with no frames after it, so the mask can be
                // seen while the purchase is still under way.
                UIInput.Tap(Shown("MonthCardBuyBtn"));
                Assert.NotNull(Shown("WelfareMask"));
                Assert.Equal(new[] { "x300" }, RewardsShown(game));
            }
            finally
            {
                AndroidBridge.Paid = false;
            }
            string shown = game.Do("tap CloseReward", "screen");
            Assert.Equal(300, GM.TotalDiamond);
            Assert.Null(Shown("WelfareMask"));
            // The purchase day shows 29 days left, the next day 28.
            Assert.Contains("29", Game.Value(shown, "MonthCardRemainTime_Text"));
            Assert.Null(Game.Value(shown, "MonthCard_Text"));
            // No daily diamonds on the purchase day itself.
            Assert.Equal("MonthCardReceiveBtn does not take that\n", game.Do("tap MonthCardReceiveBtn"));

            NextDay(game);
            shown = game.Do("tap CloseWelfare", "tap WelfareImgBg", "tap WelfareToggle_Month", "screen");
            Assert.Contains("28", Game.Value(shown, "MonthCardRemainTime_Text"));
            Assert.Equal("Claim", Game.Value(shown, "MonthCardReceiveBtn_Text"));
            game.Do("tap MonthCardReceiveBtn");
            Assert.Equal(new[] { "x20" }, RewardsShown(game));
            game.Do("tap CloseReward");
            Assert.Equal("MonthCardReceiveBtn does not take that\n", game.Do("tap MonthCardReceiveBtn"));
            // 300 from the purchase plus 20 for the next day makes 320.
            Assert.Equal(320, GM.TotalDiamond);
        }

        // J25
        [Fact]
        public void AdRewardPaysAWeightedRewardAfterTheAd()
        {
            var game = Game.LoggedIn();
            Assert.NotNull(Shown("AdvRedPoint"));
            game.Do("tap AdvImgBg");
            Assert.True(Advertisement.isShowing);
            // The reward popup waits until the ad has played.
            Assert.DoesNotContain("RewardFrameWrapper", game.Screen());
            // The count is the shown text without its leading "x".
            int count = int.Parse(RewardsShown(game).Single().Substring(1));
            var rows = JsonHelper.FromJson<AdsReward>(File.ReadAllText(Path.Combine(Resources.Root, "Data/AdsRewardInfo.json")));
            int[] paid = { GM.TotalGold, GM.TotalDiamond, GM.TotalBrick };
            // The totals are indexed as gold 0, diamonds 1, bricks 2. A new player starts at zero,
            // so the only positive total is the reward, and its index is the rewardID. For example
            // {0, 150, 0} gives id 1.
            int id = System.Array.FindIndex(paid, p => p > 0);
            Assert.Equal(count, paid[id]);
            Assert.Equal(1, paid.Count(p => p > 0));
            AdsReward row = rows.Single(r => r.rewardID == id);
            // The amount must lie within that reward row's minimum and maximum.
            Assert.InRange(count, row.rewardMinCount, row.rewardMaxCount);
            Assert.Equal(1, GM.MainAdsRewardCount);
        }

        // J25: eight a day, then the button greys out until the next day.
        [Fact]
        public void AdsStopAfterEightADayAndComeBackTheNextDay()
        {
            var game = Game.LoggedIn();
            for (int i = 0; i < 8; i++)
            {
                game.Do("tap AdvImgBg");
                game.WaitFor("RewardFrameWrapper", 3);
                game.Do("tap CloseReward");
            }
            Assert.Equal(8, GM.MainAdsRewardCount);
            // The ninth tap is refused by the button itself.
            Assert.Equal("AdvImgBg does not take that\n", game.Do("tap AdvImgBg"));
            // The greyed button's red channel drops below 0.9.
            Assert.True(Shown("AdvImgBg").GetComponent<Image>().color.r < 0.9f);
            Assert.Null(Shown("AdvRedPoint"));
            // Calling GetMainAdsReward directly skips the button. It shows the come-back tip and
            // pays nothing, so the count stays 8.
            GM.GetMainAdsReward();
            game.Do("wait 0.1");
            Assert.Contains("Come back tomorrow!", game.Screen());
            Assert.Equal(8, GM.MainAdsRewardCount);

            NextDay(game);
            // The next day resets the count and brings back the red point, and a direct call pays
            // again.
            Assert.Equal(0, GM.MainAdsRewardCount);
            Assert.True(GM.AdsRedPoint);
            int total = GM.TotalGold + GM.TotalDiamond + GM.TotalBrick;
            GM.GetMainAdsReward();
            game.WaitFor("RewardFrameWrapper", 3);
            Assert.True(GM.TotalGold + GM.TotalDiamond + GM.TotalBrick > total);
            Assert.Equal(1, GM.MainAdsRewardCount);
        }
    }
}
