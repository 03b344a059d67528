/*
 * The park (jobs J26-J28): build mode with its camera flight, gestures, help and walking role;
 * building upgrades with their costs, bonuses and progress; switching parks. Then the rules they
 * rest on: the shop offer when short of bricks, and each park's own progress unlocking the next.
 */
using RunnerHost;
using UnityEngine;
using Xunit;

namespace Runner.Tests
{
    /// <summary>
    /// Each test registers a new player, so every park's levels and progress start from a new
    /// account.
    /// </summary>
    public class ParkTests
    {
        /// <summary>
        /// The bar's width is BarWidth times the park's progress, written here as levels out of 40.
        /// For example, 400 × 6 / 40 = 60 after one upgrade on top of the starting building.
        /// </summary>
        const float BarWidth = 400f;   // ConstructionProgressBar's full width in the view

        /// <summary>A new player with this much gold and bricks, in build mode over the first park.</summary>
        static Game InBuildMode(int gold, int bricks)
        {
            var game = new Game();
            game.RegisterAndLogin();
            // The totals are set after login, so they replace whatever login gave the new player.
            GameManager.Instance.TotalGold = gold;
            GameManager.Instance.TotalBrick = bricks;
            game.Do("tap PlaygroundImgBg");
            // The wait allows up to 2 for the camera flight before the page switches.
            game.WaitFor("page: PlaygroundFrameWrapper", 2);
            return game;
        }

        /// <summary>Taps every price button of the shown park until each building is complete.</summary>
        static void BuildUpThePark(Game game)
        {
            // Each pass taps every shown price button once, and each tap raises a building one
            // level. Five passes match the five levels a building reaches (Level05). A complete
            // building's button disappears, so Find returning null skips it.
            for (int level = 0; level < 5; level++)
                foreach (string kind in new[] { "Fun", "Food" })
                    for (int i = 0; i < 5; i++)
                        if (GameHost.Find(kind + "PriceBtn" + i) != null) game.Do("tap " + kind + "PriceBtn" + i);
        }

        /// <summary>
        /// The root of the current park. It changes when parks switch, as in "Park1(Clone)".
        /// </summary>
        static Transform Park => GameManager.Instance.PlaygroundCtrl.transform;

        /// <summary>
        /// The progress bar's current width, read from its RectTransform.
        /// </summary>
        static float Bar => GameHost.Find("ConstructionProgressBar").GetComponent<RectTransform>().sizeDelta.x;

