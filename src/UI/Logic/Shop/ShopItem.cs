/*
 * Maps one in-app product onto the row's image, labels, tag and purchase button, and raises
 * OnPurchase with that product when the button is clicked. Products with a positive coin value get
 * a blue button, the cost label and an optional bonus tag. Other products show FREE, a green
 * button and the watch icon in place of the cost.
 */
using UnityEngine;
using Data.Shop;

namespace UI.Logic.Shop {
    public class ShopItem {
        private InAppItem _inAppItem;

        public readonly XImage BundleImage = new XImage();
        public readonly XLabel CoinValue = new XLabel();
        public readonly XLabel CostValue = new XLabel();
        public readonly XLabel BonusValue = new XLabel();
        public readonly XButton PurchaseBtn = new XButton();
        public readonly XImage PurchaseImage = new XImage();
        public readonly XImage Tag = new XImage();
        public readonly XImage WatchImage = new XImage();

        public ShopItem() {
            PurchaseBtn.OnClick += (XButton target) => {
                if (OnPurchase != null) {
                    OnPurchase(_inAppItem);
                }
            };
        }

        public event PurchaseItem OnPurchase;

        /// <summary>
        /// Setting this property is what refreshes the row's views.
        /// </summary>
        public InAppItem InAppItem {
            set {
                _inAppItem = value;
                fillData();
            }
            get {
                return _inAppItem;
            }
        }

        private void fillData() {
            BundleImage.Sprite = _inAppItem.Sprite;
            if (_inAppItem.CoinValue > 0) {
                // N0 formats with group separators and no decimals, e.g. 12000 becomes 12,000
                // under an English culture.
                CoinValue.Value = _inAppItem.CoinValue.ToString("N0");
                // An empty bonus string hides the tag and leaves the previous bonus text
                // unchanged.
                if (_inAppItem.BonusValue.Equals(string.Empty))
                    Tag.Active = false;
                else {
                    BonusValue.Value = _inAppItem.BonusValue;
                    Tag.Active = true;
                }
                PurchaseImage.Color = getColorFromHex("#4096ed");
                WatchImage.Active = false;
                CostValue.Active = true;
            } else {
                CoinValue.Value = "FREE";
                Tag.Active = false;
                PurchaseImage.Color = getColorFromHex("#6cb029");
                WatchImage.Active = true;
                CostValue.Active = false;
            }
            // The cost text is written in both branches, even when the cost label is hidden.
            CostValue.Value = _inAppItem.CostValue;
        }

        string convertNumberToMoney(int number) {
            string moneyString = number.ToString();
            return moneyString;
        }

        Color getColorFromHex(string hex)
        {
            Color newCol;
            newCol = new Color();
            ColorUtility.TryParseHtmlString(hex, out newCol);
            return newCol;
        }

        public delegate void PurchaseItem(InAppItem item);
    }
}
