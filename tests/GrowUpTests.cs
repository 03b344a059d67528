/*
 * Drives the equipment growth page, the fitting room and the pet page through taps and waits on a
 * Game, then checks both the screen text and the state held by GameManager and UserController.
 * Each test starts from a logged-in game and usually seeds shards, gold or diamonds directly
 * through those singletons. Results are read back from them, from PlayerPrefs or from live scene
 * objects. The helpers find objects by name, list the worn equipment models, count lit level bars
 * and read toasts. Some tests log in again on kept prefs to check that purchases and choices are
 * still there.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Runner.Tests
{
    /// <summary>Equipment (J29-J33) and pets (J34-J37), played from the main screen.</summary>
    public class GrowUpTests
    {
        /// <summary>
        /// Every test starts here so the fitting room's remembered slot does not carry over from an
        /// earlier test, since a static field keeps its value for the whole test process.
        /// </summary>
        static Game LoggedIn()
        {
            FittingRoomFrameWrapper.equipType = 0; // the first slot, as on a fresh start of the game
            return Game.LoggedIn();
        }

        /// <summary>
        /// Looks an object up by name in the running scene; J37 asserts null from it once the red
        /// dot is gone, so a missing name gives null rather than an exception.
        /// </summary>
        static GameObject Live(string name) => RunnerHost.GameHost.Find(name);

        /// <summary>The ids of the equipment models the object wears ("Equip_&lt;id&gt;").</summary>
        static string Worn(GameObject role) =>
            string.Join(",", role.GetComponentsInChildren<Transform>(true).Select(t => t.name)
                .Where(n => n.StartsWith("Equip_")).Select(n => n.Substring(6)).OrderBy(n => n));

        /// <summary>
        /// The fitting room's model carries the "GrowUpRole" tag; FindGameObjectWithTag returns
        /// null when no such object exists, which J32 relies on to see that the room's model was
        /// removed.
        /// </summary>
        static GameObject FittingRole() => GameObject.FindGameObjectWithTag("GrowUpRole");

        /// <summary>
        /// Without the includeInactive flag only active children are counted, so the result is the
        /// number of lit "LevelOn" bars on the card: one after a single upgrade, five after three
        /// skill and two suit levels.
        /// </summary>
        static int ActiveBars(string card) =>
            Live(card).GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("LevelOn"));

        /// <summary>
        /// Waits until the toast text is on screen, then reads its value from that same screen
        /// text.
        /// </summary>
        static string Toast(Game game) => Game.Value(game.WaitFor("CommonTipWithoutBtn_Text"), "CommonTipWithoutBtn_Text");

        // The toasts fade out; the next check starts on a clear screen.
        static void ToastGone(Game game) => game.Do("wait 3");

        [Fact]
        public void J29_SkillCardUpgradesWithShardsAndShowsTip()
        {
            var game = LoggedIn();
            // 15 shards of the first kind: the first upgrade costs the 10 shown on the button and
            // leaves 5, which is short of the next cost of 20.
            UserController.Instance.SetTotalSkillClip(0, 15);
            game.Do("tap GrowUpImg", "wait 1");
            string screen = game.WaitFor("page: GrowUpFrameWrapper");
            Assert.Equal("Leo", Game.Value(screen, "GrowUpName"));
            Assert.Contains("Basic Cap:", Game.Value(screen, "Level_Description01"));
            Assert.Equal("Owned: 15", Game.Value(screen, "OwnCount01"));
            Assert.Equal("10", Game.Value(screen, "LevelUpBtn_Text01"));
            // Double gold lasts 5 seconds before any upgrade and 6 after the first one, so the
            // card's level feeds the duration GameManager reports.
            Assert.Equal(5f, GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleGold));

            game.Do("tap LevelUpBtn01", "wait 0.1");
            screen = game.Screen();
            Assert.Equal("Owned: 5", Game.Value(screen, "OwnCount01"));
            Assert.Equal("20", Game.Value(screen, "LevelUpBtn_Text01"));
            Assert.Equal(1, ActiveBars("EquipItem01"));
            Assert.Equal(6f, GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleGold));

            // With 5 shards against a cost of 20, the tap only shows the toast and the level stays
            // at 1.
            game.Do("tap LevelUpBtn01");
            Assert.Equal("Not enough skill shards.", Toast(game));
            Assert.Equal(1, GameManager.Instance.GetEquipInfo(100).curSkillLevel);
            ToastGone(game);

            // Tapping the icon opens the piece's tip, and tapping the tip's background closes it
            // again, which the missing EquipName confirms.
            game.Do("tap EquipIcon_01");
            Assert.Equal("Basic Cap", Game.Value(game.Screen(), "EquipName"));
            game.Do("tap GrowUpEquipTipBg");
            Assert.DoesNotContain("EquipName", game.Screen());

            game.Do("tap CloseGrowUp", "wait 1");
            Assert.Contains("page: MainFrameWrapper", game.Screen());
            // Each test ends by checking that the engine recorded no exception while it ran.
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void SkillLevelsStopAtThePartCapTheSuitCapAndTheFullSuitCap()
        {
            var game = LoggedIn();
            // The 70 second-kind shards pay exactly 10 + 20 + 40 for the second slot. The 1000
            // first-kind shards cover the cap's three skill levels and two suit levels, with 700
            // left.
            UserController.Instance.SetTotalSkillClip(0, 1000);
            UserController.Instance.SetTotalSkillClip(1, 70);
            // The bought Speedster Cap takes the first card, which then reads "Speedster Cap".
            GameManager.Instance.BuyEquip(101, false);
            game.Do("tap GrowUpImg", "wait 1");

            // A part without a suit: three levels for 10 + 20 + 40 shards, then the top.
            for (int i = 0; i < 3; i++) game.Do("tap LevelUpBtn02");
            // All 70 shards are spent, so the fourth tap stops at the part's top level, not at a
            // shortage.
            Assert.Equal(3, GameManager.Instance.GetEquipInfo(200).curSkillLevel);
            Assert.Equal(0, UserController.Instance.GetTotalSkillClip(1));
            game.Do("tap LevelUpBtn02");
            Assert.Equal("Already at the maximum level.", Toast(game));
            ToastGone(game);

            // A suit piece without the rest of its suit stops at its skill levels.
            Assert.Contains("Speedster Cap:", Game.Value(game.Screen(), "Level_Description01"));
            // Three taps cost 10 + 20 + 40 = 70 first-kind shards. The fourth is refused because
            // the rest of the suit is not worn, and the shard count shows it cost nothing.
            for (int i = 0; i < 3; i++) game.Do("tap LevelUpBtn01");
            game.Do("tap LevelUpBtn01");
            Assert.Equal("Wear the full suit to upgrade further.", Toast(game));
            Assert.Equal(1000 - 70, UserController.Instance.GetTotalSkillClip(0));
            ToastGone(game);
            game.Do("tap CloseGrowUp", "wait 1");

            // The whole suit worn opens its two suit levels (80 + 150 shards), then the top.
            foreach (int id in new[] { 201, 301, 401, 501 }) GameManager.Instance.BuyEquip(id, false);
            // With the four other suit pieces bought, all five are worn; the page is opened again
            // so it shows the new suit state.
            game.Do("tap GrowUpImg", "wait 1");
            // Two taps buy suit levels 1 and 2 for 80 and 150 shards: 930 − 230 = 700 left.
            game.Do("tap LevelUpBtn01", "tap LevelUpBtn01");
            EquipInfo cap = GameManager.Instance.GetEquipInfo(101);
            Assert.Equal((3, 2), (cap.curSkillLevel, cap.curSuitLevel));
            Assert.Equal(1000 - 70 - 80 - 150, UserController.Instance.GetTotalSkillClip(0));
            // Five lit bars are the three skill levels plus the two suit levels. The expected
            // double-gold time of 10 is one second per level over the base of 5.
            Assert.Equal(5, ActiveBars("EquipItem01"));
            Assert.Equal(10f, GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleGold));
            game.Do("tap LevelUpBtn01");
            Assert.Equal("Already at the maximum level.", Toast(game));
            Assert.Equal(2, GameManager.Instance.GetEquipInfo(101).curSuitLevel);

            game.Do("tap EquipIcon_01");
            // The tip's suit line counts the worn pieces of the suit, here all five.
            Assert.Equal("Speedster Suit (5/5 worn)", Game.Value(game.Screen(), "GrowUpEquipSuitName"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J30_FittingRoomTriesOnUnownedAndWearsOwnedPieces()
        {
            var game = LoggedIn();
            // "Cloth" opens the fitting room on the slot LoggedIn reset, and its toggle shows as
            // "[x]" in the screen text.
            game.Do("tap Cloth", "wait 1");
            string screen = game.WaitFor("page: FittingRoomFrameWrapper");
            Assert.Contains("FittingRoomToggle01[x]", screen);
            Assert.Equal("Basic Cap", Game.Value(screen, "Name01"));
            Assert.Equal("Speedster Cap", Game.Value(screen, "Name02"));
            Assert.Equal("1500", Game.Value(screen, "Price02"));
            // No Buy All button appears while nothing unowned is being tried on.
            Assert.DoesNotContain("FittingRoomBuyAllEquipBtn", screen);

            // Tapping an unowned piece only tries it on. The model wears 101 instead of 100, but
            // the data still has 100 equipped and 101 not, and the Buy All button appears.
            game.Do("tap Icon_02");
            Assert.Equal("101,200,300,400,500,600", Worn(FittingRole()));
            Assert.Contains("FittingRoomBuyAllEquipBtn", game.Screen());
            Assert.True(GameManager.Instance.GetEquipInfo(100).isEquip);
            Assert.False(GameManager.Instance.GetEquipInfo(101).isEquip);

            // Tapping an owned piece wears it for real and drops the try-on. The choice is written
            // into the user's saved equipment list.
            game.Do("tap Icon_01");
            Assert.Equal("100,200,300,400,500,600", Worn(FittingRole()));
            Assert.DoesNotContain("FittingRoomBuyAllEquipBtn", game.Screen());
            Assert.True(UserController.Instance.userInfo.curEquipData.Find(x => x.equipID == 100).isEquip);

            // Held for half a second, the piece's tip shows until the finger lifts.
            game.Do("hold Icon_01", "wait 0.6");
            Assert.Equal("Basic Cap", Game.Value(game.Screen(), "EquipName"));
            game.Do("release");
            Assert.DoesNotContain("EquipName", game.Screen());

            // Toggle 06 switches to the glasses slot; its second piece costs 100, which J31 pays
            // in diamonds.
            game.Do("tap FittingRoomToggle06");
            screen = game.Screen();
            Assert.Equal("Basic Glasses", Game.Value(screen, "Name01"));
            Assert.Equal("100", Game.Value(screen, "Price02"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void FittingRoomIsReachedFromTheCharacterAndTheGrowthPageSlots()
        {
            var game = LoggedIn();
            // Tapping the player's character on the main screen also opens the fitting room.
            game.Do("tap " + GameManager.Instance.PlayerCtrl.name, "wait 1");
            Assert.Contains("page: FittingRoomFrameWrapper", game.Screen());
            game.Do("tap CloseFittingRoom", "wait 1");

            // Reached after the playground page, the growth button opens the fitting room, and
            // closing it lands on the main screen.
            game.Do("tap PlaygroundImgBg");
            game.WaitFor("page: PlaygroundFrameWrapper");
            game.Do("tap GrowUpImg", "wait 1");
            Assert.Contains("page: FittingRoomFrameWrapper", game.Screen());
            game.Do("tap CloseFittingRoom", "wait 1");
            Assert.Contains("page: MainFrameWrapper", game.Screen());

            // The slot buttons on the growth page open the room on their own slot; slot 3 lists
            // trousers.
            game.Do("tap GrowUpImg", "wait 1", "tap GrowUpEquipBtn03", "wait 1");
            string screen = game.WaitFor("page: FittingRoomFrameWrapper");
            Assert.Contains("FittingRoomToggle03[x]", screen);
            Assert.Equal("Basic Trousers", Game.Value(screen, "Name01"));
            // Going to the growth page and back keeps slot 3 selected and leaves a single tagged
            // model in the scene.
            game.Do("tap FittingRoomRoleSwitchBtn", "wait 1");
            game.Do("tap GrowUpRoleSwitchBtn", "wait 1");
            Assert.Contains("FittingRoomToggle03[x]", game.WaitFor("page: FittingRoomFrameWrapper"));
            Assert.Single(GameObject.FindGameObjectsWithTag("GrowUpRole"));
            // Coming in through slot 1 selects slot 1 again, so the remembered slot follows the
            // last slot button pressed.
            game.Do("tap CloseFittingRoom", "wait 1", "tap GrowUpImg", "wait 1", "tap GrowUpEquipBtn01", "wait 1");
            Assert.Contains("FittingRoomToggle01[x]", game.WaitFor("page: FittingRoomFrameWrapper"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J31_BuyAPieceWithGoldOrDiamonds()
        {
            var game = LoggedIn();
            // 2000 gold pays the cap's 1500 and leaves 500, too little for the later gold piece.
            GameManager.Instance.TotalGold = 2000;
            game.Do("tap Cloth", "wait 1", "tap EquipBuyBtn02");
            Assert.Equal("Buy this item?", Game.Value(game.Screen(), "CommonTipWithBtn_Text"));
            game.Do("tap DoubleConfirmBtn");
            string screen = game.Screen();
            Assert.Equal("500", Game.Value(screen, "GoldCount_Text"));
            Assert.DoesNotContain("EquipBuyBtn", screen);
            EquipInfo bought = GameManager.Instance.GetEquipInfo(101);
            Assert.True(bought.unlock && bought.isEquip);
            Assert.Equal("101,200,300,400,500,600", Worn(FittingRole()));
            Assert.True(Live("EquipOn02").activeSelf && Live("Own02").activeSelf);

            // With no diamonds, the 100-diamond glasses are refused before any confirm dialog.
            // Once exactly 100 is set, the purchase goes through and leaves 0.
            game.Do("tap FittingRoomToggle06", "tap EquipBuyBtn02");
            Assert.Equal("Not enough diamonds.", Toast(game));
            ToastGone(game);
            GameManager.Instance.TotalDiamond = 100;
            game.Do("tap EquipBuyBtn02", "tap DoubleConfirmBtn");
            Assert.Equal(0, GameManager.Instance.TotalDiamond);
            Assert.True(GameManager.Instance.GetEquipInfo(601).isEquip);

            // The slot-5 diamond piece and the slot-2 gold piece both fail on the money left, and
            // the gold failure leaves piece 201 locked.
            game.Do("tap FittingRoomToggle05", "tap EquipBuyBtn02");
            Assert.Equal("Not enough diamonds.", Toast(game));
            ToastGone(game);
            game.Do("tap FittingRoomToggle02", "tap EquipBuyBtn02");
            Assert.Equal("Not enough gold.", Toast(game));
            Assert.False(GameManager.Instance.GetEquipInfo(201).unlock);

            // What was bought is the player's on the next login.
            var again = new Game(freshPrefs: false);
            // A Game on kept prefs logs in again, and the main character must wear the bought cap
            // and glasses.
            again.Do("tap Toggle", "tap LoginBtn");
            again.WaitFor("page: MainFrameWrapper");
            Assert.True(GameManager.Instance.GetEquipInfo(101).isEquip && GameManager.Instance.GetEquipInfo(601).isEquip);
            Assert.Equal("101,200,300,400,500,601", Worn(GameManager.Instance.PlayerCtrl.gameObject));
        }

        [Fact]
        public void SavedPieceTheTableNoLongerHoldsLeavesTheRestLoading()
        {
            LoggedIn();
            GameManager.Instance.BuyEquip(101, false);
            // Writes an extra unlocked entry for id 102 into the saved equipment and saves the
            // record; the next login must still bring back piece 101 as worn.
            UserController.Instance.userInfo.curEquipData.Add(new CurEquipInfo { equipID = 102, unlock = true });
            GameManager.Instance.SaveRecord(null);
            var again = new Game(freshPrefs: false);
            again.Do("wait 1", "tap Toggle", "tap LoginBtn");
            again.WaitFor("page: MainFrameWrapper");
            Assert.True(GameManager.Instance.GetEquipInfo(101).isEquip);
        }

        [Fact]
        public void BuyAllTotalsTheTriedOnPiecesAndSendsToTheShopWhenShort()
        {
            var game = LoggedIn();
            // 1500 gold buys exactly the tried-on cap. The tried-on slot-5 piece costs 200
            // diamonds, which the player does not have yet.
            GameManager.Instance.TotalGold = 1500;
            // Tries on slot 1's second piece, switches to slot 5 and tries on its second piece, so
            // two unowned pieces are on the model at once.
            game.Do("tap Cloth", "wait 1", "tap Icon_02", "tap FittingRoomToggle05", "tap Icon_02");
            game.Do("tap FittingRoomBuyAllEquipBtn");
            string screen = game.Screen();
            Assert.Equal("x1500", Game.Value(screen, "GoldTotal"));
            Assert.Equal("x200", Game.Value(screen, "DiamondTotal"));
            game.Do("tap FittingRoomBuyAllEquipTipCancelBtn");
            Assert.DoesNotContain("FittingRoomBuyAllEquipTipConfirmBtn", game.Screen());

            // Short of diamonds: nothing is bought and the shop opens over the room on its diamond tab.
            ShopFrameWrapper.shopType = -1;
            game.Do("tap FittingRoomBuyAllEquipBtn", "tap FittingRoomBuyAllEquipTipConfirmBtn");
            Assert.Contains("page: FittingRoomFrameWrapper + ShopFrameWrapper", game.Screen());
            // shopType was set to −1 beforehand, so reading 0 here shows the shortage itself
            // picked the diamond tab. The gold and lock checks show nothing was charged or bought.
            Assert.Equal(0, ShopFrameWrapper.shopType);
            Assert.Equal(1500, GameManager.Instance.TotalGold);
            Assert.False(GameManager.Instance.GetEquipInfo(101).unlock);
            game.Do("wait 0.1", "tap CloseShop"); // once the tab's switch mask is gone

            // The confirm dialog is still open under the closed shop. With 250 diamonds,
            // confirming buys both pieces: 1500 − 1500 = 0 gold and 250 − 200 = 50 diamonds.
            GameManager.Instance.TotalDiamond = 250;
            game.Do("tap FittingRoomBuyAllEquipTipConfirmBtn");
            screen = game.Screen();
            Assert.Equal((0, 50), (GameManager.Instance.TotalGold, GameManager.Instance.TotalDiamond));
            Assert.True(GameManager.Instance.GetEquipInfo(101).isEquip && GameManager.Instance.GetEquipInfo(501).isEquip);
            Assert.DoesNotContain("FittingRoomBuyAllEquipBtn", screen);
            Assert.DoesNotContain("GoldTotal", screen);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J32_LeavingWithTriedOnPiecesAsksAndPutsTheOwnedOnesBack()
        {
            var game = LoggedIn();
            // Switching to the growth page during a try-on asks first whether to buy everything
            // being tried on.
            game.Do("tap Cloth", "wait 1", "tap Icon_02", "tap FittingRoomRoleSwitchBtn");
            Assert.Equal("Buy all the items you are trying on?", Game.Value(game.Screen(), "FittingRoomBuyAllEquipTip"));
            // Cancel declines the purchase but still leaves. The model returns to the owned basic
            // pieces.
            game.Do("tap FittingRoomBuyAllEquipTipCancelBtn", "wait 1");
            string screen = game.WaitFor("page: GrowUpFrameWrapper");
            Assert.Contains("Basic Cap:", Game.Value(screen, "Level_Description01"));
            Assert.Equal("100,200,300,400,500,600", Worn(FittingRole()));

            // Closing the room asks the same question. After Cancel the main screen returns, the
            // room's model is gone, the player wears only owned pieces, and 101 stays locked.
            game.Do("tap GrowUpRoleSwitchBtn", "wait 1", "tap Icon_02", "tap CloseFittingRoom");
            Assert.Contains("FittingRoomBuyAllEquipTipCancelBtn", game.Screen());
            game.Do("tap FittingRoomBuyAllEquipTipCancelBtn", "wait 1");
            Assert.Contains("page: MainFrameWrapper", game.Screen());
            Assert.Null(FittingRole());
            Assert.Equal("100,200,300,400,500,600", Worn(GameManager.Instance.PlayerCtrl.gameObject));
            Assert.False(GameManager.Instance.GetEquipInfo(101).unlock);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J33_SwitchingTheCharacterKeepsTheChoiceForTheNextRun()
        {
            var game = LoggedIn();
            // The left switch moves to character 1, whose model name starts with "Role1" and wears
            // the basic pieces.
            game.Do("tap Cloth", "wait 1", "tap FittingRoomRoleLeftSwitchBtn", "wait 1");
            Assert.Equal(1, GameManager.Instance.CurRoleID);
            GameObject role = FittingRole();
            Assert.StartsWith("Role1", role.name);
            Assert.Equal("100,200,300,400,500,600", Worn(role));

            // Right switches alternate between characters 0 and 1 here. Only one tagged model is
            // left in the scene after each switch.
            game.Do("tap FittingRoomRoleRightSwitchBtn", "wait 1");
            Assert.Equal(0, GameManager.Instance.CurRoleID);
            game.Do("tap FittingRoomRoleRightSwitchBtn", "wait 1");
            Assert.Equal(1, GameManager.Instance.CurRoleID);
            Assert.Single(GameObject.FindGameObjectsWithTag("GrowUpRole"));

            // Leaving through the growth page and closing it hands character 1 to the main screen
            // and stores 1 under "CurRoleID" in PlayerPrefs.
            game.Do("tap FittingRoomRoleSwitchBtn", "wait 1");
            Assert.Equal("Mia", Game.Value(game.WaitFor("page: GrowUpFrameWrapper"), "GrowUpName"));
            game.Do("tap CloseGrowUp", "wait 1");
            Assert.StartsWith("Role1", GameManager.Instance.PlayerCtrl.name);
            Assert.Equal(1, PlayerPrefs.GetInt("CurRoleID"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J34_BrowseAndPickAPet()
        {
            var game = LoggedIn();
            // The pet page opens on Bolt, which needs 20 shards, and shows no select button while
            // Bolt is locked.
            game.Do("tap Pets", "wait 1");
            string screen = game.WaitFor("page: GrowUpFrameWrapper");
            Assert.Equal("Bolt", Game.Value(screen, "GrowUpName"));
            Assert.Equal("0/20", Game.Value(screen, "GrowUpPetInfoTextCenter"));
            Assert.Contains("Double Gold lasts longer", screen);
            Assert.DoesNotContain("GrowUpPetSelectBtn", screen);

            // Right goes to Mochi (0/40, id 1), and two lefts reach Pip. The list therefore runs
            // Bolt, Mochi, Pip and wraps from Bolt to Pip when going left.
            game.Do("tap GrowUpPetRightBtn", "wait 1");
            screen = game.Screen();
            Assert.Equal("Mochi", Game.Value(screen, "GrowUpName"));
            Assert.Equal("0/40", Game.Value(screen, "GrowUpPetInfoTextCenter"));
            Assert.Equal(1, Test.instance.petInfo.id);
            game.Do("tap GrowUpPetLeftBtn", "wait 1", "tap GrowUpPetLeftBtn", "wait 1");
            Assert.Equal("Pip", Game.Value(game.Screen(), "GrowUpName"));

            // A swipe must change the pet model's rotation about its vertical axis through
            // DragRotationPet.
            GameObject pet = Object.FindObjectOfType<DragRotationPet>().target;
            float turned = pet.transform.eulerAngles.y;
            game.Do("swipe left", "wait 0.5");
            Assert.NotEqual(turned, pet.transform.eulerAngles.y);

            // Selecting Pip makes it current pet 2 and hides the button, and reopening the page
            // starts on Pip.
            game.Do("tap GrowUpPetSelectBtn");
            Assert.Equal(2, GameManager.Instance.CurPetID);
            Assert.DoesNotContain("GrowUpPetSelectBtn", game.Screen());
            game.Do("tap CloseGrowUp", "wait 1", "tap Pets", "wait 1");
            Assert.Equal("Pip", Game.Value(game.Screen(), "GrowUpName"));
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void J35_UnlockAPetWithItsShards()
        {
            var game = LoggedIn();
            // With 39 of Mochi's 40 shards there is no unlock button, and the first skill's level
            // button is not interactable.
            UserController.Instance.SetTotalPetClip(1, 39);
            game.Do("tap Pets", "wait 1", "tap GrowUpPetRightBtn", "wait 1");
            string screen = game.Screen();
            Assert.Equal("39/40", Game.Value(screen, "GrowUpPetInfoTextCenter"));
            Assert.DoesNotContain("GrowUpPetUnlockBtn", screen);
            Assert.False(PetLevelUpBtn().GetComponent<Button>().interactable);

            // The one extra shard brings Mochi to 40. Paging away and back refreshes the page so
            // the unlock button shows, and unlocking leaves 0 shards.
            UserController.Instance.SetTotalPetClip(1, 1);
            game.Do("tap GrowUpPetLeftBtn", "wait 1", "tap GrowUpPetRightBtn", "wait 1");
            game.Do("tap GrowUpPetUnlockBtn");
            screen = game.Screen();
            Assert.True(GameManager.Instance.GetPetInfo(1).unlock);
            Assert.Equal(0, GameManager.Instance.GetTotalPetCount(1));
            Assert.DoesNotContain("GrowUpPetUnlockBtn", screen);
            Assert.DoesNotContain("GrowUpPetInfoTextCenter", screen);
            Assert.True(PetLevelUpBtn().GetComponent<Button>().interactable);
            Assert.Empty(Engine.exceptions);
        }

        /// <summary>The level button of the pet's first skill row.</summary>
        static GameObject PetLevelUpBtn(int row = 0) =>
            Live("GrowUpPetGrid").GetComponentsInChildren<PetItem>()[row].GetComponentInChildren<Button>().gameObject;

        [Fact]
        public void J36_PetSkillUpgradesWithShards()
        {
            var game = LoggedIn();
            // 27 Bolt shards: 20 unlock Bolt and 5 buy the first skill level, leaving the 2 shown,
            // too few for the next level.
            UserController.Instance.SetTotalPetClip(0, 20 + 7);
            game.Do("tap Pets", "wait 1", "tap GrowUpPetUnlockBtn");
            Assert.Equal(5f, GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleGold));
            Assert.True(UIInput.Tap(PetLevelUpBtn()));
            game.Do("wait 0.1");
            PetSkillInfo gold = GameManager.Instance.GetPetInfo(0).skillInfoList[0];
            Assert.Equal(1, gold.curLevel);
            Assert.Equal(2, GameManager.Instance.GetTotalPetCount(0));
            // Bolt's first skill is double gold, and its first level moves the duration from 5 to
            // 6 seconds.
            Assert.Equal(6f, GameManager.Instance.GetSkillDuration(ItemClipID.ClipDoubleGold));
            Assert.Equal("Owned: 2", Game.Value(game.Screen(), "OwnCount"));

            UIInput.Tap(PetLevelUpBtn());
            Assert.Equal("Not enough pet shards.", Toast(game));
            Assert.Equal(1, gold.curLevel);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void PetSkillStopsAtItsTopLevel()
        {
            var game = LoggedIn();
            // 20 unlock Bolt, then 5 + 10 + 20 + 30 + 50 buy five levels of the second skill. The
            // 5 spare must stay untouched when the sixth tap is refused.
            UserController.Instance.SetTotalPetClip(0, 20 + 5 + 10 + 20 + 30 + 50 + 5);
            game.Do("tap Pets", "wait 1", "tap GrowUpPetUnlockBtn");
            for (int i = 0; i < 5; i++)
            {
                UIInput.Tap(PetLevelUpBtn(1));
                game.Do("wait 0.1");
            }
            Assert.Equal(5, GameManager.Instance.GetPetInfo(0).skillInfoList[1].curLevel);
            Assert.Equal(5, GameManager.Instance.GetTotalPetCount(0));
            UIInput.Tap(PetLevelUpBtn(1));
            Assert.Equal("This skill is already at its maximum level.", Toast(game));
            Assert.Equal(5, GameManager.Instance.GetTotalPetCount(0));
            // The expected magnet time is written as 6 + 5, one second for each level. The saved
            // per-skill levels are indexed by the skill's ItemClipID.
            Assert.Equal(6f + 5f, GameManager.Instance.GetSkillDuration(ItemClipID.ClipMagnet));
            Assert.Equal(5, UserController.Instance.userInfo.curPetData[0].curSkillLevelList[(int)ItemClipID.ClipMagnet]);
        }

        [Fact]
        public void PetsUnlockedOnOneAccountStayLockedOnTheNext()
        {
            var game = LoggedIn();
            // 20 shards unlock Bolt on the first account.
            UserController.Instance.SetTotalPetClip(0, 20);
            game.Do("tap Pets", "wait 1", "tap GrowUpPetUnlockBtn", "tap CloseGrowUp", "wait 1");
            Assert.True(GameManager.Instance.GetPetInfo(0).unlock);

            // Logs out and quick-registers a new account. On it Bolt is locked again at 0/20, and
            // its level button is not interactable.
            game.Do("tap SetupImg", "tap RestoreBtn", "tap DoubleConfirmBtn", "wait 1");
            game.Do("tap SwitchBtn", "tap OneKetRegisterBtn");
            game.WaitFor("RegisterSuccess_Text: ");
            game.Do("tap RegisterSuccessBtn");
            game.WaitFor("page: MainFrameWrapper");
            game.Do("tap Pets", "wait 1");
            string screen = game.Screen();
            Assert.False(GameManager.Instance.GetPetInfo(0).unlock);
            Assert.Equal("0/20", Game.Value(screen, "GrowUpPetInfoTextCenter"));
            Assert.False(PetLevelUpBtn().GetComponent<Button>().interactable);
        }

        [Fact]
        public void J37_FreeDrawAfterAnAdThenPaidDraws()
        {
            var game = LoggedIn();
            game.Do("tap Pets", "wait 1");
            // The red dot marks the unused free draw. After the draw and leaving the result, both
            // the free button and the dot are gone.
            Assert.True(Live("RedPoint").activeInHierarchy);
            game.Do("tap GrowUpPetFreeLotteryBtn", "wait 2");
            string won = Game.Value(game.WaitFor("GrowUpPetLotteryResult_Text: You got"), "GrowUpPetLotteryResult_Text");
            // The free draw gives 1 or 2 shards of one pet. Every pet started at 0, so the total
            // across the three pets equals the amount shown.
            Assert.Matches(@"^You got (Bolt|Mochi|Pip) Shard x[12]!$", won);
            Assert.EndsWith("x" + PetShards() + "!", won);

            game.Do("tap GrowUpPetLotteryBackBtn");
            string screen = game.Screen();
            Assert.DoesNotContain("GrowUpPetLotteryResult_Text", screen);
            Assert.DoesNotContain("GrowUpPetFreeLotteryBtn", screen);
            Assert.Null(Live("RedPoint"));

            // Paid draws cost 60 diamonds each: 150 → 90 → 30. The third is refused at 30 without
            // a charge, and each draw's shown amount must match the growth in the total.
            GameManager.Instance.TotalDiamond = 150;
            game.Do("tap GrowUpPetPayLotteryBtn", "wait 0.5");
            Assert.Equal(90, GameManager.Instance.TotalDiamond);
            Assert.Matches(@"^You got (Bolt|Mochi|Pip) Shard x(8|10)!$", Game.Value(game.Screen(), "GrowUpPetLotteryResult_Text"));
            int shards = PetShards();
            game.Do("tap RebuyBtn", "wait 0.5");
            Assert.Equal(30, GameManager.Instance.TotalDiamond);
            Assert.EndsWith("x" + (PetShards() - shards) + "!", Game.Value(game.Screen(), "GrowUpPetLotteryResult_Text"));
            game.Do("tap RebuyBtn");
            Assert.Equal("Not enough diamonds.", Toast(game));
            Assert.Equal(30, GameManager.Instance.TotalDiamond);
            game.Do("tap GrowUpPetLotteryBackBtn");
            Assert.Empty(Engine.exceptions);
        }

        /// <summary>
        /// Sums the shard counts of pets 0, 1 and 2 by passing each index to GetTotalPetCount.
        /// </summary>
        static int PetShards() => Enumerable.Range(0, 3).Sum(GameManager.Instance.GetTotalPetCount);

        [Fact]
        public void FreeDrawIsOncePerDay()
        {
            var game = LoggedIn();
            game.Do("tap Pets", "wait 1", "tap GrowUpPetFreeLotteryBtn", "wait 2", "tap GrowUpPetLotteryBackBtn");
            // Once claimed, the free reward is marked received and its getter returns null. The
            // button stays hidden after the page is reopened.
            Assert.True(GameManager.Instance.IsFreeLotteryRewardReceived);
            Assert.Null(GameManager.Instance.GetPetFreeLotteryReward());
            game.Do("tap CloseGrowUp", "wait 1", "tap Pets", "wait 1");
            Assert.DoesNotContain("GrowUpPetFreeLotteryBtn", game.Screen());

            // Moving the game clock one day ahead through InitTime brings back the free draw and
            // its red dot.
            GameManager.Instance.InitTime(GameManager.Instance.GetTime().AddDays(1));
            game.Do("tap CloseGrowUp", "wait 1", "tap Pets", "wait 1");
            Assert.Contains("GrowUpPetFreeLotteryBtn", game.Screen());
            Assert.True(Live("RedPoint").activeInHierarchy);
        }
    }
}
