/*
 * Home tab view that wires the play, feedback and leaderboard buttons and the slide-menu toggle,
 * reports time spent on the screen, and loads a gameplay scene. OnCreateView must run before the
 * buttons respond, and it also sets the target frame rate to 60. play reads the IsResume and
 * GetLevelData delegates, which the owner has to assign beforehand, and picks the scene from the
 * stored control preference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Battle.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Util;
using UI.Presenters;
using ALNOVIK;
using UI.Logic;

namespace NewScenes.UI
{
    public class HomeViewController : MonoBehaviour, ITabView
    {
        /// <summary>
        /// Both are invoked in play to fill GameplayData, so both must be set before Play is
        /// clicked.
        /// </summary>
        public Func<bool> IsResume;
        public Func<BlockGenerator.LevelData> GetLevelData;

        public global::UI.Presenters.XButton Play;
        public global::UI.Presenters.XButton FeedbackBtn;
        public global::UI.Presenters.XButton LeaderboardBtn;
        /// <summary>
        /// Shown on focus, and switched off and hidden on lose focus. Its OnChange drives the
        /// slideAnim "isHidden" flag.
        /// </summary>
        public XImageToggle SlideBtn;
        public Animator slideAnim;

        private global::UI.Logic.XButton _play;
        private global::UI.Logic.XButton _feedback;
        private global::UI.Logic.XButton _leaderboard;
        private float _focusStartTime;

        public void OnCreateView()
        {
            createLogic();
            acceptLogic();
            Application.targetFrameRate = 60;
        }

        public void OnFocus()
        {
            gameObject.SetActive(true);
            SlideBtn.gameObject.SetActive(true);
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_main);
            _focusStartTime = Time.time;
        }

        public void OnLoseFocus()
        {
            SlideBtn.PlaySound = false;
            SlideBtn.IsOn = false;
            SlideBtn.gameObject.SetActive(false);
            // Seconds are truncated, so a visit shorter than one second is not reported. Resetting
            // _focusStartTime stops a repeat report. For example, 150 s is sent as 2.5 minutes.
            var time = (int) (Time.time - _focusStartTime);
            if (time > 0 && _focusStartTime > 0)
            {
                var para = new Dictionary<string, object>();
                var totalMin = (float) time / 60;
                para[TrackingManager.ParameterName.VALUE_TO_SUM] = totalMin;
                para[TrackingManager.ParameterName.CONTENT_ID] = totalMin;
                para[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(totalMin);
                TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_main, para);
                _focusStartTime = 0;
            }
        }

        #region Logic
        
        /// <summary>
        /// Each logic button throws away its sender and calls one action. acceptLogic binds them to
        /// the presenters afterwards, so createLogic must run first.
        /// </summary>
        private void createLogic()
        {
            _play = new global::UI.Logic.XButton();
            _play.OnClick += (global::UI.Logic.XButton _) =>
            {
                play();
            };
            
            _feedback = new global::UI.Logic.XButton();
            _feedback.OnClick += (global::UI.Logic.XButton _) =>
            {
                showFeedbackForm();
            };

            _leaderboard = new global::UI.Logic.XButton();
            _leaderboard.OnClick += (global::UI.Logic.XButton _) =>
            {
                showLeaderboard();
            };
        }

        private void acceptLogic()
        {
            Play.AcceptLogic(_play);
            FeedbackBtn.AcceptLogic(_feedback);
            LeaderboardBtn.AcceptLogic(_leaderboard);
            SlideBtn.OnChange += onSlideMenuChanged;
        }

        private IEnumerator waitToPlayGame(float delay)
        {
            yield return new WaitForSeconds(delay);
            play();
        }

        private void onSlideMenuChanged(bool isOn)
        {
            // The flag is inverted: an on toggle sets "isHidden" to false, which shows the menu.
            slideAnim.SetBool("isHidden", !isOn);
        }

        private void onControlValueChanged(bool isOn)
        {
            // Stores the preference that play reads to choose between the two gameplay scenes.
            LocalDataHelper.SetUsePullControl(isOn);
        }

        #endregion

        private IEnumerator changeCoinAnim(float duration = 1, float delayTime = 1)
        {

            yield return null;
        }

        private void showFeedbackForm()
        {
            SceneManager.View("Feedback", false, true, new FeedbackForm.FeedbackFormData() { Stars = 0 });
        }

        private void showLeaderboard()
        {
            GameServiceManager.ShowLeaderboard();
        }

        private void play()
        {
            TrackingManager.TrackEvent(TrackingManager.EventType.button_home_start);
            
            // "Gameplay2" is loaded when the pull-control preference is on, and "Gameplay"
            // otherwise.
            var sceneName = "Gameplay";
            if (LocalDataHelper.UsePullControl())
            {
                sceneName = "Gameplay2";
            }
            // The resume flag and level data are read at click time, not when the view is created.
            SceneManager.Scene(sceneName, true, new GameplayController.GameplayData()
            {
                NeedResumeGame = IsResume(),
                LevelData = GetLevelData(),
            });
        }
    }
}
