// Stand-in for UnityEngine.Object (Unity engine): only the members this project calls.
// As in Unity, Destroy takes effect at the end of the frame, and from then on the object compares
// equal to null (== null, implicit bool) although the C# reference is still there.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public static void Destroy(Object obj)
        {
            EngineWorld.ScheduleDestroy(obj);
        }

        // Only root GameObjects (or components on them) are kept, as in Unity.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = UnityEngine.SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineCloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineCloner.Instantiate(original, parent);
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_Destroyed = false;
            return copy;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
