// Stand-in for UnityEngine.Animator: only the members this project calls. It holds its
// parameters and plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }
    }
}
