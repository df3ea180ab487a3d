// Stand-in for UnityEngine's 2D physics (Rigidbody2D, Collider2D and its kinds, Collision2D,
// RaycastHit2D, Physics2D): only the members this project calls. Bodies hold their values; there
// is no simulation, so casts and overlap queries hit nothing.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularDrag { get; set; }
        public float rotation { get; set; }
        public bool freezeRotation { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    // Sent to OnCollisionEnter2D; the stand-in never raises it itself.
    public class Collision2D
    {
        public GameObject gameObject { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; }
        public Vector2 centroid { get; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return default(RaycastHit2D);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return default(RaycastHit2D);
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            return null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return new Collider2D[0];
        }
    }
}
