// Stand-in for UnityEngine.Sprite: only the members this project calls. A placeholder sprite has
// no picture; its bounds are one unit square so size ratios between sprites stay 1.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; } = new Bounds { size = new Vector3(1f, 1f, 0f) };
    }
}
