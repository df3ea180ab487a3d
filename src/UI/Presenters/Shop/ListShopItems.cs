/*
 * Lists shop items with a ShopItem presenter for each one. It also relays the logic's view-ads
 * request through its own OnViewAds event.
 */
namespace UI.Presenters.Shop
{
    using Logic.Shop;

    public class ListShopItems : XDynamicList<Logic.Shop.ShopItem, ShopItem>, IAcceptLogic<Logic.Shop.ListShopItems>
    {
        public delegate void ViewAds();
        public event ViewAds OnViewAds;
        public void AcceptLogic(Logic.Shop.ListShopItems logic)
        {
            acceptListLogic(logic);
            // Subscribes before PresenterReady, so a request raised during setup is not missed.
            logic.OnViewAds += onLogicViewAds;
            logic.PresenterReady();
        }

        private void onLogicViewAds()
        {
            if (OnViewAds != null) { OnViewAds(); }
        }
    }
}
