// Stand-in for UnityEngine.Material: only the members this project calls. It holds its values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }
}
