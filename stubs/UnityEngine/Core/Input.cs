// Stand-in for UnityEngine.Input, Touch and TouchPhase (Unity engine): only the members this
// project calls. There is no input device: no touch, no mouse button, ever.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch GetTouch(int index) { return default(Touch); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
