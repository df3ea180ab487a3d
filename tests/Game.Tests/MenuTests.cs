using System;
using System.Collections.Generic;
using System.Reflection;
using NewScenes.Collection;
using NewScenes.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Xunit;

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

            Build<SoundManager>();
            var view = collectionView();
            view.OnCreateView();
            view.OnFocus();
            // The cells' Start hooks their buttons.
            PlayerLoop.Step();
            var grid = Get<GridCollectionItems>(view, "_gridCollectionItems");
            var cell = grid.Items.Find(i => i.BallId == "ball_common_basic_2");
            Get<UnityEngine.UI.Button>(cell, "_selectBtn").onClick.Invoke();
            using var loaded = new SceneLog();
            Tap(Get<UI.Presenters.XButton>(view, "_actionBtn"));
            Assert.True(PlayerLoop.RunUntil(() => loaded.Contains("Gameplay"), 120));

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
            Build<SoundManager>();
            var view = gachaView();
            view.OnCreateView();
            using var loaded = new SceneLog();
            Tap(view.GetBallBtn);
            Assert.True(PlayerLoop.RunUntil(() => loaded.Contains("CollectBall"), 1000));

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
            Build<SoundManager>();
            var view = gachaView();
            view.OnCreateView();
            using var loaded = new SceneLog();
            Tap(view.GetBallBtn);
            PlayerLoop.RunUntil(() => false, 600);

            Assert.Equal(new[] { "OutOfCoin" }, loaded);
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

            Build<SoundManager>();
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
            Build<SoundManager>();
            var iap = Build<IAPManager>();
            var view = Build<ShopViewController>();
            view.OnCreateView();
            view.OnFocus();
            int failed = 0;
            iap.OnPurchaseCoinFailed += () => failed++;
            using var loaded = new SceneLog();
            var pack = iap.ListIAPItem[2];

            iap.BuyProductID(pack.BundleId);
            Assert.Equal(1, failed);
            Assert.Equal(0, G.ProfileService.Coin);
            Assert.Empty(loaded);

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
            Assert.Equal(new[] { "ReceiveCoin" }, loaded);
            Assert.Equal(1300.ToString("N0"), Get<UnityEngine.UI.Text>(view, "_shopUserCoin").text);
            G.Reload();
            Assert.Equal(1300, G.ProfileService.Coin);
        }

        [Fact]
        public void MainUiFocusesGachaOnPage3AndAchievementsOnPage4AndGachaLocksTheTabsWhileItRolls()
        {
            World.FreshWithData();
            G.ProfileService.AddCoin(100);
            Build<SoundManager>();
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
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> collectBall = (scene, mode) =>
            {
                if (scene.name == "CollectBall")
                {
                    Build<NewScenes.CollectBallController>();
                }
            };
            SceneManager.sceneLoaded += collectBall;
            try
            {
                Tap(main.GachaViewController.GetBallBtn);
                Assert.True(PlayerLoop.RunUntil(() => !snap._scroll_rect.enabled, 60));
                Assert.True(main._blockPageRaycast.gameObject.activeSelf);
                Assert.True(PlayerLoop.RunUntil(() => snap._scroll_rect.enabled && !main._blockPageRaycast.gameObject.activeSelf, 1000));
            }
            finally
            {
                SceneManager.sceneLoaded -= collectBall;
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
        /// The names of the scenes loaded while it is open.
        /// </summary>
        internal sealed class SceneLog : List<string>, IDisposable
        {
            public SceneLog()
            {
                SceneManager.sceneLoaded += onLoaded;
            }

            public void Dispose()
            {
                SceneManager.sceneLoaded -= onLoaded;
            }

            private void onLoaded(Scene scene, LoadSceneMode mode)
            {
                Add(scene.name);
            }
        }

        /// <summary>
        /// A player's tap on a button; its click comes after the press bounce, some frames later.
        /// </summary>
        internal static void Tap(UI.Presenters.XButton button)
        {
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }

        /// <summary>
        /// A component as a scene holds it: every empty serialized field that names a component or
        /// a GameObject gets one of its own on a child (filled the same way, a few levels down), and
        /// every empty serialized list or array an empty one, as Unity's loader leaves them. Arrays
        /// that the code indexes, and assets, are the test's to set. preset runs first, so the
        /// fields it sets are kept; an inactive object gets no Awake or Start.
        /// </summary>
        internal static T Build<T>(Action<T> preset = null, bool active = true) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            if (preset != null)
            {
                preset(component);
            }
            fill(component, 4);
            go.SetActive(active);
            return component;
        }

        private static void fill(Component component, int depth)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var fieldType = field.FieldType;
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (!serialized || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || field.GetValue(component) != null)
                    {
                        continue;
                    }
                    if (fieldType.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                    else if (depth > 0 && (fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.SetParent(component.transform, false);
                        if (fieldType == typeof(GameObject))
                        {
                            field.SetValue(component, child);
                            continue;
                        }
                        var part = fieldType == typeof(Transform) ? child.transform : (Component)typeof(GameObject)
                            .GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(fieldType).Invoke(child, null);
                        field.SetValue(component, part);
                        fill(part, depth - 1);
                    }
                }
            }
        }

        internal static T Get<T>(object owner, string name)
        {
            return (T)field(owner.GetType(), name).GetValue(owner);
        }

        internal static void Set(object owner, string name, object value)
        {
            field(owner.GetType(), name).SetValue(owner, value);
        }

        private static FieldInfo field(Type type, string name)
        {
            var found = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return found ?? field(type.BaseType, name);
        }
    }
}
