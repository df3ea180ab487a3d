/*
 * Turns one achievement record and the profile's progress on it into label, progress bar and claim
 * button values. It reports the unlocked tier index and a claim state through events. Setting Item
 * refills everything, and a click on the claim button raises OnClaim with the current record. The
 * first time a tier becomes claimable, a tracking event is sent and a PlayerPrefs flag stops it
 * from being sent again.
 */
using Data.Achievement;
using UnityEngine;

namespace UI.Logic.Achievement {
    public class AchievementItem {
        private Data.Achievement.AchievementItem _item;

        public readonly XLabel Name = new XLabel();
        public readonly XLabel Reward = new XLabel();
        public readonly XLabel ProcessText = new XLabel();
        public readonly XProcessbar Processbar = new XProcessbar();
        public readonly XButton ClaimBtn = new XButton();

        public AchievementItem() {
            // The handler is subscribed in the constructor, so the button always forwards clicks.
            // Nothing happens until some listener subscribes to OnClaim.
            ClaimBtn.OnClick += (XButton target) => {
                if (OnClaim != null) {
                    OnClaim(Item);
                }
            };
        }

        public event ClaimAchievement OnClaim;
        public event UnlockIndexHandler OnSetUnlockedIndex;
        public event AchievementStateHandler OnSetAchievementState;

        /// <summary>
        /// Setting this property refreshes every view value at once. Reading it never refreshes
        /// anything.
        /// </summary>
        public Data.Achievement.AchievementItem Item {
            set {
                _item = value;
                fillData();
            }
            get {
                return _item;
            }
        }

        private void fillData() {
            int value = G.ProfileService.GetAchievementUnit(Item.AchievementId);
            int unlockedSubAchievementIndex = G.ProfileService.GetAchievementUnlockedIndex(Item.AchievementId);
            // The item counts as maxed when the unlocked index is the last tier: with 3 tiers,
            // index 2.
            bool isMaxed = unlockedSubAchievementIndex == Item.ListSubAchievement.Count - 1;
            // Shows the next tier, clamped to the valid range: index -1 gives tier 0, and index 2
            // of 3 stays at tier 2.
            int subTasksIndex = Mathf.Clamp(unlockedSubAchievementIndex + 1, 0, Item.ListSubAchievement.Count - 1);
            int estTargetValue = Item.ListSubAchievement[subTasksIndex].EstUnit;

            Name.Value = Item.ListSubAchievement[subTasksIndex].Note;
            Reward.Value = Item.ListSubAchievement[subTasksIndex].CoinsReward.ToString();
            if (Item.AchievementId == AchievementID.ALL_THIS_TIME) {
                // For this achievement both numbers are integer-divided by 60 before display, e.g.
                // 150 shows as 2.
                ProcessText.Value = string.Format(Data.C.MessageText.ACHIEVEMENT_PROCESS, (value / 60).ToString(), (estTargetValue / 60).ToString());
            } else {
                ProcessText.Value = string.Format(Data.C.MessageText.ACHIEVEMENT_PROCESS, value.ToString(), estTargetValue.ToString());
            }

            // A target of 0 gives an empty bar instead of a division by zero. XProcessbar caps any
            // value above 1.
            Processbar.SetValue(estTargetValue > 0 ? (float)value / estTargetValue : 0);

            if (OnSetUnlockedIndex != null) {
                OnSetUnlockedIndex(unlockedSubAchievementIndex, Item.ListSubAchievement.Count);
            }

            AchievementClaimState state = AchievementClaimState.NOT_CLAIM_ABLE;
            if (isMaxed) {
                state = AchievementClaimState.CLAIMED;
                ClaimBtn.IsRaycast = false;
            } else {
                // The button becomes clickable once progress reaches the shown tier's target.
                ClaimBtn.IsRaycast = value >= estTargetValue;
                state = ClaimBtn.IsRaycast ? AchievementClaimState.CLAIM_ABLE : AchievementClaimState.NOT_CLAIM_ABLE;
                if (state == AchievementClaimState.CLAIM_ABLE) {
                    string idAchievements = Item.AchievementId.ToString();
                    // With no tier unlocked the key is the id alone; with index 1 it is the id
                    // followed by _1.
                    if (unlockedSubAchievementIndex >= 0) {
                        idAchievements += ("_" + unlockedSubAchievementIndex);
                    }
                    // The PlayerPrefs flag makes each tier's unlock event tracked at most once.
                    if (PlayerPrefs.GetInt(idAchievements, 0) == 0) {
                        TrackingManager.TrackEvent(TrackingManager.EventType.unlocked_achievement,
                            new System.Collections.Generic.Dictionary<string, object>{{"achiev_id", idAchievements}});
                        PlayerPrefs.SetInt(idAchievements, 1);
                    }
                }
            }


            if (OnSetAchievementState != null) {
                OnSetAchievementState(state);
            }
        }

        public enum AchievementClaimState {
            CLAIMED,
            CLAIM_ABLE,
            NOT_CLAIM_ABLE
        }

        public delegate void UnlockIndexHandler(int index, int count);

        public delegate void AchievementStateHandler(AchievementClaimState state);

        public delegate void ClaimAchievement(Data.Achievement.AchievementItem item);
    }
}
