/*
 * Presents a single achievement row. AcceptLogic hands the name, reward, progress text, progress
 * bar and claim button to their child presenters. It then subscribes to three events from the item
 * logic. On a claim, a coin effect flies from the reward to a target. On an unlock-index change,
 * the star display is updated. On a claim-state change, the completed image, reward, claim text
 * and button sprite are swapped.
 */
using Data.Achievement;
using UI.Logic.Achievement;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Presenters.Achievement
{
    public class AchievementItem : MonoBehaviour, IAcceptLogic<UI.Logic.Achievement.AchievementItem>
    {
        public XLabel Name;
        public XLabel Reward;
        public XLabel ProcessText;
        public XProcessbar Processbar;
        public XButton ClaimBtn;
        /// <summary>
        /// Receives the index and count values from OnSetUnlockedIndex unchanged.
        /// </summary>
        public AchievementStarLevel StarLevel;

        [Space]
        [SerializeField]
        private GameObject _effectRoot;
        [SerializeField]
        private GameObject _rewardObject;
        [SerializeField]
        private GameObject _imageCompleted;
        [SerializeField]
        private GameObject _claimText;
        [SerializeField]
        private GameObject _processObject;
        [SerializeField]
        private GameObject _completeTextObject;
        [SerializeField]
        private Image _claimBtnImage;

        [Space]
        [SerializeField]
        private Sprite[] _claimBtnSprites;
        [SerializeField]
        private CollectCoinEffect _coinEffect;
        [SerializeField]
        private Transform _collectCoinTarget;
        public void AcceptLogic(UI.Logic.Achievement.AchievementItem logic)
        {
            Name.AcceptLogic(logic.Name);
            Reward.AcceptLogic(logic.Reward);
            ProcessText.AcceptLogic(logic.ProcessText);
            Processbar.AcceptLogic(logic.Processbar);
            ClaimBtn.AcceptLogic(logic.ClaimBtn);

            logic.OnClaim += item =>
            {
                // Clones the template effect for each claim, so several bursts can play at once.
                // Each clone destroys itself when it finishes.
                var coinEffectObject = Assets.Clone(_coinEffect.gameObject);
                coinEffectObject.transform.SetParent(_effectRoot.transform);
                // Resets the scale after reparenting, so the effect does not inherit the effect
                // root's scale.
                coinEffectObject.transform.localScale = Vector3.one;
                var effectLogic = coinEffectObject.GetComponent<CollectCoinEffect>();
                var from = _rewardObject.transform.position;
                // The burst starts half a world unit below the reward object.
                from.y -= 0.5f;
                var to = _collectCoinTarget.position;
                const float time = 2;
                const int quantity = 50;
                // 50 particles pick the largest 7×7×7 emitter box in CollectCoinEffect. Two
                // seconds is the emission duration.
                effectLogic.StartAnim(quantity, from, to, time);
            };

            logic.OnSetUnlockedIndex += (index, count) =>
            {
                StarLevel.SetStarLevel(index, count);
            };

            logic.OnSetAchievementState += state =>
            {
                switch (state)
                {
                    // The claimed state leaves the claim text as it was, because the reward object
                    // that holds it is hidden.
                    case UI.Logic.Achievement.AchievementItem.AchievementClaimState.CLAIMED:
                        _imageCompleted.SetActive(true);
                        _rewardObject.SetActive(false);
                        // Sprite 0 is used for the claimed and not-claimable states, and sprite 1
                        // only for claimable. The array needs at least two entries.
                        _claimBtnImage.sprite = _claimBtnSprites[0];
                        break;
                    case UI.Logic.Achievement.AchievementItem.AchievementClaimState.CLAIM_ABLE:
                        _imageCompleted.SetActive(false);
                        _rewardObject.SetActive(true);
                        _claimText.SetActive(true);
                        _claimBtnImage.sprite = _claimBtnSprites[1];
                        break;
                    case UI.Logic.Achievement.AchievementItem.AchievementClaimState.NOT_CLAIM_ABLE:
                        _imageCompleted.SetActive(false);
                        _rewardObject.SetActive(true);
                        _claimText.SetActive(false);
                        _claimBtnImage.sprite = _claimBtnSprites[0];
                        break;
                }
            };
        }
    }
}
