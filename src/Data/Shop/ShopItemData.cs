using UnityEngine;

namespace Data.Shop
{
    /// <summary>
    /// The shop's packs, in shop order: the ShopData/ShopItemData resource (C.ResPaths.ShopDataPath).
    /// </summary>
    public class ShopItemData : ScriptableObject
    {
        public InAppItem[] ListIAPItem;
    }
}
