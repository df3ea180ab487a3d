namespace Data.Shop
{
    /// <summary>
    /// How a shop item is had: FREE items are paid for by watching an ad, CONSUMABLE ones through the store.
    /// </summary>
    public enum InAppType
    {
        FREE,
        CONSUMABLE
    }
}
