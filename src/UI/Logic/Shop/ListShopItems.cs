/*
 * Keeps one ShopItem row per in-app product and decides what a purchase click does. Free items
 * raise OnViewAds, and paid items start an IAPManager purchase by bundle id. When there is no
 * network, a native message is shown instead.
 */
using System;
using Data.Shop;
using UnityEngine;
using Util;

namespace UI.Logic.Shop {
    public class ListShopItems : XDynamicList<ShopItem> {

        public ListShopItems() {

        }

        public event ViewAdsHandler OnViewAds;

        public void FillData(InAppItem[] items) {
            // Rows are added or removed until their count equals items.Length, before each row
            // gets its product.
            ensureItemCount(items.Length, true);

            for (int i = 0, iMax = getItemCount(); i < iMax; i++) {
                getItem(i).InAppItem = items[i];
            }
        }

        protected override ShopItem newItem() {
            ShopItem item = new ShopItem();

            item.OnPurchase += (InAppItem inappItem) => {
                // Free items are never bought here; if no OnViewAds listener is attached, the
                // click does nothing.
                if (inappItem.Type == InAppType.FREE) {
                    if (OnViewAds != null) {
                        OnViewAds();
                    }
                } else {
                    if (Application.internetReachability == NetworkReachability.NotReachable) {
                        NativeHelper.ShowMessage("Shop", "Shop is not available at this time.\nPlease check your connection and try again!", "Ok");
                    } else {
                        IAPManager.Instance.BuyProductID(inappItem.BundleId);
                    }
                }
            };

            return item;
        }

        public delegate void ViewAdsHandler();
    }
}
