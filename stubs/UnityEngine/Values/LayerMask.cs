// Stand-in for UnityEngine.LayerMask: only the members this project calls. The stand-in has no
// project layer settings, so only Unity's built-in layers have a number; other names give -1.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> BuiltinLayers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && BuiltinLayers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
