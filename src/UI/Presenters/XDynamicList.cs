/*
 * The non-generic base of the dynamic list presenters. It exposes add and remove events that carry
 * the item logic and its GameObject, so helpers such as XListAutoColor can subscribe without
 * knowing the item types.
 */
using UnityEngine;

namespace UI.Presenters
{
    public abstract class XDynamicList : MonoBehaviour
    {
        #region events
        public delegate void ItemHandler(object itemLogic, GameObject item);

        public event ItemHandler OnItemAdd;

        public event ItemHandler OnItemRemove;
        #endregion

        protected void notifyItemAdded(object itemLogic, GameObject item)
        {
            if (OnItemAdd != null) { OnItemAdd(itemLogic, item); }
        }

        protected void notifyItemRemoved(object itemLogic, GameObject item)
        {
            if (OnItemRemove != null) { OnItemRemove(itemLogic, item); }
        }

        /// <summary>
        /// Each subclass supplies the Transform that holds the item objects.
        /// </summary>
        public abstract Transform ItemsParent { get; }
    }
}
