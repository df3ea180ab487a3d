// Stand-in for UnityEngine.GameObject (Unity engine): only the members this project calls.
// A GameObject is active in the hierarchy when it and all its parents are active; becoming so sends
// Awake (once) and OnEnable to its MonoBehaviours, becoming inactive sends OnDisable and stops
// their coroutines (EngineWorld.RefreshActive).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveInHierarchy;     // the state the messages were last sent for
        internal bool m_IsAsset;               // a loaded prefab: in no scene, never active
        internal int m_Scene;                  // meaningful on root objects

        public GameObject(string name) : this(name, false, typeof(Transform))
        {
            m_ActiveInHierarchy = true;
        }

        // A GameObject that is not yet active in the hierarchy: an asset, or a clone being built.
        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = asset ? 0 : UnityEngine.SceneManagement.SceneManager.CreationHandle;
            EngineWorld.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is stored here, unlike Unity, which throws when the tag is not defined in the
        /// Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            EngineWorld.RefreshActive(this);
        }

        internal bool ComputeActiveInHierarchy()
        {
            if (m_IsAsset || m_Destroyed || !m_ActiveSelf)
                return false;
            Transform p = m_Transform.m_Parent;
            return p == null || p.gameObject.m_ActiveInHierarchy;
        }

        internal int SceneHandle
        {
            get { return m_Transform.root.gameObject.m_Scene; }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return ReplaceTransform(componentType);
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                EngineWorld.Register(mb);
                if (m_ActiveInHierarchy)
                    EngineWorld.Activate(mb);
            }
            return c;
        }

        // Adding a RectTransform replaces the Transform, keeping its values, parent and children.
        private Component ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(m_Transform))
                return m_Transform;
            Transform old = m_Transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = this;
            t.CopyLocalFrom(old);
            t.m_Parent = old.m_Parent;
            if (t.m_Parent != null)
                t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children)
                child.m_Parent = t;
            old.m_Children.Clear();
            old.m_Destroyed = true;
            m_Components[0] = t;
            m_Transform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.m_ActiveInHierarchy)
                return;
            foreach (Component c in go.m_Components)
            {
                if (c is T)
                    result.Add((T)(object)c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.gameObject, includeInactive, result);
        }
    }
}
