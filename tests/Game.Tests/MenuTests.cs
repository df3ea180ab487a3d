/*
 * Tests that drive the menu screens through their controllers and check the saved results. Each
 * test starts with World.FreshWithData, sets up the profile, builds its views with the helpers at
 * the bottom, and taps their buttons with Tap. It then runs PlayerLoop until the expected scene
 * loads or a value changes. G.Reload after a step checks that the change reached saved data, not
 * just memory. SceneWatch records which scenes load, and its Build hooks supply the controller of
 * each scene a screen opens.
 */
using System;
using NewScenes;
using NewScenes.Collection;
using NewScenes.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.Scenes;

namespace Game.Tests
{
    /// <summary>
    /// The menus' screens (collection, gacha, achievements, shop, the MainUI tabs), driven through
    /// their controllers as the MainUI scene joins them; views that a screen opens are seen as the
    /// scenes that ALNOVIK.SceneManager loads.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void CollectionPlayingASelectedBallMakesItCurrentAndDropsOnlyItsNewBadgeAcrossAReload()
        {
            // Two balls are collected and both get a new badge. The first asserts, after a reload,
            // check that the badges were saved before any tap.
            World.FreshWithData();
            G.ProfileService.CollectBall("ball_common_basic_2");
            G.CollectionNotif.AddNewBall("ball_common_basic_2");
            G.ProfileService.CollectBall("ball_epic_basic");
            G.CollectionNotif.AddNewBall("ball_epic_basic");
            G.Reload();
            Assert.True(G.CollectionNotif.IsContainBall("ball_common_basic_2"));
            Assert.Equal(2, G.CollectionNotif.GetNumNewBall());

            Sound();
            // The view is built with no held game, so the action button plays the selected ball
            // without asking first.
            var view = collectionView();
            select(view, "ball_common_basic_2");
            using var scenes = new SceneWatch();
            Tap(Get<UI.Presenters.XButton>(view, "_actionBtn"));
            // Reaching Gameplay shows the play went through; the reload below then checks what it
            // saved.
            Assert.True(PlayerLoop.RunUntil(() => scenes.Loaded.Contains("Gameplay"), 120));

            G.Reload();
            Assert.True(G.ProfileService.IsCurrentBall("ball_common_basic_2"));
            // Only the played ball's badge is gone; the epic ball's badge survives, so playing
            // clears one badge, not all of them.
            Assert.False(G.CollectionNotif.IsContainBall("ball_common_basic_2"));
            Assert.True(G.CollectionNotif.IsContainBall("ball_epic_basic"));
        }

        [Fact]
        public void CollectionBuysAnUncollectedBallForTheBallCostAndWithTooFewCoinsOpensOutOfCoinTakingNothing()
        {
            World.FreshWithData();
            // One coin short of the price: for example, with a BallCost of 100 the profile holds
            // 99.
            G.ProfileService.AddCoin(Data.C.BallCost - 1);
            Sound();
            var view = collectionView();
            select(view, "ball_common_basic_2");
            var action = Get<UI.Presenters.XButton>(view, "_actionBtn");
            using var scenes = new SceneWatch();

            Tap(action);
            Assert.True(PlayerLoop.RunUntil(() => scenes.Loaded.Contains("OutOfCoin"), 120));
            // The coins and collection are unchanged after OutOfCoin opens, so a failed buy takes
            // nothing.
            Assert.Equal(Data.C.BallCost - 1, G.ProfileService.Coin);
            Assert.False(G.ProfileService.IsBallCollected("ball_common_basic_2"));

            // One more coin makes the balance exactly BallCost, so a successful buy leaves 0.
            G.ProfileService.AddCoin(1);
            Tap(action);
            // A zero balance means the purchase charged the whole cost; the reload confirms that
            // both the balance and the new ball were saved.
            Assert.True(PlayerLoop.RunUntil(() => G.ProfileService.Coin == 0, 120));
            G.Reload();
            Assert.Equal(0, G.ProfileService.Coin);
            Assert.True(G.ProfileService.IsBallCollected("ball_common_basic_2"));
        }

