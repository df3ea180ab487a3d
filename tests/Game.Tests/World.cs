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
    /// A fresh world for a test: an empty save folder, no objects, the clock at zero.
    /// </summary>
    public static class World
    {
        // The game's save paths (C.DataPaths) are fixed when first read, so the process keeps one
        // save folder and each test empties it.
        private static readonly string s_Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        public static string Fresh()
        {
            PlayerLoop.Reset();
            if (Directory.Exists(s_Dir))
                Directory.Delete(s_Dir, true);
            Directory.CreateDirectory(s_Dir);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", s_Dir);
            return s_Dir;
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
