// Stand-in for UnityEngine.Rigidbody (3D physics): only the members this project calls. It holds
// its values; there is no simulation, so forces move nothing.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
        }
    }
}
