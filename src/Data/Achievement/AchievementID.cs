namespace Data.Achievement
{
    /// <summary>
    /// The int value is the index of the achievement in DataCenter.ListAchievementData and the Id
    /// stored in the profile, so the order must not change.
    /// </summary>
    public enum AchievementID
    {
        WELCOME_ON_BOARD,
        BLOCK_MINATOR,
        SHOOTING_STARS,
        STRONG_FINGER,
        OOPS,
        COMMERCIAL_BREAK,
        ALL_THIS_TIME,
    }
}
