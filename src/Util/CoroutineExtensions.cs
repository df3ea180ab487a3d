using System.Collections;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Starts a coroutine on a MonoBehaviour and hands back a handle: yield its .coroutine to wait
    /// for the end. The typed form also keeps the last value of type T that the routine yielded,
    /// in .Value; such values are not passed on to the engine.
    /// </summary>
    public static class CoroutineExtensions
    {
        public class Handle
        {
            public Coroutine coroutine;
        }

        public class Handle<T> : Handle
        {
            public T Value;
        }

        public static Handle StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            return new Handle { coroutine = owner.StartCoroutine(routine) };
        }

        public static Handle<T> StartCoroutine<T>(MonoBehaviour owner, IEnumerator routine)
        {
            var handle = new Handle<T>();
            handle.coroutine = owner.StartCoroutine(run(handle, routine));
            return handle;
        }

        private static IEnumerator run<T>(Handle<T> handle, IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is T)
                {
                    handle.Value = (T)routine.Current;
                }
                else
                {
                    yield return routine.Current;
                }
            }
        }
    }
}
