namespace Battle.Components
{
    /// <summary>
    /// What a ball's effect plays on (EffectData.Target).
    /// </summary>
    public enum EffectTarget
    {
        Block,
    }
}