        [Fact]
        public void BuildModeFliesOverTheParkAndBack()
        {
            var game = new Game();
            game.RegisterAndLogin();
            Transform cam = GameManager.Instance.MainCamera.transform;
            Vector3 startPos = cam.position;
            Assert.DoesNotContain("GoldPrice_Text", game.Screen());

            // Half a second in, Main is still shown while the camera flies. The page switches
            // within another second, with the camera at (0, 30, -52).
            game.Do("tap PlaygroundImgBg", "wait 0.5");
            Assert.Contains("page: MainFrameWrapper", game.Screen());
            string screen = game.WaitFor("page: PlaygroundFrameWrapper", 1);
            Assert.True(Vector3.Distance(new Vector3(0, 30, -52), cam.position) < 0.01f);
            Assert.Contains("BrickCount_Text: 0", screen);
            Assert.Contains("ScoreCoefficient_Text: +0%", screen);
            Assert.Contains("GoldCoefficient_Text: +0%", screen);
            Assert.Contains("GoldPrice_Text: 300", screen);
            Assert.Equal(BarWidth * 5 / 40, Bar, 2);   // a new player's park starts with one building done

            // The role walks from door to door; at the end of a walk it goes on to the next, or
            // enters a building that stands and leaves the camera's view.
            Transform role = GameManager.Instance.PlayerCtrl.transform;
            Transform reached = null;
            // For 75 frames, this notes the last door under Ways that the role came within 0.05
            // of.
            for (int frame = 0; frame < 75; frame++)
            {
                foreach (Transform door in Park.Find("ParkContent/Ways"))
                    if (Vector3.Distance(door.localPosition, role.localPosition) < 0.05f) reached = door;
                game.Host.Frames(1);
            }
            Assert.NotNull(reached);
            // The role counts as hidden when the camera's culling mask lacks the Player layer's
            // bit.
            bool hidden = (GameManager.Instance.MainCamera.cullingMask & (1 << LayerMask.NameToLayer("Player"))) == 0;
            Assert.True(hidden || Vector3.Distance(reached.localPosition, role.localPosition) > 1f);

            game.Do("tap InstructionImg");
            Assert.Contains("InstructionContent_Text: Upgrade rides", game.Screen());
            game.Do("tap CloseInstruction", "tap BuildingImgBg");
            screen = game.Screen();
            Assert.DoesNotContain("InstructionContent_Text", screen);
            Assert.Contains("CommonTipWithoutBtn_Text: Tap the upgrade button on a building", screen);

            Transform content = Park.Find("ParkContent");
            // A 200-pixel drag moves the content along x, between 10 and
            // PlaygroundController.radius, and leaves z at 0.
            game.Do("drag 200 0", "wait 1");
            Assert.InRange(content.position.x, 10f, PlaygroundController.radius);
            Assert.Equal(0f, content.position.z, 2);
            // Pinches far larger than needed end at exactly 2 and at 0.5, the ends of the scale's
            // range.
            game.Do("pinch 3000", "wait 0.5");
            Assert.Equal(2f, Park.localScale.x, 3);
            game.Do("pinch -3000", "wait 0.5");
            Assert.Equal(0.5f, Park.localScale.x, 3);

            game.Do("tap ClosePlayground");
            game.WaitFor("page: MainFrameWrapper", 4);
            // Closing brings back the camera position, the content offset and a scale of one.
            Assert.True(Vector3.Distance(startPos, cam.position) < 0.01f);
            Assert.True(content.position.magnitude < 0.01f);
            Assert.True(Vector3.Distance(Vector3.one, Park.localScale) < 0.001f);
            Assert.DoesNotContain("GoldPrice_Text", game.Screen());
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void UpgradingBuildingsPaysAndRaisesTheirBonus()
        {
            // One upgrade takes gold from 9500 to 9200, a cost of 300. After the food upgrade and
            // four more fun upgrades, both totals reach exactly 0, so 9500 gold and 150 bricks is
            // what these six upgrades cost.
            var game = InBuildMode(9500, 150);
            game.Do("tap FunPriceBtn0");
            string screen = game.Screen();
            Assert.Contains("GoldCount_Text: 9200", screen);
            Assert.Contains("ScoreCoefficient_Text: +1%", screen);
            Assert.Contains("BrickPrice_Text: 10", screen);
            Assert.Equal(1, GameManager.Instance.GetFunBuildingCurLevel(0));
            Assert.NotNull(Park.Find("ParkContent/FunBuilding0/Level01(Clone)"));
            Assert.Equal(BarWidth * 6 / 40, Bar, 2);

            game.Do("tap FoodPriceBtn0");
            Assert.Contains("GoldCoefficient_Text: +1%", game.Screen());

            game.Do("tap FunPriceBtn0", "tap FunPriceBtn0", "tap FunPriceBtn0", "tap FunPriceBtn0", "wait 2");
            screen = game.Screen();
            Assert.Contains("GoldCount_Text: 0", screen);
            Assert.Contains("BrickCount_Text: 0", screen);
            Assert.Contains("ScoreCoefficient_Text: +7%", screen);
            // At level 5 the building's price button is gone, and only the Level05 model remains.
            Assert.DoesNotContain("FunPriceBtn0", screen);
            Transform building = Park.Find("ParkContent/FunBuilding0");
            Assert.NotNull(building.Find("Level05(Clone)"));
            Assert.Null(building.Find("Level04(Clone)"));

            game.Do("tap FoodPriceBtn1");
            // With nothing left, the tip offers the shop.
            Assert.Contains("CommonTipWithBtn_Text: Not enough materials. Go to the shop?", game.Screen());
            game.Do("tap DoubleConfirmBtn");
            Assert.DoesNotContain("FoodPriceBtn", game.WaitFor("page: ShopFrameWrapper"));
            // Confirming opens the shop on type 1, where short bricks gives 3. The target stays
            // the park, and no level is bought.
            Assert.Equal(1, ShopFrameWrapper.shopType);
            Assert.Equal(GuiFrameID.PlaygroundFrameWrapper, GameManager.Instance.GetTargetGuiFrameID());
            Assert.Equal(0, GameManager.Instance.GetFoodBuildingCurLevel(1));
        }

        [Fact]
        public void AParkOpensOnceThePreviousOneIsBuilt()
        {
            var game = InBuildMode(60000, 1000);
            game.Do("tap PlaygroundSelectImgBg");
            // The second park is locked, so tapping it only shows its name and the player stays on
            // park 0.
            Assert.NotNull(GameHost.Find("PlaygroundPark02Lock"));
            game.Do("tap PlaygroundPark02");
            Assert.Contains("PlaygroundPark02_Text: Seaside Park", game.Screen());
            Assert.Equal(0, GameManager.Instance.CurPark);
            // Tapping PlaygroundSelectItemBg closes the park list.
            game.Do("tap PlaygroundSelectItemBg");

            BuildUpThePark(game);
            Assert.Equal(1f, GameManager.Instance.GetParkProgress(0));
            game.Do("tap PlaygroundSelectImgBg");
            Assert.Null(GameHost.Find("PlaygroundPark02Lock"));
            game.Do("tap PlaygroundPark02", "wait 1");
            string screen = game.Screen();
            Assert.DoesNotContain("PlaygroundPark02_Text", screen);
            // The second park starts with all five fun price buttons, prices of 900 and an empty
            // bar.
            Assert.Contains("GoldPrice_Text: 900", screen);
            Assert.Contains("FunPriceBtn4", screen);
            Assert.Equal(1, GameManager.Instance.CurPark);
            Assert.Equal("Park1(Clone)", Park.name);
            // The walking role is moved under the new park, as its grandparent.
            Assert.Same(Park, GameManager.Instance.PlayerCtrl.transform.parent.parent);
            Assert.Equal(0f, Bar, 2);
            Assert.Empty(Engine.exceptions);
        }

        [Fact]
        public void ShortOfBricksTheDialogOffersTheBrickShopAndNothingIsPaid()
        {
            var game = InBuildMode(1000, 5);
            // The first upgrade costs 300 gold (1000 to 700). The second needs more than the 5
            // bricks held, so it takes nothing.
            game.Do("tap FunPriceBtn1", "tap FunPriceBtn1");
            Assert.Contains("CommonTipWithBtn_Text: Not enough materials. Go to the shop?", game.Screen());
            Assert.Equal(700, GameManager.Instance.TotalGold);
            Assert.Equal(5, GameManager.Instance.TotalBrick);
            Assert.Equal(1, GameManager.Instance.GetFunBuildingCurLevel(1));
            game.Do("tap DoubleConfirmBtn");
            Assert.Equal(3, ShopFrameWrapper.shopType);
            Assert.Equal(GuiFrameID.PlaygroundFrameWrapper, GameManager.Instance.GetTargetGuiFrameID());
        }

        [Fact]
        public void EachParkCountsItsOwnBuildings()
        {
            var game = InBuildMode(1000000, 10000);
            BuildUpThePark(game);
            game.Do("tap PlaygroundSelectImgBg", "tap PlaygroundPark02", "wait 1");
            // The new park's progress starts at 0, and park 3 stays locked until this one is
            // built.
            Assert.Equal(0f, GameManager.Instance.GetParkProgress(1));
            game.Do("tap PlaygroundSelectImgBg");
            Assert.NotNull(GameHost.Find("PlaygroundPark03Lock"));
            game.Do("tap PlaygroundSelectItemBg");

            BuildUpThePark(game);
            Assert.Equal(1f, GameManager.Instance.GetParkProgress(1));
            game.Do("tap PlaygroundSelectImgBg", "tap PlaygroundPark03", "wait 1");
            Assert.Equal("Park2(Clone)", Park.name);
            Assert.Equal(0f, Bar, 2);
            game.Do("tap FunPriceBtn0", "tap FoodPriceBtn2");
            // Two upgrades in the third park give 2/40. Park 0 keeps its full progress.
            Assert.Equal(2f / 40, GameManager.Instance.GetParkProgress(2));
            Assert.Equal(BarWidth * 2 / 40, Bar, 2);
            Assert.Equal(1f, GameManager.Instance.GetParkProgress(0));
            Assert.Empty(Engine.exceptions);
        }
    }
}
