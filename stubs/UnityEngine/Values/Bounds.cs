// Stand-in for UnityEngine.Bounds: only the members this project calls.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 size;
    }
}
