using System;
using System.IO;
using System.Threading;
using Battle.Controllers;
using Data;
using NewScenes;
using UnityEngine;
using Xunit;
using USceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Game.Tests
{
    /// <summary>
    /// The start as the Unity player runs it: the first scene "Entrance" with its controller and
    /// the singletons it holds, the frame loop stepped until Entrance has routed the player.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstRunCreatesTheEncryptedProfileWithTheDefaultBallAndOpensGameplay()
        {
            World.Fresh();

            Assert.Equal("Gameplay", start());

            string text = File.ReadAllText(C.DataPaths.Profile);
            Assert.False(text.TrimStart().StartsWith("{"));
            Assert.DoesNotContain("ball_lite_basic_1", text);
            G.Reload();
            Assert.True(G.ProfileService.IsBallCollected("ball_lite_basic_1"));
            Assert.True(G.ProfileService.IsCurrentBall("ball_lite_basic_1"));
        }

        [Fact]
        public void FirstRunOpensGameplay2WhenThePlayerChosePullControl()
        {
            World.Fresh();
            Util.LocalDataHelper.SetUsePullControl(true);

            Assert.Equal("Gameplay2", start());
        }

        [Fact]
        public void ARunAfterTheTutorialGameWasSavedOpensMainUIWithNoData()
        {
            pastTutorial();

            Assert.Equal("MainUI", start());
            Assert.Null(_mainUIData);
        }

        [Fact]
        public void ASavedMatchOpensMainUIOnPage1ToResumeItAndIsClearedSoItResumesOnce()
        {
            pastTutorial();
            // As GameplayController.saveGame keeps the board when the app is paused.
            G.GameDataService.SetGameData(new BlockGenerator.LevelData { Level = 17, BallCount = 5, CurrentBallId = "ball_lite_basic_1" });
            G.GameDataService.Save();
            PlayerLoop.Reset();

            Assert.Equal("MainUI", start());
            var data = Assert.IsType<MainUIController.MainUIData>(_mainUIData);
            Assert.Equal(1, data.PageIndexToGo);
            Assert.True(data.HoldToResume);
            Assert.Equal(17, data.LevelData.Level);
            Assert.Equal(5, data.LevelData.BallCount);
            Assert.Equal("ball_lite_basic_1", data.LevelData.CurrentBallId);

            G.Reload();
            Assert.False(G.GameDataService.HasSaved);
        }

        [Fact]
        public void AnUnreadableSavedMatchIsLoggedAndTheRunOpensMainUIWithNoData()
        {
            pastTutorial();
            File.WriteAllText(C.DataPaths.GameData, "not a saved match");
            PlayerLoop.Reset();

            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                Assert.Equal("MainUI", start());
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Parse Game Data failed", log.ToString());
            Assert.Null(_mainUIData);
        }

        // What the manager handed to the MainUI scene's controller; null if it handed nothing.
        private ALNOVIK.Data _mainUIData;

        /// <summary>
        /// A fresh folder whose tutorial game has been played: a first run, then the profile saved
        /// as the Gameplay scene saves it (GameplayController.saveGame); objects gone again.
        /// </summary>
        private void pastTutorial()
        {
            World.Fresh();
            Assert.Equal("Gameplay", start());
            G.ProfileService.Save();
            PlayerLoop.Reset();
        }

        /// <summary>
        /// Loads "Entrance" with the objects it holds, steps frames until the route is taken and
        /// returns the scene it went to. A MainUI scene gets a controller that keeps its data.
        /// </summary>
        private string start()
        {
            _mainUIData = null;
            using (new SceneWatch().Build("MainUI", () => new GameObject("MainUI").AddComponent<MainUIProbe>().Test = this))
            {
                USceneManager.LoadScene("Entrance");

                Scenes.Sound();
                new GameObject("AdManager").AddComponent<Framework.Ad.AdManager>();
                new GameObject("Entrance").AddComponent<Entrance>();

                Assert.True(PlayerLoop.RunUntil(() => USceneManager.GetActiveScene().name != "Entrance", 600), "no route taken");
            }
            // The remote-config fetch ends on a thread-pool thread: let it end before going on.
            Assert.True(SpinWait.SpinUntil(() => G.AdsService.FetchDataCompleted, 5000), "the remote-config fetch did not end");
            return USceneManager.GetActiveScene().name;
        }

        private class MainUIProbe : ALNOVIK.Controller
        {
            public StartTests Test;

            public override string SceneName()
            {
                return "MainUI";
            }

            public override void OnActive(ALNOVIK.Data data)
            {
                Test._mainUIData = data;
            }
        }
    }
}
