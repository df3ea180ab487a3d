/*
 * Presents one shop bundle. AcceptLogic hands each matching field of the item logic to its own
 * presenter: the bundle image, coin, cost and bonus labels, purchase button, tag, and the purchase
 * and watch images. Every public field must be assigned in the inspector, or the call to it fails.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Presenters.Shop
{
    using Logic.Shop;
    using Presenters;

    public class ShopItem : MonoBehaviour, IAcceptLogic<Logic.Shop.ShopItem>
    {
        public XImage BundleImage;
        public XLabel CoinValue;
        public XLabel CostValue;
        public XLabel BonusValue;
        public XButton PurchaseBtn;
        public XImage Tag;

        public XImage PurchaseImage;
        public XImage WatchImage;

        public void AcceptLogic(Logic.Shop.ShopItem logic)
        {
            BundleImage.AcceptLogic(logic.BundleImage);
            CoinValue.AcceptLogic(logic.CoinValue);
            CostValue.AcceptLogic(logic.CostValue);
            BonusValue.AcceptLogic(logic.BonusValue);
            PurchaseBtn.AcceptLogic(logic.PurchaseBtn);
            Tag.AcceptLogic(logic.Tag);
            PurchaseImage.AcceptLogic(logic.PurchaseImage);
            WatchImage.AcceptLogic(logic.WatchImage);
        }
    }
}
