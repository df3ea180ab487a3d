/*
 * An achievement tab that pairs a logic list with its presenter. OnCreateView builds the logic
 * object, hands it to the presenter and refreshes the coin label 1.5s after each claim. OnFocus
 * fills the list from the data center, shows the view, tracks a screen event and records the start
 * time. OnLoseFocus reports how long the tab stayed open.
 */
using UI.Logic.Achievement;
using UI.Presenters.Achievement;
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes.UI
{
    public class AchievementViewController : MonoBehaviour, ITabView
    {
        [SerializeField]
        private global::UI.Presenters.Achievement.ListAchievementItems _pListAchievementItems;
        [SerializeField]
        private Text _token;
        private global::UI.Logic.Achievement.ListAchievementItems _lListAchievementItems;
        private float _focusStartTime;

        public void OnCreateView()
        {
            _lListAchievementItems = new global::UI.Logic.Achievement.ListAchievementItems();
            _pListAchievementItems.AcceptLogic(_lListAchievementItems);
            _lListAchievementItems.OnClaimAchievement = () =>
            {
                // A coroutine on this component, so it runs only while the GameObject is active.
                StartCoroutine(updateCoin(1.5f));
            };
        }

        public void OnFocus()
        {
            _lListAchievementItems.FillData(G.DataCenter.ListAchievementData);
            gameObject.SetActive(true);
            _token.text = G.ProfileService.CoinText();
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_achievement);
            _focusStartTime = Time.time;
        }

        public void OnLoseFocus()
        {
            // For example, 90 seconds gives 1.5 minutes, sent both as the value to sum and as the
            // content id. Under one second nothing is sent. Resetting the start time to 0 means a
            // second OnLoseFocus without a new OnFocus sends nothing.
            int focusSeconds = (int)(Time.time - this._focusStartTime);
            if (focusSeconds > 0 && this._focusStartTime > 0f)
            {
                System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
                float focusMinutes = focusSeconds / 60f;
                parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = focusMinutes;
                parameters[TrackingManager.ParameterName.CONTENT_ID] = focusMinutes;
                parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(focusMinutes);
                TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_achievement, parameters);
                this._focusStartTime = 0f;
            }
        }

        private System.Collections.IEnumerator updateCoin(float delayTime)
        {
            yield return new  WaitForSeconds(delayTime);
            _token.text = G.ProfileService.CoinText();
        }
    }
}
