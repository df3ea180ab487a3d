/*
 * Describes one in-app purchase: the coins granted, its type, the store bundle id, the price and
 * bonus as strings, and a sprite.
 */
using System;
using UnityEngine;

namespace Data.Shop
{
    [Serializable]
    public class InAppItem
    {
        public int CoinValue;
        public InAppType Type;
        public string BundleId;
        public string CostValue;
        public Sprite Sprite;
        public string BonusValue;
    }
}
