using System.Collections.Generic;
using UnityEngine;

namespace Data.Achievement
{
    /// <summary>
    /// Asset loaded from Resources at C.ResPaths.AchievementDataPath; entry i has AchievementId i.
    /// </summary>
    public class ListAchievementData : ScriptableObject
    {
        public List<AchievementItem> ListAchievement;
    }
}
