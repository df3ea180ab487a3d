// Stand-in only (not Unity API): the frame loop that the host and the tests step, since there is
// no engine to run it.
using System;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // Raised once at the end of each frame, after the end-of-frame coroutines and before the
        // objects destroyed during the frame are removed.
        public static event Action FrameEnded;

        internal static bool InFrame { get; private set; }

        // One frame: Time advances; Start of the newly enabled behaviours, Update, coroutines,
        // LateUpdate, WaitForEndOfFrame coroutines, FrameEnded, then pending Destroy calls.
        public static void Step(float deltaTime = 1f / 60f)
        {
            InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                EngineWorld.RunStart();
                EngineWorld.RunUpdate(false);
                EngineCoroutines.RunAfterUpdate();
                EngineWorld.RunUpdate(true);
                EngineCoroutines.RunEndOfFrame();
                Action frameEnded = FrameEnded;
                if (frameEnded != null)
                    frameEnded();
                EngineWorld.ProcessDestroys();
            }
            finally
            {
                InFrame = false;
            }
        }

        // Steps frames until done() is true (checked before each frame); false if maxFrames ran out.
        public static bool RunUntil(Func<bool> done, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                    return true;
                Step(deltaTime);
            }
            return done();
        }

        // For tests: destroys every object (OnDisable/OnDestroy are sent), drops the coroutines,
        // unloads every scene, sets Time back to 0 and forgets the loaded resources and the
        // PlayerPrefs read from disk (they are read again on next use).
        public static void Reset()
        {
            EngineWorld.Reset();
            EngineCoroutines.Clear();
            UnityEngine.SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
        }
    }
}
