// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): only the members
// this project calls. MonoBehaviour messages are found by reflection (EngineWorld, EngineMessages).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : null; }
        internal override void SetName(string value) { m_GameObject.name = value; }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null)
                    EngineWorld.RefreshEnabled(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnableSent;   // OnEnable sent and no OnDisable since: active and enabled
        internal bool m_Started;

        // Runs the routine at once up to its first yield; fails, as in Unity, on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (m_Destroyed || !m_GameObject.m_ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineCoroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this))
                routine.Stop();
        }
    }
}
