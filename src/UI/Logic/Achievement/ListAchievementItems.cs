/*
 * Keeps one AchievementItem row per achievement record and handles claims. A claim pays the
 * current tier's reward through the profile service, saves the profile, refills every row from the
 * data center and then raises OnClaimAchievement.
 */
using System;
using System.Collections.Generic;

namespace UI.Logic.Achievement {
    public class ListAchievementItems : XDynamicList<AchievementItem> {

        public Action OnClaimAchievement;

        public ListAchievementItems() {
        }

        public void FillData(IList<Data.Achievement.AchievementItem> items) {
            // Exact mode adds or removes rows until the count matches the input, before each row
            // is given its record.
            ensureItemCount(items.Count, true);

            for (int i = 0, iMax = getItemCount(); i < iMax; i++) {
                getItem(i).Item = items[i];
            }
        }

        protected override AchievementItem newItem() {
            AchievementItem item = new AchievementItem();

            item.OnClaim += (Data.Achievement.AchievementItem achievement) => {
                Data.Achievement.AchievementID key = achievement.AchievementId;
                int subIndex = G.ProfileService.GetAchievementUnlockedIndex(key);
                G.ProfileService.ClaimAchievementReward((int)key, subIndex);
                G.ProfileService.Save();
                FillData(G.DataCenter.ListAchievementData);
                if (OnClaimAchievement != null) {
                    OnClaimAchievement();
                }
            };

            return item;
        }
    }
}
