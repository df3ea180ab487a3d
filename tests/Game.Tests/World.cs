using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (G, singletons, the frame loop): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh world for a test: its own save folder, no objects, the clock at zero.
    /// </summary>
    public static class World
    {
        public static string Fresh()
        {
            PlayerLoop.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
            // The game's save files (Data.C.DataPaths) are found once, in the folder of the first
            // test that used them: a fresh world has none of them.
            foreach (string file in new[] { Data.C.DataPaths.Profile, Data.C.DataPaths.GameData, Data.C.DataPaths.MatchSession,
                         Data.C.DataPaths.GachaSession, Data.C.DataPaths.GameItem, Data.C.DataPaths.IAPItem, Data.C.DataPaths.CloudProfile })
                File.Delete(file);
            return dir;
        }

        /// <summary>
        /// Runs a coroutine on the frame loop until it ends.
        /// </summary>
        public static void Run(IEnumerator routine, int maxFrames = 10000)
        {
            bool done = false;
            var runner = new GameObject("test runner").AddComponent<Runner>();
            runner.StartCoroutine(wrap(routine, () => done = true));
            Assert.True(PlayerLoop.RunUntil(() => done, maxFrames), "the coroutine did not end");
            UnityEngine.Object.Destroy(runner.gameObject);
        }

        /// <summary>
        /// A fresh world with the game's data and services loaded, as the start leaves them.
        /// </summary>
        public static void FreshWithData()
        {
            Fresh();
            Run(G.Init());
        }

        private static IEnumerator wrap(IEnumerator routine, Action done)
        {
            yield return routine;
            done();
        }

        private class Runner : MonoBehaviour
        {
        }
    }
}
