// Stand-in for UnityEngine.SceneManagement (Unity engine): only the members this project and its
// scene manager use. Scenes are not stored as files here: loading a scene by any name makes a new
// empty scene, which gets only what a sceneLoaded handler creates while it runs.
// Loading and unloading are SYNCHRONOUS: LoadScene does the whole load (old objects destroyed for
// Single, the scene made active for Single, sceneLoaded raised) before it returns, and
// UnloadSceneAsync returns an AsyncOperation that is already done.
// A new GameObject belongs to the scene being loaded while sceneLoaded runs, otherwise to the
// active scene (or to no scene, before any load; such objects go on the next Single load).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public string name
        {
            get
            {
                SceneManager.SceneInfo info = SceneManager.Find(m_Handle);
                return info != null ? info.Name : null;
            }
        }

        public bool isLoaded
        {
            get { return SceneManager.Find(m_Handle) != null; }
        }

        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return EngineWorld.Roots(h => h == handle).ToArray();
        }

        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            internal int Handle;
            internal string Name;
        }

        internal const int DontDestroyOnLoadHandle = -1;
        private static readonly SceneInfo s_DontDestroyOnLoad = new SceneInfo { Handle = DontDestroyOnLoadHandle, Name = "DontDestroyOnLoad" };
        private static readonly List<SceneInfo> s_Loaded = new List<SceneInfo>();
        private static int s_NextHandle = 1;
        private static int s_Active;
        private static int s_Loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static int CreationHandle
        {
            get { return s_Loading != 0 ? s_Loading : s_Active; }
        }

        internal static SceneInfo Find(int handle)
        {
            if (handle == DontDestroyOnLoadHandle)
                return s_DontDestroyOnLoad;
            return s_Loaded.Find(s => s.Handle == handle);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineWorld.Roots(h => h != DontDestroyOnLoadHandle))
                    EngineWorld.DestroyNow(go);
                s_Loaded.Clear();
                s_Active = 0;
            }
            SceneInfo info = new SceneInfo { Handle = s_NextHandle++, Name = sceneName };
            s_Loaded.Add(info);
            if (mode == LoadSceneMode.Single || s_Active == 0)
                s_Active = info.Handle;
            if (mode == LoadSceneMode.Single)
                Time.s_LevelLoadTime = Time.s_Time;

            int previous = s_Loading;
            s_Loading = info.Handle;
            try
            {
                UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
                if (handlers == null)
                    return;
                foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler(new Scene(info.Handle), mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            finally
            {
                s_Loading = previous;
            }
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneInfo info = s_Loaded.Find(s => s.Handle == scene.m_Handle);
            if (info == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            foreach (GameObject go in EngineWorld.Roots(h => h == info.Handle))
                EngineWorld.DestroyNow(go);
            s_Loaded.Remove(info);
            if (s_Active == info.Handle)
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0].Handle : 0;
            return new AsyncOperation { m_IsDone = true };
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Active = 0;
            s_Loading = 0;
        }
    }
}