        [Fact]
        public void CollectionPlayingAnotherBallThanTheHeldGamesAsksFirstAndYesClearsTheSaveBeforeGameplayOpens()
        {
            World.FreshWithData();
            G.ProfileService.CollectBall("ball_common_basic_2");
            // The held match uses a different ball than the one selected below, so playing the
            // selection has to replace it.
            var held = new Battle.Controllers.BlockGenerator.LevelData { Level = 17, BallCount = 5, CurrentBallId = "ball_lite_basic_1" };
            G.GameDataService.SetGameData(held);
            G.GameDataService.Save();
            Sound();
            var view = collectionView();
            // Points the view at the held ball, overriding collectionView's default of no held
            // game.
            view.GetBallIsToResume = () => held.CurrentBallId;
            select(view, "ball_common_basic_2");

            YesNoDialog dialog = null;
            // Starts true, so the final assert can pass only if the Gameplay hook ran and saw no
            // save.
            bool savedWhenGameplayOpened = true;
            using var scenes = new SceneWatch()
                .Build("YesNoDialog", () => dialog = Build<YesNoDialog>())
                .Build("Gameplay", () => savedWhenGameplayOpened = G.GameDataService.HasSaved);
            Tap(Get<UI.Presenters.XButton>(view, "_actionBtn"));
            // A dialog opens in place of Gameplay, and the held save stays until the player
            // answers.
            Assert.True(PlayerLoop.RunUntil(() => dialog != null, 120));
            Assert.True(G.GameDataService.HasSaved);
            Assert.DoesNotContain("Gameplay", scenes.Loaded);

            Tap(dialog.YesBt);
            Assert.True(PlayerLoop.RunUntil(() => scenes.Loaded.Contains("Gameplay"), 120));
            // The save was already cleared when Gameplay was built, so the clearing comes before
            // the scene opens, not after it.
            Assert.False(savedWhenGameplayOpened);
            Assert.True(G.ProfileService.IsCurrentBall("ball_common_basic_2"));
        }

        [Fact]
        public void GachaDrawsEachTierThatHasBallsLeftAboutAsOftenAsItsWeight()
        {
            World.FreshWithData();
            // Each tier has one ball left. Every roll starts from this saved profile, so none
            // runs out.
            G.ProfileService.AddCoin(100);
            // The saved profile text is restored before each roll, so every roll starts with 100
            // coins and one ball left in each tier.
            G.ProfileService.Save();
            string profile = System.IO.File.ReadAllText(Data.C.DataPaths.Profile);
            // Opens MainUI without activating it, so the rolls open over it.
            ALNOVIK.SceneManager.Scene("MainUI", false);
            Sound();
            var view = gachaView();
            view.OnCreateView();
            var tiers = new[] { "Common", "Rare", "Epic", "Legend" };
            var drawn = new int[tiers.Length];
            const int rolls = 1000;
            // The rolls open over the main scene; the player closes each ball shown.
            using (new SceneWatch().Build("CollectBall", () => Build<NewScenes.CollectBallController>()))
            {
                for (int i = 0; i < rolls; i++)
                {
                    // Each roll costs all 100 coins, so a zero balance marks the roll as done.
                    Tap(view.GetBallBtn);
                    Assert.True(PlayerLoop.RunUntil(() => G.ProfileService.Coin == 0, 1000, 0.1f), "roll " + i);
                    // The skeleton's current animation is named after the drawn tier; its position
                    // in tiers picks the counter.
                    drawn[Array.IndexOf(tiers, view.SkeletonGacha.AnimationState.GetCurrent(0).Animation.Name)]++;
                    // Closes the CollectBall scene this roll opened before the profile is restored
                    // and reloaded.
                    ALNOVIK.SceneManager.Close();
                    System.IO.File.WriteAllText(Data.C.DataPaths.Profile, profile);
                    G.Reload();
                }
            }

            // Weights 0.52, 0.305, 0.155 and 0.02, within five standard deviations.
            Assert.InRange(drawn[0], 441, 599);
            // For 1000 rolls, Rare at 0.305 gives a mean of 305 and an sd of about 14.6, so 305 ±
            // 73.
            Assert.InRange(drawn[1], 232, 378);
            // Epic at 0.155 gives a mean of 155 and an sd of about 11.4, so 155 ± 57.
            Assert.InRange(drawn[2], 98, 212);
            // Legend at 0.02 gives a mean of 20 and an sd of about 4.4; 20 ± 22 is clamped at 0.
            Assert.InRange(drawn[3], 0, 42);
        }

