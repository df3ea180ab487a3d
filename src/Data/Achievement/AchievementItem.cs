using System;
using System.Collections.Generic;

namespace Data.Achievement
{
    /// <summary>
    /// One achievement and its tiers, easiest first: a tier is reached when the unit count is at
    /// least EstUnit, and claiming it pays CoinsReward.
    /// </summary>
    [Serializable]
    public class AchievementItem
    {
        public AchievementID AchievementId;
        public List<SubAchievement> ListSubAchievement;

        [Serializable]
        public class SubAchievement
        {
            public int EstUnit;
            public int CoinsReward;
            public string Note;
        }
    }
}
