using System.Collections.Generic;
using Data.Collection;
using UnityEngine;

namespace NewScenes.Collection
{
    /// <summary>
    /// The collection's grid of ball cells, one section per ball type (COMMON, RARE, EPIC, LEGEND
    /// in the order of the scroll view's type headers). Cells are made from one prefab.
    /// </summary>
    public class GridCollectionItems : MonoBehaviour
    {
        [SerializeField]
        private CollectionItem _itemPrefab;

        /// <summary>
        /// Parent of each type's cells, indexed by BallType.
        /// </summary>
        [SerializeField]
        private Transform[] _typeParents;

        public List<CollectionItem> Items = new List<CollectionItem>();

        /// <summary>
        /// Makes one cell per ball, in the balls' order, under the section of the ball's type.
        /// The caller fills them.
        /// </summary>
        public void CreateItems(IList<BallData> balls)
        {
            for (int i = 0, count = balls.Count; i < count; i++)
            {
                var item = Instantiate(_itemPrefab);
                item.gameObject.SetActive(true);
                item.transform.SetParent(_typeParents[(int)balls[i].Type], false);
                Items.Add(item);
            }
        }
    }
}
