/*
 * Creates and destroys presenter objects for the list classes. Create clones a prefab and
 * activates the clone, so prefabs may be stored inactive. Destroy removes the presenter's whole
 * GameObject.
 */
using UnityEngine;

namespace UI.Presenters
{
    internal static class GameObjectFactory
    {
        internal static P Create<P> (P presenterPrefab) where P : MonoBehaviour
        {
            var presenter = Object.Instantiate(presenterPrefab);
            presenter.gameObject.SetActive(true);
            return presenter;
        }

        internal static void Destroy<P> (P presenter) where P : MonoBehaviour
        {
            Object.Destroy(presenter.gameObject);
        }
    }
}