        [Fact]
        public void GachaSpendsAHundredCoinsOnABallOfTheTierTheWeightsLeaveAndCollectsAndSavesIt()
        {
            World.FreshWithData();
            // Only the rare tier has a ball left: tiers are drawn by weight until that one comes.
            foreach (var id in new[] { "ball_common_basic_2", "ball_epic_basic", "ball_legend_cluster_arrow" })
            {
                G.ProfileService.CollectBall(id);
            }
            // 130 coins minus the 100-coin roll leaves 30, which the token label and the reloaded
            // profile both show.
            G.ProfileService.AddCoin(130);
            Sound();
            var view = gachaView();
            view.OnCreateView();
            using var scenes = new SceneWatch();
            Tap(view.GetBallBtn);
            // Rolls repeat until the rare tier comes up, so the wait has room for many tries.
            Assert.True(PlayerLoop.RunUntil(() => scenes.Loaded.Contains("CollectBall"), 1000));

            Assert.Equal("Rare", view.SkeletonGacha.AnimationState.GetCurrent(0).Animation.Name);
            Assert.Equal("30", view.Token.text);
            G.Reload();
            Assert.Equal(30, G.ProfileService.Coin);
            Assert.True(G.ProfileService.IsBallCollected("ball_rare_basic"));
            // The drawn ball is collected, badged as new, and written to the gacha session file by
            // id.
            Assert.True(G.CollectionNotif.IsContainBall("ball_rare_basic"));
            Assert.Contains("\"ball_rare_basic\"", System.IO.File.ReadAllText(Data.C.DataPaths.GachaSession));
        }

        [Fact]
        public void GachaWithTooFewCoinsOpensOutOfCoinAndRollsNothing()
        {
            World.FreshWithData();
            // One coin below the 100-coin price.
            G.ProfileService.AddCoin(99);
            Sound();
            var view = gachaView();
            view.OnCreateView();
            using var scenes = new SceneWatch();
            Tap(view.GetBallBtn);
            // The condition never holds, so the loop runs its whole budget. Any late roll or scene
            // would have time to show, and the result is ignored.
            PlayerLoop.RunUntil(() => false, 600);

            // OutOfCoin is the only scene that loads, and no gacha animation ever started.
            Assert.Equal(new[] { "OutOfCoin" }, scenes.Loaded);
            Assert.Equal(99, G.ProfileService.Coin);
            Assert.Null(view.SkeletonGacha.AnimationState.GetCurrent(0));
        }

        [Fact]
        public void AchievementUnitsAddUpToATierThatIsCountedAndItsClaimPaysOnce()
        {
            World.FreshWithData();
            var id = Data.Achievement.AchievementID.STRONG_FINGER;
            G.ProfileService.AddAchievementUnit(id, 30);
            G.ProfileService.AddAchievementUnit(id, 20);
            // Units add up: 30 + 20 = 50, which reaches one tier, so one claim is waiting.
            Assert.Equal(50, G.ProfileService.GetAchievementUnit(id));
            Assert.Equal(1, G.ProfileService.NotClaimedAchievement);

            Sound();
            var view = achievementView();
            view.OnCreateView();
            view.OnFocus();
            // Rows are indexed by the achievement id's numeric value.
            var row = Get<UI.Logic.Achievement.ListAchievementItems>(view, "_lListAchievementItems").Items[(int)id];
            row.ClaimBtn.Click();
            // Claiming the first tier pays 20 coins, shown on the tab's coin label.
            Assert.True(PlayerLoop.RunUntil(() => Get<UnityEngine.UI.Text>(view, "_token").text == "20", 120));
            Assert.Equal(0, G.ProfileService.NotClaimedAchievement);
            // The claim button stops taking raycasts once its tier is claimed.
            Assert.False(row.ClaimBtn.IsRaycast);

            // A second, direct claim for the same id pays nothing: the balance stays 20 before and
            // after the reload.
            G.ProfileService.ClaimAchievementReward((int)id, -1);
            Assert.Equal(20, G.ProfileService.Coin);
            G.Reload();
            Assert.Equal(20, G.ProfileService.Coin);
            Assert.Equal(0, G.ProfileService.GetAchievementUnlockedIndex(id));
        }

        [Fact]
        public void ShopCoinPackBoughtThroughIapManagerPaysOnlyWhenTheStorePays()
        {
            World.FreshWithData();
            Sound();
            var iap = Build<IAPManager>();
            var view = Build<ShopViewController>();
            view.OnCreateView();
            view.OnFocus();
            int failed = 0;
            iap.OnPurchaseCoinFailed += () => failed++;
            using var scenes = new SceneWatch();
            // The pack at index 2 is the one that pays 1300 coins in the checks below.
            var pack = iap.ListIAPItem[2];

            iap.BuyProductID(pack.BundleId);
            // While the store does not pay, the buy raises the failure event once, adds no coins
            // and opens no scene.
            Assert.Equal(1, failed);
            Assert.Equal(0, G.ProfileService.Coin);
            Assert.Empty(scenes.Loaded);

            // The finally block resets the flag so that later tests see a store that does not pay.
            UnityEngine.Purchasing.StandInStore.Pays = true;
            try
            {
                iap.BuyProductID(pack.BundleId);
            }
            finally
            {
                UnityEngine.Purchasing.StandInStore.Pays = false;
            }
            // The count is still 1, so the paid buy raised no failure; it opened ReceiveCoin once.
            Assert.Equal(1, failed);
            Assert.Equal(new[] { "ReceiveCoin" }, scenes.Loaded);
            // The shop's coin label uses N0 formatting, so the expected text is built the same way
            // to match the culture.
            Assert.Equal(1300.ToString("N0"), Get<UnityEngine.UI.Text>(view, "_shopUserCoin").text);
            G.Reload();
            Assert.Equal(1300, G.ProfileService.Coin);
        }

