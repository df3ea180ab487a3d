/*
 * Declares the ad views a network supplies: banners load, show and hide, while interstitials and
 * rewarded ads load, report readiness and then show.
 */
namespace Framework.Ad.Internal.AdFactory
{
    public interface IAdBanner
    {
        void Load(IAdRequest request);

        void Show();

        void Hide();
    }

    public interface IAdInterstitial
    {
        void Load(IAdRequest request);

        bool IsLoaded();

        void Show();
    }

    public interface IIAdRewarded
    {
        void Load(IAdRequest request);

        bool IsLoaded();

        void Show();
    }
}
