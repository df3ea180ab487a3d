// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer,
// TrailRenderer) and Gradient: only the members this project calls. They hold values and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";

        // Each renderer owns its material, made on first use.
        public Material material
        {
            get
            {
                if (_material == null)
                    _material = new Material();
                return _material;
            }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public Gradient colorGradient { get; set; } = new Gradient();

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    // Colours along a line; the stand-in only passes it on.
    public class Gradient
    {
    }
}
