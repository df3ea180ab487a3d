// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer,
// TrailRenderer) and Gradient: only the members this project calls. They hold values and draw nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        // A clone shares the original's material until it asks for its own, as in Unity.
        [NonSerialized]
        private bool _ownsMaterial;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";

        // The renderer's own material, made (or copied from a shared one) on first use.
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    _material = _material == null ? new Material() : new Material(_material);
                    _ownsMaterial = true;
                }
                return _material;
            }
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