        [Fact]
        public void MainUiFocusesGachaOnPage3AndAchievementsOnPage4AndGachaLocksTheTabsWhileItRolls()
        {
            World.FreshWithData();
            G.ProfileService.AddCoin(100);
            Sound();
            Build<IAPManager>();
            // Kept inactive, so SceneManager does not adopt it: OnActive is given here as
            // SceneManager gives it, and OnShown (banner and ad loading) is not run.
            var main = mainUI(false);
            var views = tabs(main);
            // MainUI gets no data here, the same null it would get from a plain scene open.
            main.OnActive(null);

            var snap = Get<UnityEngine.UI.Extensions.HorizontalScrollSnap>(main.TabGroupController, "_horizontalScrollSnap");
            snap.GoToScreen(3);
            // Screen 3 makes the gacha tab, at index 3 in tabs, the only active view.
            Assert.Equal(new[] { false, false, false, true, false }, Array.ConvertAll(views, v => v.gameObject.activeSelf));
            snap.GoToScreen(4);
            Assert.True(main.AchievementViewController.gameObject.activeSelf);

            snap.GoToScreen(3);
            // The CollectBall view's scene holds its controller; its OnShown ends the gacha.
            using (new SceneWatch().Build("CollectBall", () => Build<NewScenes.CollectBallController>()))
            {
                Tap(main.GachaViewController.GetBallBtn);
                // The roll disables paging and shows the blocking overlay; both must be undone
                // once CollectBall ends the gacha.
                Assert.True(PlayerLoop.RunUntil(() => !snap._scroll_rect.enabled, 60));
                Assert.True(main._blockPageRaycast.gameObject.activeSelf);
                Assert.True(PlayerLoop.RunUntil(() => snap._scroll_rect.enabled && !main._blockPageRaycast.gameObject.activeSelf, 1000));
            }
        }

        [Fact]
        public void MainUiOpenedToResumeASavedMatchStartsOnHomeAndItsPlayOpensGameplayToResumeTheSavedBoard()
        {
            World.FreshWithData();
            // Only the services are set up; the scenes are built by the SceneWatch hooks below.
            Services();
            // What Entrance hands MainUI for a saved match.
            var saved = new Battle.Controllers.BlockGenerator.LevelData { Level = 17, BallCount = 5, CurrentBallId = "ball_lite_basic_1" };
            NewScenes.MainUIController main = null;
            GameplayController.GameplayData played = null;
            using var scenes = new SceneWatch()
                .Build("MainUI", () => main = mainUI(true))
                .Build("Gameplay", () => new GameObject("Gameplay").AddComponent<GameplayProbe>().Played = data => played = data);
            ALNOVIK.SceneManager.Scene("MainUI", true, new NewScenes.MainUIController.MainUIData { PageIndexToGo = 1, HoldToResume = true, LevelData = saved });

            // PageIndexToGo 1 is Home; the next assert checks that Home is the only tab shown.
            Assert.True(PlayerLoop.RunUntil(() => main.TabGroupController.CurrentTabActive == 1, 120));
            Assert.Equal(new[] { false, true, false, false, false }, Array.ConvertAll(tabs(main), v => v.gameObject.activeSelf));
            Tap(main.HomeViewController.Play);
            Assert.True(PlayerLoop.RunUntil(() => played != null, 120));
            Assert.True(played.NeedResumeGame);
            // Play passes along the exact LevelData instance MainUI was given, marked for
            // resuming.
            Assert.Same(saved, played.LevelData);
        }

