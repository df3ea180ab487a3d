using System.Collections;
using UnityEngine;

namespace Cloud
{
    /// <summary>
    /// Hands out requests to the project's backend and runs their waits as coroutines on one
    /// hidden object, so that every callback comes on the main thread, during a frame.
    /// </summary>
    public class CloudController : MonoBehaviour
    {
        private static CloudController _runner;

        public static T getRequest<T>() where T : new()
        {
            return new T();
        }

        internal static void Run(IEnumerator routine)
        {
            // Made on first use and kept across scenes.
            if (_runner == null)
            {
                var runnerObject = new GameObject("CloudController");
                DontDestroyOnLoad(runnerObject);
                _runner = runnerObject.AddComponent<CloudController>();
            }
            _runner.StartCoroutine(routine);
        }
    }
}
