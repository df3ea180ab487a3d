using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UScene = UnityEngine.SceneManagement.Scene;
using USceneManager = UnityEngine.SceneManagement.SceneManager;

namespace ALNOVIK
{
    /// <summary>
    /// Opens scenes and stacked views by scene name and drives their controllers.
    /// Opening calls OnActive(data), OnShown() and data.OnShown(controller). Close calls OnHidden()
    /// and data.OnHidden(controller) on the top view, unloads it, and at the next frame gives
    /// OnFocus(true) to the view that is on top again; OnShown is not repeated on it.
    /// </summary>
    public static class SceneManager
    {
        private class Entry
        {
            public string Name;
            public SceneType Type;
            public Data Data;
            public UScene Scene;
            public Controller Controller;
        }

        /// <summary>
        /// Runs the deferred OnFocus; it lives on a DontDestroyOnLoad object.
        /// </summary>
        private class Runner : MonoBehaviour
        {
        }

        // The shield and the fades are rendering: these values are only held.
        public static Color ShieldColor { get; set; }
        public static float SceneFadeTime { get; set; }
        public static float SceneAnimationTime { get; set; }

        public static string TabSceneName { get; set; }
        public static string LoadingSceneName { get; set; }

        // [0] is the current scene, then the views in the order they opened.
        private static readonly List<Entry> _stack = new List<Entry>();
        private static readonly List<Entry> _pending = new List<Entry>();
        private static Entry _tab;
        private static Entry _loading;
        private static bool _tabShown;
        private static Entry _focusTarget;
        private static bool _focusPending;
        private static Runner _runner;

        /// <summary>
        /// Does nothing: audio is not rebuilt when scenes change, so there is no listener to add.
        /// </summary>
        public static void AddAudioListener()
        {
        }

        public static void Tab(bool show)
        {
            runner();
            _tabShown = show;
            if (show)
            {
                if (_tab == null && !isPending(SceneType.TAB))
                {
                    load(TabSceneName, SceneType.TAB, null, LoadSceneMode.Additive);
                }
            }
            else if (_tab != null)
            {
                hide(_tab, false);
                unload(_tab);
                _tab = null;
            }
        }

        /// <summary>
        /// Loading(true) shows the loading scene; the next Scene hides it once it is in.
        /// </summary>
        public static void Loading(bool show)
        {
            runner();
            if (show)
            {
                if (_loading == null && !isPending(SceneType.LOADING))
                {
                    load(LoadingSceneName, SceneType.LOADING, null, LoadSceneMode.Additive);
                }
            }
            else if (_loading != null)
            {
                hide(_loading, false);
                unload(_loading);
                _loading = null;
            }
        }

        /// <summary>
        /// Replaces the scene and every view (LoadSceneMode.Single). The controllers that go get
        /// OnHidden, top first; their data's OnHidden (a close's result) is not called.
        /// </summary>
        public static void Scene(string sceneName, bool animation, Data data = null)
        {
            runner();
            for (int i = _stack.Count - 1; i >= 0; i--)
            {
                hide(_stack[i], false);
            }
            _stack.Clear();
            if (_tab != null)
            {
                hide(_tab, false);
                _tab = null;
            }
            load(sceneName, SceneType.SCENE, data, LoadSceneMode.Single);
        }

