namespace Framework.Ad.Internal.AdFactory
{
    /// <summary>
    /// Ad networks named by the mediation config's ad_host. Only Admob has ads built here.
    /// </summary>
    public enum IAdType
    {
        Admob,
        Facebook,
        Vungle,
        AdColony,
        Applovin,
        Invalid
    }

    public enum IAdSize
    {
        SmartBanner
    }

    public enum IAdPosition
    {
        Bottom
    }
}
