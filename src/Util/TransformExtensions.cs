using UnityEngine;

namespace Util
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Makes child a child of parent, keeping the child's local position, rotation and scale.
        /// </summary>
        public static void AddChildByObject(this Transform parent, GameObject child)
        {
            child.transform.SetParent(parent, false);
        }
    }
}
