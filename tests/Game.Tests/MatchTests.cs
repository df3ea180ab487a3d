/*
 * Drives the board and the gameplay scenes through whole turns. Rig builds their objects by hand
 * and PlayerLoop steps frames, then the tests assert on the grid, the profile and the opened
 * views. Rig.Board wires a BlockGenerator and a BallController with one prefab per BlockDataType.
 * Rig.Gameplay puts a scene controller over that board, and Rig.Play opens the scene through
 * ALNOVIK.SceneManager with resume data, then waits until the board reports a level. Set, Get and
 * Rig.Call reach private members by name, so renaming a serialized field or private method breaks
 * these tests at run time, not at compile time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Battle.Components;
using Battle.Controllers;
using Data;
using NewScenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Battle.Controllers.BlockGenerator;
using static Game.Tests.Scenes;
using C = Battle.C;

namespace Game.Tests
{
    /// <summary>
    /// A match: the board's turns and pieces (BlockGenerator, Block, Coin, ItemAddBall), and the
    /// gameplay scene's pickups, save, one more chance and game over (GameplayController and
    /// GameplayController2, the OneMoreChance and GameOver views). Ball flight and aiming need
    /// physics and touches, which the stand-in has not: the tests start where those would have led
    /// (a ball's trigger collects a piece; a shot's "lose" opens one more chance).
    /// </summary>
    public class MatchTests
    {
        [Fact]
        public void ANewRowHasOneAddBallItemAndBlocksOfTheLevelsWeightsWithHpOfTheLevelAndBossesOnlyOnTenthLevels()
        {
            World.FreshWithData();
            // Levels 1 to 10: blocks only. The level gives weight 0 to every block type but two,
            // which keep their default weights.
            var level = G.DataCenter.Levels[0];
            // With block weight 1 and the other three weights 0, every cell of a new row except
            // the add-ball item is expected to be a block.
            level.BlockWeight = 1;
            level.CoinWeight = level.ItemWeight = level.EmptyWeight = 0;
            level.BlockWeights = C.NormalBlocks.Concat(C.BossBlocks)
                .Where(t => t != BlockDataType.BlockNormalTriangle_3 && t != BlockDataType.BlockBossTriangle_4)
                .Select(t => new BlockWeightByType { BlockType = t, Weight = 0 }).ToList();
            var board = Rig.Board();
            // One frame passes after the board is activated and before the first turn is asked
            // for, as it would in a scene.
            PlayerLoop.Step();

            // An empty board at level 1 gets its new row and moves it down, so the pieces are
            // expected in row 1. That is why the row asserts read Rig.Row(board.Blocks, 1).
            Assert.Equal("continue", board.Blocks.AddNewRowAndMoveDownThenCheckLose());
            var row = Rig.Row(board.Blocks, 1);
            Assert.Single(row.OfType<ItemAddBall>());
            Assert.Equal(BlockGenerator.Columns - 1, row.OfType<Block>().Count());
            Assert.All(row.OfType<Block>(), b =>
            {
                Assert.Equal(BlockDataType.BlockNormalTriangle_3, b.Type);
                // A block's HP equals its level, so level 1 gives 1.
                Assert.Equal(1, b.Value);
            });

            // Level 10 (resumed from level 9 on an empty board): each block may be a boss of
            // twice the level's HP.
            int bosses = 0;
            // The boss choice is random, so the test tries up to five fresh boards and stops at
            // the first one that has a boss.
            for (int i = 0; i < 5 && bosses == 0; i++)
            {
                board.Blocks.Reset();
                // Loading level 9 on an empty board makes the next row level 10. Normal blocks
                // then get 10 HP and bosses twice that, 20.
                board.Blocks.LoadBlocksFromCache(new LevelData { Level = 9 });
                board.Blocks.AddNewRowAndMoveDownThenCheckLose();
                row = Rig.Row(board.Blocks, 1);
                Assert.Single(row.OfType<ItemAddBall>());
                foreach (var b in row.OfType<Block>())
                {
                    bool boss = b.Type == BlockDataType.BlockBossTriangle_4;
                    Assert.True(boss || b.Type == BlockDataType.BlockNormalTriangle_3, b.Type.ToString());
                    Assert.Equal(boss ? 20 : 10, b.Value);
                    bosses += boss ? 1 : 0;
                }
            }
            Assert.True(bosses > 0, "no boss block on level 10");

            // Level 15 is not a tenth level: no boss.
            for (int i = 0; i < 5; i++)
            {
                board.Blocks.Reset();
                // Level 14 loaded makes the new row level 15. Because 15 is not a tenth level,
                // each block must be a non-boss type with 15 HP.
                board.Blocks.LoadBlocksFromCache(new LevelData { Level = 14 });
                board.Blocks.AddNewRowAndMoveDownThenCheckLose();
                Assert.All(Rig.Row(board.Blocks, 1).OfType<Block>(), b =>
                {
                    Assert.DoesNotContain(b.Type, C.BossBlocks);
                    Assert.Equal(15, b.Value);
                });
            }
        }

        [Fact]
        public void TheBoardMovesDownOneRowATurnDropsItemsBeforeTheLastRowAndLosesWhenABlockReachesIt()
        {
            World.FreshWithData();
            var board = Rig.Board();
            PlayerLoop.Step();
            int coinsCollected = 0;
            // The counter stays 0 only if a coin that falls off the board is dropped rather than
            // counted as collected.
            board.Blocks.OnCoinCollected = (pos, n) => coinsCollected += n;
            var data = new LevelData { Level = 5 };
            // This is a square block at row 6, column 2, spawned at level 5 with 3 HP left. The
            // coin sits one row lower, at row 7.
            Rig.Cell(data, 6, 2, BlockDataType.BlockNormalSquare, 5, 3);
            Rig.Cell(data, 7, 4, BlockDataType.Coin, 0, 0);
            board.Blocks.LoadBlocksFromCache(data);
            var block = board.Blocks.Grid[6, 2];
            var coin = board.Blocks.Grid[7, 4];

            Assert.Equal("continue", board.Blocks.AddNewRowAndMoveDownThenCheckLose());
            Assert.Same(block, board.Blocks.Grid[7, 2]);
            Assert.Equal(7, block.Y);
            // The coin would have moved to row 8 and is expected to be gone instead of moved.
            Assert.Null(board.Blocks.Grid[8, 4]);
            Assert.Equal(0, coinsCollected);
            // The cached level is the loaded 5 plus the one turn taken.
            Assert.Equal(6, board.Blocks.CacheData.Level);
            PlayerLoop.Step();
            // Destroy takes effect at the end of a frame, so the check comes after a Step.
            Assert.True(coin.gameObject == null, "the dropped coin is still there");

            // The block now reaches row 8 and the turn reports "lose". The board's level still
            // advances to 7, but the cached level stays at 6, so the losing turn is not cached.
            Assert.Equal("lose", board.Blocks.AddNewRowAndMoveDownThenCheckLose());
            Assert.Same(block, board.Blocks.Grid[8, 2]);
            Assert.Equal(7, board.Blocks.Level);
            Assert.Equal(6, board.Blocks.CacheData.Level);
        }

        [Fact]
        public void TheOneBouncePreviewOfTheAimThatReachesNoBorderPutsItsHitMarkerAtItsEnd()
        {
            World.Fresh();
            // The two line renderers are set on _lazerLines inside the build callback, so they are
            // in place before the arrow is enabled.
            var arrow = Build<ArrowController2>(a => Set(a, "_lazerLines", new[]
            {
                Child(a.gameObject, "line 1").AddComponent<LineRenderer>(),
                Child(a.gameObject, "line 2").AddComponent<LineRenderer>()
            }));
            arrow.BallController.StartPosition.position = new Vector3(1, -4, 0);

            arrow.Show(new Vector2(0, 2), 0.5f);
            // The start is (1, -4, 0) and the aim points straight up. The marker is therefore
            // expected on the same x, 5 units higher, at y 1.
            Assert.Equal(new Vector3(1, 1, 0), Get<SpriteRenderer>(arrow, "_hitEffect").transform.position);
        }

        [Fact]
        public void ABlockTakesDamageUpToItsHpFlashingBackToItsColourAndOnItsDeathLeavesTheBoardOnceThroughAssets()
        {
            World.FreshWithData();
            var board = Rig.Board();
            PlayerLoop.Step();
            var data = new LevelData { Level = 4 };
            // This is a level-4 square with 4 HP, alone on the board, so its death clears the
            // board.
            Rig.Cell(data, 2, 3, BlockDataType.BlockNormalSquare, 4, 4);
            board.Blocks.LoadBlocksFromCache(data);
            var block = (Block)board.Blocks.Grid[2, 3];
            var text = block.Text;
            int destroyed = 0, cleared = 0;
            var onDestroy = block.OnDestroy;
            // Wrapping OnDestroy counts its calls and still runs the original handler.
            block.OnDestroy = b => { destroyed++; onDestroy(b); };
            board.Blocks.OnBoardCleared = () => cleared++;
            int kills = G.ProfileService.GetAchievementUnit(global::Data.Achievement.AchievementID.BLOCK_MINATOR);
            var flash = Build<FlashingEffect>(f => f.Block = block);
            var sprite = Get<SpriteRenderer>(flash, "_spriteRenderer");
            // Red stands for the block's own colour; the flash turns it white for a while.
            sprite.color = Color.red;

            // The second hit comes while the first one's flash is still white.
            Assert.Equal(1, block.TakeDamage(1));
            Assert.Equal(Color.white, sprite.color);
            Assert.Equal(1, block.TakeDamage(1));
            // The second hit landed mid-flash. Ending red rather than white shows that the second
            // hit did not take white as the colour to return to.
            PlayerLoop.RunUntil(() => !sprite.color.Equals(Color.white), 60);
            Assert.Equal(Color.red, sprite.color);
            // After two hits of 1, 4 HP leaves 2, and the HP text shows "2".
            Assert.Equal("2", text.text);
            Assert.Same(block, board.Blocks.Grid[2, 3]);
            Assert.Equal(0, cleared);

            // A hit of 10 on 2 HP returns 2, so TakeDamage reports the damage actually dealt,
            // capped at the HP left.
            Assert.Equal(2, block.TakeDamage(10));
            Assert.Equal(0, block.Value);
            Assert.Null(board.Blocks.Grid[2, 3]);
            Assert.Null(block.Text);
            // This was the only piece on the board, so its death raises OnBoardCleared once and
            // adds one BLOCK_MINATOR unit.
            Assert.Equal(1, cleared);
            Assert.Equal(kills + 1, G.ProfileService.GetAchievementUnit(global::Data.Achievement.AchievementID.BLOCK_MINATOR));
            block.Destroy();
            // The explicit Destroy after the death must not raise OnDestroy a second time.
            Assert.Equal(1, destroyed);
            PlayerLoop.Step();
            Assert.True(block == null && text == null, "the block or its HP text is still there");
        }

        [Theory]
        [InlineData("Gameplay")]
        [InlineData("Gameplay2")]
        public void PickedUpCoinsAndBallsAreCountedAndAPauseCreditsTheTurnsCoinsOnce(string scene)
        {
            World.FreshWithData();
            Services();
            var data = Rig.Saved(12, 2);
            Rig.Cell(data, 3, 1, BlockDataType.Coin, 0, 0);
            Rig.Cell(data, 3, 2, BlockDataType.ItemAddBall, 0, 0);
            // A block elsewhere keeps a piece on the board after both pickups are gone.
            Rig.Cell(data, 2, 4, BlockDataType.BlockNormalSquare, 12, 12);
            var gameplay = Rig.Play(scene, data);
            // Coins are read after the scene has opened, so only the pickup is measured.
            int coins = G.ProfileService.Coin;

            // What a ball's trigger on them does (OnTriggerEnter2D needs physics).
            ((Coin)gameplay.BlockGenerator.Grid[3, 1]).Collect();
            ((ItemAddBall)gameplay.BlockGenerator.Grid[3, 2]).Collect();
            Assert.Null(gameplay.BlockGenerator.Grid[3, 1]);
            Assert.Null(gameplay.BlockGenerator.Grid[3, 2]);
            Assert.Equal(1, gameplay.BallController.NewBallCount);
            // The picked-up coin is not in the profile yet; it is expected to arrive only when the
            // game pauses.
            Assert.Equal(coins, G.ProfileService.Coin);

            gameplay.OnApplicationPause(true);
            Assert.Equal(coins + 1, G.ProfileService.Coin);
            // A second pause in the same turn must not credit that coin again.
            gameplay.OnApplicationPause(true);
            Assert.Equal(coins + 1, G.ProfileService.Coin);
        }

        [Theory]
        [InlineData("Gameplay")]
        [InlineData("Gameplay2")]
        public void APausedGamesBoardIsSavedByGameDataServiceAndComesBackWhenResumed(string scene)
        {
            World.FreshWithData();
            Services();
            var data = Rig.Saved(12, 3);
            Rig.Cell(data, 2, 3, BlockDataType.BlockNormalTriangle_2, 12, 5);
            Rig.Cell(data, 4, 0, BlockDataType.BlockBossSquare, 10, 20);
            Rig.Cell(data, 5, 6, BlockDataType.Coin, 0, 0);
            Rig.Cell(data, 1, 1, BlockDataType.SpreadBall, 0, 0);
            var gameplay = Rig.Play(scene, data);

            // The pause is expected to store the board through GameDataService, and G.Reload then
            // reads it back as a new app start would.
            gameplay.OnApplicationPause(true);
            G.Reload();
            Assert.True(G.GameDataService.HasSaved);
            gameplay = Rig.Play(scene, G.GameDataService.GetGameData);

            Assert.Equal(12, gameplay.BlockGenerator.Level);
            Assert.Equal(3, gameplay.BallController.ListBallCount);
            // The pieces are in row-then-column order. The boss was saved at start level 10 with
            // 20 HP and keeps that HP even though it is above its start value.
            Assert.Equal(new[] { "1,1:SpreadBall", "2,3:BlockNormalTriangle_2:5/12", "4,0:BlockBossSquare:20/10", "5,6:Coin" },
                Rig.Snapshot(gameplay.BlockGenerator));
        }

        [Theory]
        [InlineData("Gameplay")]
        [InlineData("Gameplay2")]
        public void OneMoreChanceWithTooFewCoinsOpensOutOfCoinAndWithItsCostPaysThenClearsTheFourBottomRowsKeepingTheirBalls(string scene)
        {
            World.FreshWithData();
            Services();
            var data = Rig.Saved(30, 3);
            // These are square blocks in column 0 from row 3 to the last row; the add-ball item is
            // at row 6.
            for (int row = 3; row < BlockGenerator.Rows; row++)
                Rig.Cell(data, row, 0, BlockDataType.BlockNormalSquare, 30, 30);
            Rig.Cell(data, 6, 3, BlockDataType.ItemAddBall, 0, 0);
            var gameplay = Rig.Play(scene, data);
            // This is the block at row 4, which is above the four rows the chance clears.
            var kept = gameplay.BlockGenerator.Grid[4, 0];
            // The cost shown for level 30 is 58, so 57 coins is one short. The later asserts read
            // 57 and then 0, so the fresh profile is expected to start with no coins here.
            G.ProfileService.AddCoin(57);

            // The game loop offers one more chance when a shot ends in "lose".
            OMCController chance = null;
            // The watch builds the test's OMCController when the scene named OneMoreChance opens.
            // The using block ends the watch once the private showOneMoreChance call returns.
            using (new SceneWatch().Build("OneMoreChance", () => chance = Build<OMCController>()))
                Rig.Call(gameplay.Controller, "showOneMoreChance");
            Assert.Equal("58", Get<Text>(chance, "_costText").text);
            using (var scenes = new SceneWatch())
                Rig.Press(chance, "_payCoin", () => scenes.Loaded.Contains("OutOfCoin"));
            // A refused payment takes no coins and leaves the level at 30.
            Assert.Equal(57, G.ProfileService.Coin);
            Assert.Equal(30, gameplay.BlockGenerator.Level);

            // The player closes OutOfCoin, gets one more coin and pays.
            ALNOVIK.SceneManager.Close();
            G.ProfileService.AddCoin(1);
            // With 58 coins the payment goes through, and the chance is expected to play on into
            // level 31.
            Rig.Press(chance, "_payCoin", () => gameplay.BlockGenerator.Level == 31);

            Assert.Equal(0, G.ProfileService.Coin);
            // Rows 5 to 8 went; the next row then moved the board down one row.
            Assert.Same(kept, gameplay.BlockGenerator.Grid[5, 0]);
            for (int row = 6; row < BlockGenerator.Rows; row++)
                Assert.Empty(Rig.Row(gameplay.BlockGenerator, row));
            // The add-ball item at row 6 was cleared, yet its ball still counts: 3 balls become 4.
            Assert.Equal(4, gameplay.BallController.ListBallCount);

            // SubCoin never leaves fewer than no coins.
            G.ProfileService.SubCoin(1);
            Assert.Equal(0, G.ProfileService.Coin);
        }

        [Theory]
        [InlineData("Gameplay", 20)]
        [InlineData("Gameplay2", 20)]
        [InlineData("Gameplay", 60)]
        [InlineData("Gameplay2", 60)]
        public void SkippingOneMoreChanceEndsTheGameRaisingTheLifetimeLevelAndABestBelowItThatGameOverShows(string scene, int best)
        {
            World.FreshWithData();
            Services();
            // A player with that best level and 15 levels played, who has already been asked for
            // a rating.
            G.ProfileService.SetBestLevel(best);
            G.ProfileService.LifeTimeLevel = 15;
            PlayerPrefs.SetInt("need_show_rating", 1);
            G.ProfileService.Save();
            var data = Rig.Saved(40, 1);
            Rig.Cell(data, 8, 2, BlockDataType.BlockNormalSquare, 40, 40);
            var gameplay = Rig.Play(scene, data);

            OMCController chance = null;
            GameoverController gameOver = null;
            using (new SceneWatch().Build("OneMoreChance", () => chance = Build<OMCController>()))
                Rig.Call(gameplay.Controller, "showOneMoreChance");
            using (new SceneWatch().Build("GameOver", () => gameOver = Build<GameoverController>()))
                Rig.Press(chance, "_panelBt", () => gameOver != null);

            // For best 20 the level of 40 becomes the new best; for best 60 the best stays 60.
            int newBest = Math.Max(best, 40);
            Assert.Equal(newBest, G.ProfileService.BestLevel);
            // The lifetime level grows by the level reached: 15 + 40 = 55.
            Assert.Equal(15 + 40, G.ProfileService.LifeTimeLevel);
            Assert.Equal("40", Get<Text>(gameOver, "_currentLevel").text);
            Assert.Equal(newBest.ToString(), Get<Text>(gameOver, "_bestLevel").text);
            G.Reload();
            // The game over is expected to remove the saved game while keeping the best level
            // stored.
            Assert.False(G.GameDataService.HasSaved);
            Assert.Equal(newBest, G.ProfileService.BestLevel);
        }

        [Fact]
        public void TheFirstGiftsCloseTappedTwiceBeforeItsCoinsLandGivesTheCoinsAndGameOverOnce()
        {
            World.FreshWithData();
            Sound();
            int received = 0, gameOvers = 0;
            FirstGiftController gift = null;
            // The coin effect is a template, not live in the scene.
            using (new SceneWatch().Build("FirstGift", () => gift = Build<FirstGiftController>(g =>
            {
                var template = Child(g.gameObject, "templates");
                template.SetActive(false);
                g.CoinEffect = Child(template, "coin effect").AddComponent<global::UI.CollectCoinEffect>();
                Fill(g.CoinEffect);
            })))
            {
                // The FirstGift view opens with callbacks for the coins landing and for showing
                // game over; both are counted.
                ALNOVIK.SceneManager.View("FirstGift", false, true, new FirstGiftController.FirstGiftData
                {
                    OnReceivedCoin = () => received++,
                    OnShowGameOver = () => gameOvers++
                });
            }
            // The gift is expected to grant 150 coins on its own, which also shows that the view
            // was built.
            Assert.True(PlayerLoop.RunUntil(() => G.ProfileService.Coin == 150, 600), "the gift was not shown");

            gift.Close.onClick.Invoke();
            // A second tap comes before the coins land, to check for a double hand-out.
            gift.Close.onClick.Invoke();
            Assert.True(PlayerLoop.RunUntil(() => gameOvers > 0, 600), "the coins did not land");
            // This run is expected to time out, and its result is ignored. It gives a duplicate
            // game over time to show before the counts are checked.
            PlayerLoop.RunUntil(() => gameOvers > 1, 600);
            Assert.Equal(1, received);
            Assert.Equal(1, gameOvers);
        }

        [Theory]
        [InlineData("Gameplay")]
        [InlineData("Gameplay2")]
        public void TheRatingPromptShownAtAGameOverIsNotAskedForAgainWithinADayAfterTheDeviceLanguageChanges(string scene)
        {
            World.FreshWithData();
            Services();
            G.ProfileService.AddCoin(10);
            G.ProfileService.LifeTimeLevel = 100;
            var gameplay = Rig.Play(scene, Rig.Saved(40, 1));
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The prompt is shown under one culture and checked under another whose date and
                // number formats differ, in both directions. Neither order may allow a second
                // prompt.
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.True((bool)Rig.Call(gameplay.Controller, "isCanShowRating"));
                Rig.Call(gameplay.Controller, "showRating");
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.False((bool)Rig.Call(gameplay.Controller, "isCanShowRating"));
                // And the other way round.
                Rig.Call(gameplay.Controller, "showRating");
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.False((bool)Rig.Call(gameplay.Controller, "isCanShowRating"));
            }
            finally
            {
                // CurrentCulture is restored, because it stays set on the thread that runs other
                // tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Builds the objects a scene would hold, the way the scene wires them.
        /// </summary>
        private static class Rig
        {
            /// <summary>
            /// Prefabs is the inactive holder of the templates, and Gameplay adds the
            /// collect-effect templates under it.
            /// </summary>
            public sealed class BoardParts
            {
                public BlockGenerator Blocks;
                public BallController Balls;
                public GameObject Prefabs;
            }

            /// <summary>
            /// The board and the balls: BlockGenerator with a prefab for each piece, BallController
            /// with its BallCreator and ball prefab, the main camera and the canvas. Sound too.
            /// </summary>
            public static BoardParts Board()
            {
                Sound();
                var root = new GameObject("board");
                // The root stays inactive while its components are wired. Unity runs Awake and
                // OnEnable only when an object becomes active, so no component starts before its
                // references are set.
                root.SetActive(false);
                var prefabs = Child(root, "prefabs");
                // Prefabs stays inactive even after the root is activated, so the templates under
                // it never run.
                prefabs.SetActive(false);

                var camera = Child(root, "camera").AddComponent<Camera>();
                // The MainCamera tag is what Camera.main looks for.
                camera.gameObject.tag = "MainCamera";
                var canvas = Child(root, "canvas").AddComponent<RectTransform>();
                canvas.sizeDelta = new Vector2(1080, 1920);

                var plus = Child(prefabs, "plus").AddComponent<PlusEffect>();
                Fill(plus);
                var pieces = new List<GameObject>();
                // One prefab is made per BlockDataType, named after it. blocks.Blocks holds them
                // in the order that Enum.GetValues returns, which is the order of the underlying
                // values.
                foreach (BlockDataType type in Enum.GetValues(typeof(BlockDataType)))
                {
                    var piece = Child(prefabs, type.ToString());
                    // Coin, ItemAddBall and SpreadBall get their own components; every other type
                    // becomes a Block with its _type set to that value.
                    if (type == BlockDataType.Coin)
                        Set(piece.AddComponent<Coin>(), "_plusOneEffect", plus.gameObject);
                    else if (type == BlockDataType.ItemAddBall)
                        Set(piece.AddComponent<ItemAddBall>(), "_plusOneEffect", plus.gameObject);
                    else if (type == BlockDataType.SpreadBall)
                        piece.AddComponent<ItemSpreadBall>();
                    else
                    {
                        var block = piece.AddComponent<Block>();
                        Set(block, "_type", type);
                        Set(block, "_plusOneEffect", plus.gameObject);
                        Fill(block);
                    }
                    pieces.Add(piece);
                }

                var ball = Child(prefabs, "ball").AddComponent<Ball>();
                Fill(ball);
                Get<SpriteRenderer>(ball, "_spriteRenderer").sprite = new Sprite();

                var blocks = Child(root, "blocks").AddComponent<BlockGenerator>();
                var balls = Child(root, "balls").AddComponent<BallController>();
                blocks.Blocks = pieces.ToArray();
                blocks.HpPrefab = Child(prefabs, "hp").AddComponent<Text>();
                blocks.HpParent = canvas;
                // The generator and the ball controller refer to each other, and both links are
                // set before activation.
                blocks.BallController = balls;
                Set(blocks, "_canvas", canvas);
                Set(blocks, "_gameplayCamera", camera);
                Fill(blocks);
                balls.BlockGenerator = blocks;
                Set(balls, "_ballPrefab", ball);
                Fill(balls);

                // Activating the root is what starts the components built above.
                root.SetActive(true);
                return new BoardParts { Blocks = blocks, Balls = balls, Prefabs = prefabs };
            }

            /// <summary>
            /// A gameplay scene's controller and the board it plays on.
            /// </summary>
            public sealed class Match
            {
                public ALNOVIK.Controller Controller;
                public BlockGenerator BlockGenerator;
                public BallController BallController;

                /// <summary>
                /// The message the engine sends when the app goes to the background.
                /// </summary>
                public void OnApplicationPause(bool pause)
                {
                    // GetMethod with no binding flags finds only a public method, so the
                    // controller must declare OnApplicationPause public for this call to work.
                    Controller.GetType().GetMethod("OnApplicationPause").Invoke(Controller, new object[] { pause });
                }
            }

            /// <summary>
            /// A gameplay scene: its controller (GameplayController, or GameplayController2 for
            /// the pull control) on a root object, where the scene manager looks for it, over the
            /// board, with everything else it refers to. Built while the scene loads.
            /// </summary>
            public static Match Gameplay(Type type)
            {
                var board = Board();
                var go = new GameObject(type.Name);
                // The object is kept inactive until its fields are set, for the same reason as in
                // Board.
                go.SetActive(false);
                // The controller type is only known at run time, so the generic AddComponent<T> is
                // closed over it by reflection.
                var gameplay = (ALNOVIK.Controller)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
                // The collect effects are prefabs: templates, not live in the scene.
                var coinEffect = Child(board.Prefabs, "coin effect").AddComponent<global::UI.CollectCoinEffect>();
                var ballEffect = Child(board.Prefabs, "ball effect").AddComponent<global::UI.CollectBallEffect>();
                Fill(coinEffect);
                Fill(ballEffect);
                Set(gameplay, "_addCoinEffect", coinEffect);
                Set(gameplay, "_addBalLEffect", ballEffect);
                Fill(gameplay, board.Balls, board.Blocks, Get<Camera>(board.Blocks, "_gameplayCamera"));
                go.SetActive(true);
                return new Match { Controller = gameplay, BlockGenerator = board.Blocks, BallController = board.Balls };
            }

            /// <summary>
            /// A saved game to resume with the default ball.
            /// </summary>
            public static LevelData Saved(int level, int balls)
            {
                // The resumed game uses the profile's current ball.
                return new LevelData { Level = level, BallCount = balls, CurrentBallId = G.ProfileService.CurrentBallData().Id };
            }

            /// <summary>
            /// Opens the gameplay scene of that name as the home screen does, resuming data when
            /// given, and runs until its board is in.
            /// </summary>
            public static Match Play(string name, LevelData resume = null)
            {
                Match gameplay = null;
                // Gameplay2 maps to GameplayController2 and any other name to GameplayController.
                // Both receive GameplayController.GameplayData.
                using (new SceneWatch().Build(name, () => gameplay = Gameplay(name == "Gameplay2" ? typeof(GameplayController2) : typeof(GameplayController))))
                {
                    ALNOVIK.SceneManager.Scene(name, true, new GameplayController.GameplayData
                    {
                        NeedResumeGame = resume != null,
                        LevelData = resume
                    });
                }
                // A level above 0 is taken as the sign that the board has loaded; the wait is up
                // to 600 frames.
                Assert.True(PlayerLoop.RunUntil(() => gameplay.BlockGenerator.Level > 0, 600), "the board did not come");
                return gameplay;
            }

            /// <summary>
            /// A press on a button, as the event system sends it; its click comes after the press
            /// effect.
            /// </summary>
            public static void Press(object owner, string button, Func<bool> until)
            {
                // The click is sent with null event data. The effect is then awaited through
                // until, because the click comes after the press effect.
                Get<global::UI.Presenters.XButton>(owner, button).OnPointerClick(null);
                Assert.True(PlayerLoop.RunUntil(until, 600), button + " had no effect");
            }

            public static object Call(object target, string method)
            {
                // Only non-public instance methods are found. For any other name GetMethod returns
                // null and the Invoke throws NullReferenceException.
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
            }

            /// <summary>
            /// A saved cell: a piece of the given type, spawned at startValue, with hp left.
            /// </summary>
            public static void Cell(LevelData data, int row, int col, BlockDataType type, int startValue, int hp)
            {
                var cell = data.Grid[row, col];
                cell.IsNull = false;
                cell.MainData = new BlockData { Type = type, Value = startValue };
                // For example, Cell(data, 2, 3, BlockNormalTriangle_2, 12, 5) puts a triangle
                // spawned at level 12 with 5 HP left at row 2, column 3.
                cell.CurrentValue = hp;
            }

            public static List<IBlock> Row(BlockGenerator blocks, int row)
            {
                var pieces = new List<IBlock>();
                for (int j = 0; j < BlockGenerator.Columns; j++)
                {
                    // Empty cells are skipped, so a position in the returned list is not a column;
                    // use the piece's X for that.
                    if (blocks.Grid[row, j] != null)
                        pieces.Add(blocks.Grid[row, j]);
                }
                return pieces;
            }

            /// <summary>
            /// Each piece on the board as "row,column:type", with ":hp/start level" for blocks.
            /// </summary>
            public static List<string> Snapshot(BlockGenerator blocks)
            {
                var cells = new List<string>();
                for (int i = 0; i < BlockGenerator.Rows; i++)
                {
                    foreach (var piece in Row(blocks, i))
                        cells.Add(i + "," + piece.X + ":" + piece.Type + (piece is Block ? ":" + piece.Value + "/" + ((Block)piece).StartLevel : ""));
                }
                return cells;
            }
        }
    }
}
