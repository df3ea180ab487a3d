namespace Battle.Components
{
    /// <summary>
    /// Kind of a ball's effect (EffectData.Type).
    /// </summary>
    public enum EffectType
    {
        Spark,
    }
}
