// Stand-in for UnityEngine.Material: only the members this project calls. It holds its values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }
}
