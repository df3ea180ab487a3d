namespace Data.Collection
{
    /// <summary>
    /// Ball rarity. COMMON to LEGEND are cast from the gacha's weight index, so the order matters.
    /// </summary>
    public enum BallType
    {
        COMMON,
        RARE,
        EPIC,
        LEGEND,
        LITE,
    }
}