        /// <summary>
        /// The MainUI scene's controller with its five tab views, each hidden until MainUI
        /// focuses it.
        /// </summary>
        private static NewScenes.MainUIController mainUI(bool active)
        {
            // The five views are assigned inside the build callback, so they are set before the
            // controller is active.
            var main = Build<NewScenes.MainUIController>(m =>
            {
                m.CollectionViewController = collectionView();
                m.HomeViewController = Build<HomeViewController>();
                m.ShopViewController = Build<ShopViewController>();
                m.GachaViewController = gachaView();
                m.AchievementViewController = achievementView();
            }, active);
            // Every tab starts hidden, so the tests can see which ones MainUI's focus shows.
            Array.ForEach(tabs(main), v => v.gameObject.SetActive(false));
            return main;
        }

        /// <summary>
        /// MainUI's tab views in page order.
        /// </summary>
        private static MonoBehaviour[] tabs(NewScenes.MainUIController main)
        {
            // The order matches the page indices used with GoToScreen: 0 collection, 1 home, 2
            // shop, 3 gacha, 4 achievements.
            return new MonoBehaviour[] { main.CollectionViewController, main.HomeViewController, main.ShopViewController, main.GachaViewController, main.AchievementViewController };
        }

        /// <summary>
        /// The achievements tab; its rows have the claim button's two sprites.
        /// </summary>
        private static AchievementViewController achievementView()
        {
            var view = Build<AchievementViewController>();
            var rows = Get<UI.Presenters.Achievement.ListAchievementItems>(view, "_pListAchievementItems");
            // The item prefab gets a two-sprite array for the claim button before any row is made
            // from it.
            Set(Get<UI.Presenters.Achievement.AchievementItem>(rows, "_itemPrefab"), "_claimBtnSprites", new Sprite[2]);
            return view;
        }

        /// <summary>
        /// The gacha tab with a capsule skeleton that has the four tiers' animations, 10 s each.
        /// </summary>
        private static GachaViewController gachaView()
        {
            var view = Build<GachaViewController>();
            var asset = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
            foreach (var name in new[] { "Common", "Rare", "Epic", "Legend" })
            {
                // Each animation is named after a tier, which is how the tests read the drawn
                // tier.
                asset.GetSkeletonData(true).Animations.Add(new Spine.Animation(name, 10f));
            }
            view.SkeletonGacha.skeletonDataAsset = asset;
            // The gacha animation lasts 1 s, so a roll ends long before the 10 s tier animations
            // would.
            view.GachaAnimDuration = 1;
            // A single default GachaForce entry.
            view.Forces = new[] { new Data.Shop.GachaForce() };
            return view;
        }

        private static CollectionViewController collectionView()
        {
            var view = Build<CollectionViewController>();
            // As MainUIController gives them: no game is held for resuming.
            view.IsResume = () => false;
            view.GetLevelData = () => null;
            view.GetBallIsToResume = () => string.Empty;
            // One parent Transform per BallType value, so each type's cells have a place to go.
            var typeParents = new Transform[Enum.GetValues(typeof(Data.Collection.BallType)).Length];
            for (int i = 0; i < typeParents.Length; i++)
            {
                typeParents[i] = new GameObject("type " + i).transform;
            }
            Set(Get<GridCollectionItems>(view, "_gridCollectionItems"), "_typeParents", typeParents);
            return view;
        }

        /// <summary>
        /// The gameplay scene's controller, reduced to the data it is opened with.
        /// </summary>
        private class GameplayProbe : ALNOVIK.Controller
        {
            /// <summary>
            /// Receives the GameplayData that the scene was opened with.
            /// </summary>
            public Action<GameplayController.GameplayData> Played;

            public override string SceneName()
            {
                // Returning "Gameplay" makes the scene manager treat this probe as that scene's
                // controller.
                return "Gameplay";
            }

            public override void OnActive(ALNOVIK.Data data)
            {
                Played((GameplayController.GameplayData)data);
            }
        }

        /// <summary>
        /// Opens the collection tab and taps that ball's cell; the cells' Start hooks their
        /// buttons.
        /// </summary>
        private static void select(CollectionViewController view, string ballId)
        {
            view.OnCreateView();
            view.OnFocus();
            // One frame runs the cells' Start, which hooks their select buttons before the click
            // below.
            PlayerLoop.Step();
            var cell = Get<GridCollectionItems>(view, "_gridCollectionItems").Items.Find(i => i.BallId == ballId);
            // Invokes the cell's select button directly; the button is not tapped.
            Get<UnityEngine.UI.Button>(cell, "_selectBtn").onClick.Invoke();
        }

        /// <summary>
        /// A player's tap on a button; its click comes after the press bounce, some frames later.
        /// </summary>
        internal static void Tap(UI.Presenters.XButton button)
        {
            // The click event is built with a null EventSystem.
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }
    }
}
