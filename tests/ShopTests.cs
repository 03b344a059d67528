/*
 * The shop (jobs J14, J15, J17-J22), played from the README's start: log in, open the shop from
 * Main, switch tabs, buy diamonds through the billing stand-in, gold and boosters, claim the free
 * box, buy the brick box, open the treasure boxes won in runs, and close every popup and dialog.
 * Then the rules these rest on: box timers on the server's clock, the fast-open ad limit, one box
 * opening at a time, and the "not enough" branches.
 */
using System;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    public class ShopTests
    {
        /// <summary>Logs in and opens the shop from Main by one of its buttons; returns the game.</summary>
        static Game OpenShop(string from)
        {
            var game = new Game();
            game.RegisterAndLogin();
            game.Do("tap " + from);
            game.WaitFor("page: ShopFrameWrapper");
            return game;
        }

        /// <summary>
        /// The text of the tip with no buttons; null once it has faded or when none shows.
        /// </summary>
        static string Toast(Game game) => Game.Value(game.Screen(), "CommonTipWithoutBtn_Text");

        /// <summary>A treasure box won in a run, added the way the end of a run adds it.</summary>
        static void WinBox() => Assert.True(ShopController.Instance.AddEndlessBox());

        /// <summary>Moves the game's copy of the server's clock on.</summary>
        static void ClockOn(TimeSpan by) => TimeController.Instance.InitTime(GameManager.Instance.GetTime().Add(by));

        /// <summary>Shows the treasure tab again, so its boxes read the clock afresh.</summary>
        static void ReopenTreasureTab(Game game) => game.Do("tap ShopToggle_Gold", "tap BrickDetailBg");

        /// <summary>
        /// The status of the run treasure box in slot i.
        /// </summary>
        static EndlessBoxStatus Box(int i) => GameManager.Instance.PlayerEndlessBoxList.list[i].status;

        [Fact]
        public void J14_ShopOpensFromMainOnItsTabSwitchesTabsAndGoesBack()
        {
            // The diamond button opens the shop on its diamond tab; the Handful pack's price is
            // the first button text after its name.
            var game = OpenShop("DiamondDetailBg");
            string shop = game.Screen();
            Assert.Contains("ShopToggle_Diamond[x]", shop);
            Assert.Contains("DiamondItem_5", shop);
            Assert.Equal("$0.99", Game.Value(shop.Substring(shop.IndexOf("Handful")), "DiamondItemBtn_Text"));

            // The tool tab lists boosters, not diamond packs; the gold and brick buttons then
            // switch to the gold and treasure tabs.
            game.Do("tap ShopToggle_Tool");
            Assert.Contains("PropItemTitle: Shield Start", game.Screen());
            Assert.DoesNotContain("DiamondItem_0", game.Screen());
            game.Do("tap GoldDetailBg");
            Assert.Contains("ShopToggle_Gold[x]", game.Screen());
            Assert.Contains("GoldItemTitle: Vault of Gold", game.Screen());
            game.Do("tap BrickDetailBg");
            Assert.Contains("ShopToggle_Treasure[x]", game.Screen());
            Assert.Contains("BrickBoxBtn", game.Screen());

            // Closing goes back to Main, whose GoldDetailBg and ShopImgBg reopen the shop on the
            // gold and treasure tabs.
            game.Do("tap CloseShop");
            game.WaitFor("page: MainFrameWrapper");
            game.Do("tap GoldDetailBg");
            Assert.Contains("ShopToggle_Gold[x]", game.WaitFor("page: ShopFrameWrapper"));
            game.Do("tap CloseShop", "tap ShopImgBg");
            Assert.Contains("ShopToggle_Treasure[x]", game.WaitFor("page: ShopFrameWrapper"));
            game.Do("tap CloseShop");
            Assert.Contains("EndlessImgBg", game.WaitFor("page: MainFrameWrapper"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J15_DiamondsGoToBillingUnpaidCreditNothingAndPaidCreditThePack()
        {
            var game = OpenShop("DiamondDetailBg");
            game.Do("tap DiamondItem_2");
            Assert.Equal("Purchase failed.", Toast(game));
            Assert.DoesNotContain("ShopMask_Text", game.Screen());
            Assert.Equal(0, GameManager.Instance.TotalDiamond);

            // The 1.5 s wait lets the first toast fade before the second purchase.
            game.Do("wait 1.5");
            // Paid makes the purchase come back paid; finally sets it back so later tests get
            // unpaid purchases.
            AndroidBridge.Paid = true;
            try
            {
                game.Do("tap DiamondItem_2");
                Assert.Equal("Purchase successful!", Toast(game));
            }
            finally { AndroidBridge.Paid = false; }
            Assert.Equal(330, GameManager.Instance.TotalDiamond);
            Assert.Equal("330", Game.Value(game.Screen(), "DiamondCount_Text"));
            Assert.DoesNotContain("ShopMask_Text", game.Screen());
        }

        [Fact]
        public void J17_GoldPackTradesDiamondsForGoldOrSaysNotEnoughDiamonds()
        {
            var game = OpenShop("GoldDetailBg");
            game.Do("tap GoldItem_0");
            Assert.Equal("Not enough diamonds.", Toast(game));
            Assert.Equal(0, GameManager.Instance.TotalGold);

            // Pack 1 costs 50 of the 70 diamonds and gives 2800 gold.
            GameManager.Instance.TotalDiamond = 70;
            game.Do("wait 1.5", "tap GoldItem_1");
            Assert.Equal("Purchase successful!", Toast(game));
            Assert.Equal(20, GameManager.Instance.TotalDiamond);
            Assert.Equal(2800, GameManager.Instance.TotalGold);
            Assert.Equal("2800", Game.Value(game.Screen(), "GoldCount_Text"));
            Assert.Equal("20", Game.Value(game.Screen(), "DiamondCount_Text"));
        }

        [Fact]
        public void J18_BoosterTradesGoldAndTheCardCountsItOrSaysNotEnoughGold()
        {
            var game = OpenShop("GoldDetailBg");
            // Booster 0 costs 300 gold: refused at 0, bought from 500 leaving 200 and counted as
            // one FlyFix on its card, then refused at 200.
            game.Do("tap ShopToggle_Tool", "tap PropItem_0");
            Assert.Equal("Not enough gold.", Toast(game));

            GameManager.Instance.TotalGold = 500;
            game.Do("wait 1.5", "tap PropItem_0");
            Assert.Equal("Purchase successful!", Toast(game));
            Assert.Equal(200, GameManager.Instance.TotalGold);
            Assert.Equal(1, GameManager.Instance.GetTotalPropCount(PropID.FlyFix));
            Assert.Equal("Owned: <color=red>1</color>", Game.Value(game.Screen(), "PropItemDescription01"));
            game.Do("wait 1.5", "tap PropItem_0");
            Assert.Equal("Not enough gold.", Toast(game));
            Assert.Equal(1, GameManager.Instance.GetTotalPropCount(PropID.FlyFix));
        }

        [Fact]
        public void J19_FreeBoxAdThenThreeRewardsAndASixHourCountdown()
        {
            var game = OpenShop("ShopImgBg");
            // Until the ad is watched there is no collect button; after it, Collect replaces the
            // ad button.
            Assert.DoesNotContain("FreeBoxGetBtn", game.Screen());
            game.Do("tap FreeBoxAdvBtn");
            string screen = game.WaitFor("FreeBoxGetBtn_Text: Collect");
            Assert.DoesNotContain("FreeBoxAdvBtn ", screen);

            // Collecting shows three rewards over the shop; the new account's totals then equal
            // them, inside 100-300 gold, 10-20 bricks and 5-10 diamonds.
            game.Do("tap FreeBoxGetBtn", "wait 1.5");
            screen = game.Screen();
            Assert.Contains("page: ShopFrameWrapper + RewardFrameWrapper", screen);
            Assert.Equal(3, CountOf(screen, "RewardCount: "));
            int gold = GameManager.Instance.TotalGold, diamonds = GameManager.Instance.TotalDiamond, bricks = GameManager.Instance.TotalBrick;
            Assert.InRange(gold, 100, 300);
            Assert.InRange(bricks, 10, 20);
            Assert.InRange(diamonds, 5, 10);

            // Closing the rewards starts a six-hour countdown, read within its first ten seconds,
            // with neither button shown.
            game.Do("tap CloseReward");
            screen = game.Screen();
            Assert.Contains("page: ShopFrameWrapper", screen);
            Assert.DoesNotContain("RewardFrameWrapper", screen);
            Assert.StartsWith("05:59:5", Game.Value(screen, "FreeBoxTime"));
            Assert.DoesNotContain("FreeBoxAdvBtn", screen);
            Assert.DoesNotContain("FreeBoxGetBtn", screen);
        }

        /// <summary>
        /// Counts non-overlapping occurrences by how much shorter the text gets without them: "ab"
        /// in "abxab" gives (5 - 1) / 2 = 2.
        /// </summary>
        static int CountOf(string s, string part) => (s.Length - s.Replace(part, "").Length) / part.Length;

        [Fact]
        public void EachBoxPickWeighsOnlyTheRewardsLeft()
        {
            // The Game is built so the shop controller exists.
            new Game();
            // Free box weights: gold (id 0) 50, bricks (2) 30, diamonds (1) 20. The heavier of the two
            // left after the first pick comes second about 64% of the time.
            var weight = new System.Collections.Generic.Dictionary<int, int> { { 0, 50 }, { 2, 30 }, { 1, 20 } };
            UnityEngine.Random.InitState(1);
            int heavierSecond = 0;
            // With picks weighed only over what is left, the heavier of the last two comes second
            // with chance 0.5 × 30/50 + 0.3 × 50/70 + 0.2 × 50/80 ≈ 0.639, about 639 of 1000;
            // 580-700 holds that.
            for (int i = 0; i < 1000; i++)
            {
                var rewards = ShopController.Instance.GetFreeBoxRewards();
                if (weight[rewards[1].id] > weight[rewards[2].id]) heavierSecond++;
            }
            Assert.InRange(heavierSecond, 580, 700);
        }

        [Fact]
        public void J20_BrickBoxConfirmTradesDiamondsForBricksAndBuysAgain()
        {
            var game = OpenShop("ShopImgBg");
            // The brick box asks 150 diamonds for 120 bricks; confirming with none is refused.
            game.Do("tap BrickBoxBtn");
            Assert.Equal("Spend 150 diamonds on 120 bricks?", Game.Value(game.Screen(), "CommonTipWithBtn_Text"));
            game.Do("tap DoubleConfirmBtn");
            Assert.Equal("Not enough diamonds.", Toast(game));
            Assert.Equal(0, GameManager.Instance.TotalBrick);

            // 320 diamonds buy it once (170 left) and the rebuy once more (20 left, 240 bricks); a
            // third try is refused.
            GameManager.Instance.TotalDiamond = 320;
            game.Do("wait 1.5", "tap BrickBoxBtn", "tap DoubleConfirmBtn", "wait 1");
            string popup = game.Screen();
            Assert.Contains("RewardFrameWrapper", popup);
            Assert.Contains("RewardCount: x120", popup);
            Assert.Equal(170, GameManager.Instance.TotalDiamond);
            Assert.Equal(120, GameManager.Instance.TotalBrick);

            game.Do("tap BrickBoxRebuyBtn", "wait 1");
            Assert.Equal(20, GameManager.Instance.TotalDiamond);
            Assert.Equal(240, GameManager.Instance.TotalBrick);
            game.Do("tap BrickBoxRebuyBtn");
            Assert.Equal("Not enough diamonds.", Toast(game));
            Assert.Equal(240, GameManager.Instance.TotalBrick);
            game.Do("tap CloseReward");
            Assert.Equal("240", Game.Value(game.Screen(), "BrickCount_Text"));
        }

        [Fact]
        public void J21_TreasureBoxOpensInThreeHoursFastOpensAndIsCollected()
        {
            var game = OpenShop("ShopImgBg");
            // Two boxes; tapping slot 0 starts its three-hour timer and hides slot 1's Open text,
            // and tapping slot 1 is then refused.
            WinBox();
            WinBox();
            ReopenTreasureTab(game);
            Assert.Equal("Open", Game.Value(game.Screen(), "EndlessBox0_Open_Text"));

            game.Do("tap EndlessBoxItem_0");
            string screen = game.Screen();
            Assert.Equal("03:00:00", Game.Value(screen, "EndlessBox0_Time"));
            Assert.Null(Game.Value(screen, "EndlessBox1_Open_Text"));
            game.Do("tap EndlessBoxItem_1");
            Assert.Equal("Another chest is being opened. Please wait.", Toast(game));

            // Tapping the opening box offers fast open for 36 diamonds with three hours left,
            // against 18 with ninety minutes left in BoxTimersRunOnTheServersClock.
            game.Do("wait 1.1", "tap EndlessBoxItem_0");
            screen = game.Screen();
            Assert.Equal("Open this chest right now?", Game.Value(screen, "FastOpenBoxTip"));
            Assert.Equal("X36", Game.Value(screen, "FastOpenBoxDiamond_Text"));
            game.Do("tap CloseTip");
            Assert.DoesNotContain("FastOpenBoxTip", game.Screen());

            // With no diamonds fast open is refused and the box keeps opening; with 50 it costs
            // 36, leaving 14, and three rewards show.
            game.Do("tap EndlessBoxItem_0", "tap FastOpenBuyBtn");
            Assert.Equal("Not enough diamonds.", Toast(game));
            Assert.Equal(EndlessBoxStatus.Opening, Box(0));

            GameManager.Instance.TotalDiamond = 50;
            game.Do("wait 1.1", "tap EndlessBoxItem_0", "tap FastOpenBuyBtn", "wait 1");
            Assert.Equal(14, GameManager.Instance.TotalDiamond);
            Assert.Contains("page: ShopFrameWrapper + RewardFrameWrapper", game.Screen());
            Assert.Equal(3, CountOf(game.Screen(), "RewardCount: "));
            game.Do("tap CloseReward");
            // Once collected, slot 0 shows no Open text and slot 1 can open.
            Assert.Null(Game.Value(game.Screen(), "EndlessBox0_Open_Text"));
            Assert.Equal(EndlessBoxStatus.CanOpen, Box(1));

            // Slot 1 started and the clock moved three hours shows Collect; collecting gives three
            // rewards and leaves the slot Lock.
            game.Do("tap EndlessBoxItem_1");
            ClockOn(TimeSpan.FromHours(3));
            ReopenTreasureTab(game);
            Assert.Equal("Collect", Game.Value(game.Screen(), "EndlessBox1_Get_Text"));
            game.Do("tap EndlessBoxItem_1", "wait 1");
            Assert.Equal(3, CountOf(game.Screen(), "RewardCount: "));
            game.Do("tap CloseReward");
            Assert.Equal(EndlessBoxStatus.Lock, Box(1));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J22_PopupsAndDialogsCloseAsTheySayAndToastsFade()
        {
            var game = OpenShop("ShopImgBg");
            GameManager.Instance.TotalDiamond = 150;
            // Cancelling spends nothing; confirming with exactly 150 leaves 0, and closing the
            // reward returns to the shop page alone.
            game.Do("tap BrickBoxBtn", "tap DoubleCancelBtn");
            Assert.Equal("page: ShopFrameWrapper", game.Screen().Split('\n')[0]);
            Assert.Equal(150, GameManager.Instance.TotalDiamond);

            game.Do("tap BrickBoxBtn", "tap DoubleConfirmBtn", "wait 1");
            Assert.Equal(0, GameManager.Instance.TotalDiamond);
            game.Do("tap CloseReward");
            Assert.Equal("page: ShopFrameWrapper", game.Screen().Split('\n')[0]);

            game.Do("tap GoldDetailBg", "tap GoldItem_0");
            Assert.Equal("Not enough diamonds.", Toast(game));
            // A toast is gone 1.1 s after it appears.
            game.Do("wait 1.1");
            Assert.Null(Toast(game));
            Assert.Equal("page: ShopFrameWrapper", game.Screen().Split('\n')[0]);

            // No shop path shows a one-button dialog; one shown by the game's own call closes and runs nothing.
            bool confirmed = false, cancelled = false;
            GameManager.Instance.ShowCommonTip("Text_00100", true, () => confirmed = true, () => cancelled = true);
            game.Do("tap SingleConfirmBtn");
            Assert.Equal("page: ShopFrameWrapper", game.Screen().Split('\n')[0]);
            Assert.False(confirmed || cancelled);
        }

        /// <summary>The seconds the box in slot i has left by the game's copy of the server's clock.</summary>
        static double ClockRemain(int i) => 3 * 3600 - (GameManager.Instance.GetTime() - OpenedAt(i)).TotalSeconds;

        /// <summary>
        /// openTime holds year, month, day, hour, minute and second, in the DateTime constructor's
        /// order.
        /// </summary>
        static DateTime OpenedAt(int i)
        {
            var t = GameManager.Instance.PlayerEndlessBoxList.list[i].openTime;
            return new DateTime(t[0], t[1], t[2], t[3], t[4], t[5]);
        }

        [Fact]
        public void BoxTimersRunOnTheServersClock()
        {
            var game = OpenShop("ShopImgBg");
            WinBox();
            ReopenTreasureTab(game);
            game.Do("tap EndlessBoxItem_0", "wait 10");
            // A refresh of the tab while the box opens (the free box's ad) leaves one countdown. The
            // ad is tapped just as the clock turns a second, so the countdown that its refresh
            // starts runs in step with the clock however long the login took.
            var second = GameManager.Instance.GetTime();
            // Polls until the clock's value changes, so the ad is tapped as a new second begins.
            game.Until(() => GameManager.Instance.GetTime() != second);
            game.Do("tap FreeBoxAdvBtn", "wait 10");
            // The countdown shown, parsed as hh:mm:ss, must be within 1.5 s of the clock's
            // remainder: opened at 10:00:00 with the clock at 10:00:20, that remainder is 10800 −
            // 20 = 10780 s.
            double shown = TimeSpan.Parse(Game.Value(game.Screen(), "EndlessBox0_Time")).TotalSeconds;
            Assert.InRange(shown - ClockRemain(0), -1.5, 1.5);

            // Ninety minutes after opening; the string range works because fixed-width hh:mm:ss
            // text sorts like the time.
            TimeController.Instance.InitTime(OpenedAt(0).AddMinutes(90));
            ReopenTreasureTab(game);
            Assert.InRange(Game.Value(game.Screen(), "EndlessBox0_Time"), "01:29:59", "01:30:00");
            game.Do("tap EndlessBoxItem_0");
            Assert.Equal("X18", Game.Value(game.Screen(), "FastOpenBoxDiamond_Text"));
            game.Do("tap CloseTip");
            // Another ninety minutes makes the box ready to collect.
            ClockOn(TimeSpan.FromMinutes(90));
            ReopenTreasureTab(game);
            Assert.Equal(EndlessBoxStatus.CanReceive, Box(0));
            Assert.Equal("Collect", Game.Value(game.Screen(), "EndlessBox0_Get_Text"));

            // The free box, unlocked by the ad earlier, is collected: its countdown reads
            // 06:00:00, the ad button stays hidden 5 s before the end and returns, with no
            // countdown, 1 s after.
            game.Do("tap FreeBoxGetBtn", "tap CloseReward");
            Assert.Equal("06:00:00", Game.Value(game.Screen(), "FreeBoxTime"));
            ClockOn(TimeSpan.FromHours(6) - TimeSpan.FromSeconds(5));
            ReopenTreasureTab(game);
            Assert.DoesNotContain("FreeBoxAdvBtn", game.Screen());
            game.Do("wait 6");
            ReopenTreasureTab(game);
            Assert.Contains("FreeBoxAdvBtn", game.Screen());
            Assert.Null(Game.Value(game.Screen(), "FreeBoxTime"));
        }

        [Fact]
        public void FastOpenByAdFourTimesADayThenNotUntilTomorrow()
        {
            var game = OpenShop("ShopImgBg");
            // The clock is set to 23:00 of the current day, so the ninety minutes added later
            // cross midnight to about 00:30.
            TimeController.Instance.InitTime(GameManager.Instance.GetTime().Date.AddHours(23));
            // Five boxes in turn, each put in slot 0, started and asked to fast open: the ad
            // button is masked only on the fifth, after four ad opens.
            for (int i = 0; i < 5; i++)
            {
                WinBox();
                ReopenTreasureTab(game);
                game.Do("tap EndlessBoxItem_0", "tap EndlessBoxItem_0");
                Assert.Equal(i == 4, GameObject.Find("FastOpenAdvBtnMask") != null);
                game.Do("tap FastOpenAdvBtn");
                if (i < 4) game.Do("wait 1.5", "tap CloseReward");
            }
            // The fifth is refused with the daily-limit toast, stays opening, and the day's count
            // is 4.
            Assert.Equal("You have used all of today's free speed-ups.", Toast(game));
            Assert.DoesNotContain("RewardFrameWrapper", game.Screen());
            Assert.Equal(EndlessBoxStatus.Opening, Box(0));
            Assert.Equal(4, GameManager.Instance.FastEndlessBoxCount);

            // Past midnight the count starts over: no mask, the ad opens the box and the count
            // reads 1.
            ClockOn(TimeSpan.FromMinutes(90));
            ReopenTreasureTab(game);
            game.Do("tap EndlessBoxItem_0");
            Assert.Null(GameObject.Find("FastOpenAdvBtnMask"));
            game.Do("tap FastOpenAdvBtn", "wait 1.5");
            Assert.Contains("RewardFrameWrapper", game.Screen());
            Assert.Equal(1, GameManager.Instance.FastEndlessBoxCount);
        }

        [Fact]
        public void OneBoxOpensAtATimeInFourSlotsAndACollectedSlotTakesTheNextBox()
        {
            var game = OpenShop("ShopImgBg");
            WinBox();
            WinBox();
            WinBox();
            ReopenTreasureTab(game);
            // Three boxes, slot 1 started, then a fourth fills the last slot and a fifth is
            // rejected; boxes waiting while one opens are Normal.
            game.Do("tap EndlessBoxItem_1");
            WinBox();
            Assert.False(ShopController.Instance.AddEndlessBox());
            Assert.Equal(new[] { EndlessBoxStatus.Normal, EndlessBoxStatus.Opening, EndlessBoxStatus.Normal, EndlessBoxStatus.Normal },
                         GameManager.Instance.PlayerEndlessBoxList.list.ConvertAll(b => b.status).ToArray());
            ReopenTreasureTab(game);
            game.Do("tap EndlessBoxItem_3");
            Assert.Equal("Another chest is being opened. Please wait.", Toast(game));
            Assert.Equal(EndlessBoxStatus.Normal, Box(3));

            // After three hours slot 1 is ready to collect, and slot 0 still can't start until it
            // is collected.
            ClockOn(TimeSpan.FromHours(3));
            ReopenTreasureTab(game);
            Assert.Equal(EndlessBoxStatus.CanReceive, Box(1));
            game.Do("wait 1.1", "tap EndlessBoxItem_0");
            Assert.Equal("Another chest is being opened. Please wait.", Toast(game));
            // Collecting slot 1 locks it and turns the three waiting boxes to CanOpen, each
            // showing Open.
            game.Do("tap EndlessBoxItem_1", "tap CloseReward");
            Assert.Equal(new[] { EndlessBoxStatus.CanOpen, EndlessBoxStatus.Lock, EndlessBoxStatus.CanOpen, EndlessBoxStatus.CanOpen },
                         GameManager.Instance.PlayerEndlessBoxList.list.ConvertAll(b => b.status).ToArray());
            string screen = game.Screen();
            Assert.Equal(3, CountOf(screen, "_Open_Text: Open"));
            Assert.Null(Game.Value(screen, "EndlessBox1_Open_Text"));

            // The next box won takes collected slot 1, filling all four again.
            WinBox();
            Assert.Equal(EndlessBoxStatus.CanOpen, Box(1));
            Assert.False(ShopController.Instance.AddEndlessBox());
        }
    }
}
