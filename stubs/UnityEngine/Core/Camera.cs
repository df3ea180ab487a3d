// Stand-in for UnityEngine.Camera (Unity engine): only the members this project calls. It draws
// nothing; the point conversions are those of an orthographic camera looking down +z from its
// position, over a Screen.width x Screen.height screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; } = 5f;

        // The first enabled camera on an active object tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineWorld.Objects)
                {
                    if (go.m_Destroyed || !go.m_ActiveInHierarchy || go.tag != "MainCamera")
                        continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        private float HalfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / (2f * HalfWidth) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float vx = position.x / Screen.width - 0.5f;
            float vy = position.y / Screen.height - 0.5f;
            return new Vector3(c.x + vx * 2f * HalfWidth, c.y + vy * 2f * orthographicSize, c.z + position.z);
        }
    }
}