        /// <summary>
        /// Opens a view above the current one (loaded additively).
        /// </summary>
        public static void View(string sceneName, bool fullScreen = false, bool animation = true, Data data = null)
        {
            load(sceneName, fullScreen ? SceneType.VIEW_FULL_SCREEN : SceneType.VIEW, data, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Closes the top view. Close(false) is for a view that has already faded itself out.
        /// </summary>
        public static void Close(bool animation = true)
        {
            runner();
            if (_stack.Count < 2)
            {
                Debug.Log("[ALNOVIK] Close: no view is open.");
                return;
            }

            var top = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            // Chosen before the callbacks, which may close more views or open new ones.
            _focusTarget = _stack[_stack.Count - 1];
            hide(top, true);
            unload(top);

            if (!_focusPending)
            {
                _focusPending = true;
                _runner.StartCoroutine(focusLater());
            }
        }

        /// <summary>
        /// Takes a controller that was already in the first scene (none was requested) as the
        /// current scene, as if it had been opened with no data.
        /// </summary>
        internal static void Adopt(Controller controller)
        {
            runner();
            if (_stack.Count > 0 || isPending(SceneType.SCENE) || isKnown(controller))
            {
                return;
            }

            var entry = new Entry { Name = controller.SceneName(), Type = SceneType.SCENE, Controller = controller };
            _stack.Add(entry);
            show(entry);
        }

        private static IEnumerator focusLater()
        {
            yield return null;
            _focusPending = false;
            var target = _focusTarget;
            _focusTarget = null;
            // Only if nothing has covered it since.
            if (target != null && target.Controller != null && _stack.Count > 0 && _stack[_stack.Count - 1] == target
                && !isPending(SceneType.VIEW) && !isPending(SceneType.VIEW_FULL_SCREEN))
            {
                target.Controller.OnFocus(true);
            }
        }

        private static void load(string sceneName, SceneType type, Data data, LoadSceneMode mode)
        {
            runner();
            _pending.Add(new Entry { Name = sceneName, Type = type, Data = data });
            // Subscribed again so that this handler runs after the ones already there.
            USceneManager.sceneLoaded -= onSceneLoaded;
            USceneManager.sceneLoaded += onSceneLoaded;
            USceneManager.LoadScene(sceneName, mode);
        }

        private static void onSceneLoaded(UScene scene, LoadSceneMode mode)
        {
            int index = _pending.FindIndex(p => p.Name == scene.name);
            if (index < 0)
            {
                return;
            }

            var entry = _pending[index];
            _pending.RemoveAt(index);
            entry.Scene = scene;
            entry.Controller = findController(scene);

            if (entry.Type == SceneType.TAB)
            {
                _tab = entry;
            }
            else if (entry.Type == SceneType.LOADING)
            {
                _loading = entry;
            }
            else
            {
                _stack.Add(entry);
            }
            show(entry);

            if (entry.Type == SceneType.SCENE)
            {
                Loading(false);
                if (_tabShown)
                {
                    Tab(true);
                }
            }
        }

        private static Controller findController(UScene scene)
        {
            foreach (var root in scene.GetRootGameObjects())
            {
                var controller = root.GetComponent<Controller>();
                if (controller != null)
                {
                    return controller;
                }
            }
            Debug.Log("[ALNOVIK] Scene '" + scene.name + "' holds no Controller: nothing to show.");
            return null;
        }

        private static void show(Entry entry)
        {
            if (entry.Controller == null)
            {
                return;
            }
            entry.Controller.OnActive(entry.Data);
            entry.Controller.OnShown();
            if (entry.Data != null && entry.Data.OnShown != null)
            {
                entry.Data.OnShown(entry.Controller);
            }
        }

        private static void hide(Entry entry, bool withData)
        {
            // A controller already destroyed with its scene still gets the call.
            if (ReferenceEquals(entry.Controller, null))
            {
                return;
            }
            entry.Controller.OnHidden();
            if (withData && entry.Data != null && entry.Data.OnHidden != null)
            {
                entry.Data.OnHidden(entry.Controller);
            }
        }

        private static void unload(Entry entry)
        {
            if (entry.Scene.isLoaded)
            {
                USceneManager.UnloadSceneAsync(entry.Scene);
            }
        }

        private static bool isPending(SceneType type)
        {
            return _pending.Exists(p => p.Type == type);
        }

        private static bool isKnown(Controller controller)
        {
            if (_tab != null && _tab.Controller == controller || _loading != null && _loading.Controller == controller)
            {
                return true;
            }
            return _stack.Exists(e => e.Controller == controller);
        }

        /// <summary>
        /// The runner is made on first use. When it is gone, every object was destroyed (a fresh
        /// start), so the stack is stale and is dropped.
        /// </summary>
        private static Runner runner()
        {
            if (_runner == null)
            {
                _stack.Clear();
                _pending.Clear();
                _tab = null;
                _loading = null;
                _tabShown = false;
                _focusTarget = null;
                _focusPending = false;
                var go = new GameObject("ALNOVIK.SceneManager");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            return _runner;
        }
    }
}
