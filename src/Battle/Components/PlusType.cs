namespace Battle.Components
{
    /// <summary>
    /// What a PlusEffect shows as collected.
    /// </summary>
    public enum PlusType
    {
        Coin,
        Ball,
    }
}
