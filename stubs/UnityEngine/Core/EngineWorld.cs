// Stand-in part of the Unity engine (no Unity API): the live objects, the sending of MonoBehaviour
// messages (found by reflection, private ones and inherited ones too) and the deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineWorld
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_PendingDestroys = new List<Object>();

        internal static void Register(GameObject go) { Objects.Add(go); }
        internal static void Register(MonoBehaviour mb) { Behaviours.Add(mb); }

        // ---- activation -------------------------------------------------------------------

        // Brings the active state of go and its children up to date, then sends the messages.
        internal static void RefreshActive(GameObject go)
        {
            List<GameObject> changed = new List<GameObject>();
            Collect(go, changed);
            foreach (GameObject g in changed)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed || !ReferenceEquals(mb.m_GameObject, g))
                        continue;
                    if (g.m_ActiveInHierarchy)
                        Activate(mb);
                    else
                        Deactivate(mb);
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> changed)
        {
            bool active = go.ComputeActiveInHierarchy();
            if (active == go.m_ActiveInHierarchy)
                return;
            go.m_ActiveInHierarchy = active;
            changed.Add(go);
            foreach (Transform child in go.transform.m_Children)
                Collect(child.gameObject, changed);
        }

        // Awake once, then OnEnable if enabled, while the object stays active.
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_GameObject.m_ActiveInHierarchy)
                return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                EngineMessages.Send(mb, EngineMessages.Of(mb).Awake);
            }
            if (mb.m_Enabled && !mb.m_OnEnableSent && !mb.m_Destroyed && mb.m_GameObject.m_ActiveInHierarchy)
            {
                mb.m_OnEnableSent = true;
                EngineMessages.Send(mb, EngineMessages.Of(mb).OnEnable);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = false;
                EngineMessages.Send(mb, EngineMessages.Of(mb).OnDisable);
            }
            EngineCoroutines.StopAll(mb);
        }

        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.m_ActiveInHierarchy)
                return;
            if (mb.m_Enabled)
                Activate(mb);
            else if (mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = false;
                EngineMessages.Send(mb, EngineMessages.Of(mb).OnDisable);
            }
        }

        // ---- destroy ----------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj == null)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            s_PendingDestroys.Add(obj);
        }

        // Called at the end of each frame: destroys what was asked for, including what OnDestroy asks for.
        internal static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100 && s_PendingDestroys.Count > 0; guard++)
            {
                Object[] due = s_PendingDestroys.ToArray();
                s_PendingDestroys.Clear();
                foreach (Object o in due)
                    DestroyNow(o);
            }
            Objects.RemoveAll(o => o.m_Destroyed);
            Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            MonoBehaviour mb = obj as MonoBehaviour;
            if (mb != null)
                SendDestroyMessages(mb);
            Component c = obj as Component;
            if (c != null && c.m_GameObject != null)
                c.m_GameObject.m_Components.Remove(c);
            obj.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Flatten(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        SendDestroyMessages(mb);
                }
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null)
                parent.m_Children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.m_ActiveInHierarchy = false;
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                    c.m_Destroyed = true;
            }
        }

        private static void Flatten(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
                Flatten(child.gameObject, all);
        }

        private static void SendDestroyMessages(MonoBehaviour mb)
        {
            if (mb.m_Destroyed)
                return;
            if (mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = false;
                EngineMessages.Send(mb, EngineMessages.Of(mb).OnDisable);
            }
            EngineCoroutines.StopAll(mb);
            if (mb.m_Awoken)
                EngineMessages.Send(mb, EngineMessages.Of(mb).OnDestroy);
            EngineCoroutines.StopAll(mb);
        }

        // Root objects of a scene (assets excluded), in creation order.
        internal static List<GameObject> Roots(Func<int, bool> inScene)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Objects)
            {
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.m_Parent == null && inScene(go.m_Scene))
                    roots.Add(go);
            }
            return roots;
        }

        // PlayerLoop.Reset: every object is destroyed (with its OnDisable/OnDestroy) and forgotten.
        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                    DestroyNow(go);
            }
            foreach (GameObject go in Objects.ToArray())
                DestroyNow(go);
            Objects.Clear();
            Behaviours.Clear();
            s_PendingDestroys.Clear();
        }

        // ---- frame phases -----------------------------------------------------------------

        internal static void RunStart()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_OnEnableSent && !mb.m_Started)
                {
                    mb.m_Started = true;
                    EngineMessages.Send(mb, EngineMessages.Of(mb).Start);
                }
            }
        }

        internal static void RunUpdate(bool late)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_OnEnableSent && mb.m_Started)
                {
                    EngineMessages m = EngineMessages.Of(mb);
                    EngineMessages.Send(mb, late ? m.LateUpdate : m.Update);
                }
            }
        }
    }

    // The message methods of a MonoBehaviour type: the most derived method of that name with no
    // parameters, of any visibility.
    internal sealed class EngineMessages
    {
        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;

        private static readonly Dictionary<Type, EngineMessages> s_Cache = new Dictionary<Type, EngineMessages>();

        internal static EngineMessages Of(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            EngineMessages m;
            if (!s_Cache.TryGetValue(type, out m))
            {
                m = new EngineMessages
                {
                    Awake = Find(type, "Awake"),
                    OnEnable = Find(type, "OnEnable"),
                    Start = Find(type, "Start"),
                    Update = Find(type, "Update"),
                    LateUpdate = Find(type, "LateUpdate"),
                    OnDisable = Find(type, "OnDisable"),
                    OnDestroy = Find(type, "OnDestroy"),
                };
                s_Cache[type] = m;
            }
            return m;
        }

        private static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        // An exception is logged and the frame goes on, as in Unity. A Start that returns an
        // IEnumerator runs as a coroutine.
        internal static void Send(MonoBehaviour mb, MethodInfo method)
        {
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(mb, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && method.Name == "Start")
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
