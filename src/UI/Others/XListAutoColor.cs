/*
 * Keeps a list's rows in alternating colors. It subscribes to an XDynamicList's add and remove
 * events, records rows in the order they were added, and recolors every row after each change.
 */
using UnityEngine;

namespace UI.Others
{
    using Presenters;

    using System.Collections.Generic;

    public class XListAutoColor : MonoBehaviour
    {
        [SerializeField]
        private XDynamicList _list;

        /// <summary>
        /// Holds rows in the order they were added, which is the order the colors alternate by.
        /// </summary>
        private List<XListItemColor> _orderedItems = new List<XListItemColor>();

        public void Awake()
        {
            _list.OnItemAdd += add;
            _list.OnItemRemove += remove;
        }

        private void add(object itemLogic, GameObject item)
        {
            _orderedItems.Add(item.GetComponent<XListItemColor>());
            traverse();
        }

        private void remove(object itemLogic, GameObject item)
        {
            // List.Remove drops only the first matching entry. Every row after it shifts up one
            // place, and traverse then recolors them.
            _orderedItems.Remove(item.GetComponent<XListItemColor>());
            traverse();
        }

        private void traverse()
        {
            for (int i = 0, len = _orderedItems.Count; i < len; i++)
            {
                // With a 1-based position, index 0 is odd and index 1 is even. Rows therefore
                // alternate odd, even, odd.
                _orderedItems[i].SetColor((i + 1) % 2 == 0);
            }
        }
    }
}
