using System;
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
            World.FreshWithData();
            G.ProfileService.CollectBall("ball_common_basic_2");
            G.CollectionNotif.AddNewBall("ball_common_basic_2");
            G.ProfileService.CollectBall("ball_epic_basic");
            G.CollectionNotif.AddNewBall("ball_epic_basic");
            G.Reload();
            Assert.True(G.CollectionNotif.IsContainBall("ball_common_basic_2"));
            Assert.Equal(2, G.CollectionNotif.GetNumNewBall());

            Sound();
            var view = collectionView();
            view.OnCreateView();
            view.OnFocus();
            // The cells' Start hooks their buttons.
            PlayerLoop.Step();
            var grid = Get<GridCollectionItems>(view, "_gridCollectionItems");
            var cell = grid.Items.Find(i => i.BallId == "ball_common_basic_2");
            Get<UnityEngine.UI.Button>(cell, "_selectBtn").onClick.Invoke();
            using var scenes = new SceneWatch();
            Tap(Get<UI.Presenters.XButton>(view, "_actionBtn"));
            Assert.True(PlayerLoop.RunUntil(() => scenes.Loaded.Contains("Gameplay"), 120));

            G.Reload();
            Assert.True(G.ProfileService.IsCurrentBall("ball_common_basic_2"));
            Assert.False(G.CollectionNotif.IsContainBall("ball_common_basic_2"));
            Assert.True(G.CollectionNotif.IsContainBall("ball_epic_basic"));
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
            G.ProfileService.AddCoin(130);
            Sound();
            var view = gachaView();
            view.OnCreateView();
            using var scenes = new SceneWatch();
            Tap(view.GetBallBtn);
            Assert.True(PlayerLoop.RunUntil(() => scenes.Loaded.Contains("CollectBall"), 1000));

            Assert.Equal("Rare", view.SkeletonGacha.AnimationState.GetCurrent(0).Animation.Name);
            Assert.Equal("30", view.Token.text);
            G.Reload();
            Assert.Equal(30, G.ProfileService.Coin);
            Assert.True(G.ProfileService.IsBallCollected("ball_rare_basic"));
            Assert.True(G.CollectionNotif.IsContainBall("ball_rare_basic"));
            Assert.Contains("\"ball_rare_basic\"", System.IO.File.ReadAllText(Data.C.DataPaths.GachaSession));
        }

        [Fact]
        public void GachaWithTooFewCoinsOpensOutOfCoinAndRollsNothing()
        {
            World.FreshWithData();
            G.ProfileService.AddCoin(99);
            Sound();
            var view = gachaView();
            view.OnCreateView();
            using var scenes = new SceneWatch();
            Tap(view.GetBallBtn);
            PlayerLoop.RunUntil(() => false, 600);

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
            Assert.Equal(50, G.ProfileService.GetAchievementUnit(id));
            Assert.Equal(1, G.ProfileService.NotClaimedAchievement);

            Sound();
            var view = achievementView();
            view.OnCreateView();
            view.OnFocus();
            var row = Get<UI.Logic.Achievement.ListAchievementItems>(view, "_lListAchievementItems").Items[(int)id];
            row.ClaimBtn.Click();
            Assert.True(PlayerLoop.RunUntil(() => Get<UnityEngine.UI.Text>(view, "_token").text == "20", 120));
            Assert.Equal(0, G.ProfileService.NotClaimedAchievement);
            Assert.False(row.ClaimBtn.IsRaycast);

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
            var pack = iap.ListIAPItem[2];

            iap.BuyProductID(pack.BundleId);
            Assert.Equal(1, failed);
            Assert.Equal(0, G.ProfileService.Coin);
            Assert.Empty(scenes.Loaded);

            UnityEngine.Purchasing.StandInStore.Pays = true;
            try
            {
                iap.BuyProductID(pack.BundleId);
            }
            finally
            {
                UnityEngine.Purchasing.StandInStore.Pays = false;
            }
            Assert.Equal(1, failed);
            Assert.Equal(new[] { "ReceiveCoin" }, scenes.Loaded);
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
            var main = Build<NewScenes.MainUIController>(m =>
            {
                m.CollectionViewController = collectionView();
                m.HomeViewController = Build<HomeViewController>();
                m.ShopViewController = Build<ShopViewController>();
                m.GachaViewController = gachaView();
                m.AchievementViewController = achievementView();
            }, false);
            var views = new MonoBehaviour[] { main.CollectionViewController, main.HomeViewController, main.ShopViewController, main.GachaViewController, main.AchievementViewController };
            Array.ForEach(views, v => v.gameObject.SetActive(false));
            main.OnActive(null);

            var snap = Get<UnityEngine.UI.Extensions.HorizontalScrollSnap>(main.TabGroupController, "_horizontalScrollSnap");
            snap.GoToScreen(3);
            Assert.Equal(new[] { false, false, false, true, false }, Array.ConvertAll(views, v => v.gameObject.activeSelf));
            snap.GoToScreen(4);
            Assert.True(main.AchievementViewController.gameObject.activeSelf);

            snap.GoToScreen(3);
            // The CollectBall view's scene holds its controller; its OnShown ends the gacha.
            using (new SceneWatch().Build("CollectBall", () => Build<NewScenes.CollectBallController>()))
            {
                Tap(main.GachaViewController.GetBallBtn);
                Assert.True(PlayerLoop.RunUntil(() => !snap._scroll_rect.enabled, 60));
                Assert.True(main._blockPageRaycast.gameObject.activeSelf);
                Assert.True(PlayerLoop.RunUntil(() => snap._scroll_rect.enabled && !main._blockPageRaycast.gameObject.activeSelf, 1000));
            }
        }

        /// <summary>
        /// The achievements tab; its rows have the claim button's two sprites.
        /// </summary>
        private static AchievementViewController achievementView()
        {
            var view = Build<AchievementViewController>();
            var rows = Get<UI.Presenters.Achievement.ListAchievementItems>(view, "_pListAchievementItems");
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
                asset.GetSkeletonData(true).Animations.Add(new Spine.Animation(name, 10f));
            }
            view.SkeletonGacha.skeletonDataAsset = asset;
            view.GachaAnimDuration = 1;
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
            var typeParents = new Transform[Enum.GetValues(typeof(Data.Collection.BallType)).Length];
            for (int i = 0; i < typeParents.Length; i++)
            {
                typeParents[i] = new GameObject("type " + i).transform;
            }
            Set(Get<GridCollectionItems>(view, "_gridCollectionItems"), "_typeParents", typeParents);
            return view;
        }

        /// <summary>
        /// A player's tap on a button; its click comes after the press bounce, some frames later.
        /// </summary>
        internal static void Tap(UI.Presenters.XButton button)
        {
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }
    }
}
