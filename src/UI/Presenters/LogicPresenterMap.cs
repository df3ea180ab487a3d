/*
 * A dictionary from item logic to its presenter that can also destroy every presenter it holds.
 */
using UnityEngine;

namespace UI.Presenters
{
    using System.Collections.Generic;

    public class LogicPresenterMap<L, P> : Dictionary<L, P> where P : MonoBehaviour
    {
        public P GetAndRemove(L key)
        {
            // Using the indexer means a missing key throws KeyNotFoundException before anything is
            // removed.
            var item = this[key];
            this.Remove(key);
            return item;
        }

        public void DestroyAndClear()
        {
            // Destroys each presenter's GameObject first, then empties the map.
            foreach (var presenter in this.Values) {
                GameObjectFactory.Destroy(presenter);
            }
            this.Clear();
        }
    }
}
