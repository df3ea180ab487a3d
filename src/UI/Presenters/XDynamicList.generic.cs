/*
 * Connects a list logic to presenters. acceptListLogic clears any rows it shows and gives the
 * logic its adder and remover. Each added item logic gets a presenter from the hook or from a
 * prefab clone, receives the logic, is parented under the items parent, and is recorded in the
 * map. Subclasses can override hooks to supply, recycle or react to items.
 */
using UnityEngine;

namespace UI.Presenters
{
    using Logic;

    public abstract class XDynamicList<L, P> : XDynamicList where P : MonoBehaviour, IAcceptLogic<L>
    {
        [SerializeField]
        private Transform _itemsParent;
        [SerializeField]
        private P _itemPrefab;
        protected LogicPresenterMap<L, P> _map = new LogicPresenterMap<L, P>();

        public override Transform ItemsParent
        {
            get { return _itemsParent; }
        }

        protected void acceptListLogic(XDynamicList<L> logic)
        {
            // Clearing first means rebinding to another logic destroys the previous rows and
            // raises a remove event for each one.
            clear();
            logic.ItemAdder = addItem;
            logic.ItemRemover = removeItem;
        }

        protected virtual P getItemPrefab(L itemLogic)
        {
            return _itemPrefab;
        }

        protected virtual void afterAddItem(L itemLogic, P item)
        {
        }

        protected virtual P handleAddItem(L itemLogic)
        {
            return null;
        }

        protected virtual bool handleRemoveItem(L itemLogic, P item)
        {
            return false;
        }

        private void addItem(L itemLogic)
        {
            // A subclass can return its own presenter here; returning null falls back to cloning
            // the prefab.
            var item = handleAddItem(itemLogic);
            if (item == null)
            {
                item = GameObjectFactory.Create(getItemPrefab(itemLogic));
            }
            item.AcceptLogic(itemLogic);
            // Passing false keeps the local position, rotation and scale instead of preserving
            // world placement.
            item.transform.SetParent(_itemsParent, false);
            // Dictionary.Add throws if the same item logic is added twice.
            _map.Add(itemLogic, item);
            notifyItemAdded(itemLogic, item.gameObject);
            afterAddItem(itemLogic, item);
        }

        private void removeItem(L itemLogic)
        {
            var item = _map.GetAndRemove(itemLogic);
            // Returning true from handleRemoveItem means the subclass took the item and it is not
            // destroyed here.
            if (!handleRemoveItem(itemLogic, item))
            {
                GameObjectFactory.Destroy(item);
            }
            afterRemoveItem(itemLogic);
            // Listeners receive the item after it has left the map and has been destroyed or
            // handed back.
            notifyItemRemoved(itemLogic, item.gameObject);

        }
        protected virtual void afterRemoveItem(L itemLogic)
        {

        }
        private void clear()
        {
            // Remove events are raised for every row before any row is destroyed, so listeners can
            // still reach each GameObject.
            foreach (var item in _map.Keys) {
                notifyItemRemoved(item, _map[item].gameObject);
            }
            _map.DestroyAndClear();
            afterClear();
        }

        protected virtual void afterClear()
        {
        }
    }
}
