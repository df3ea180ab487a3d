// Stand-in for the AssetPath helper (global namespace): asset references kept as Resources paths
// in strings; only the members this project calls.
using System;

public static class AssetPath
{
    /// <summary>Marks a string field as the Resources path of an asset of the given type (an editor aid).</summary>
    public class Attribute : System.Attribute
    {
        public Attribute(Type type)
        {
        }
    }

    /// <summary>Loads the asset at a Resources path; called as AssetPath.Load&lt;T&gt;(path) or path.Load&lt;T&gt;().</summary>
    public static T Load<T>(this string path) where T : UnityEngine.Object
    {
        return UnityEngine.Resources.Load<T>(path);
    }
}
