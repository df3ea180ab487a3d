/*
 * Shows an animated aiming tutorial by activating this object, but only when the profile still
 * needs it. HideTutorial deactivates the object and records the tutorial as passed, sending a
 * completion event once if the tutorial had been needed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Profile;

namespace Battle.Menu
{
    public class TutorialController2 : MonoBehaviour
    {
        private bool _needShowTutorial;
        private Animator _animator;

        public ProfileService ProfileService
        {
            get
            {
                return G.ProfileService;
            }
        }

        public void Init()
        {
            _needShowTutorial = ProfileService.NeedShowTutorial();
            // Starts hidden; ShowTextMoveSlideDownToAim reactivates it only when the tutorial is
            // needed.
            this.gameObject.SetActive(false);
            _animator = this.GetComponent<Animator>();
            ShowTextMoveSlideDownToAim();
        }

        public void ShowTextMoveSlideDownToAim()
        {
            if (!_needShowTutorial)
            {
                return;
            }

            this.gameObject.SetActive(true);
        }

        public void ShowTextReleaseToShoot()
        {
        }

        public void HideTutorial()
        {
            this.gameObject.SetActive(false);
            onPassTutorial();
        }

        /// <summary>
        /// PassTutorial runs on every hide. The tracking event is sent once, and only if Init found
        /// the tutorial needed.
        /// </summary>
        void onPassTutorial()
        {
            ProfileService.PassTutorial();
            if (_needShowTutorial)
            {
                _needShowTutorial = false;
                var eventParam = new System.Collections.Generic.Dictionary<string, object>();
                eventParam[TrackingManager.ParameterName.SUCCESS] = "true";
                eventParam[TrackingManager.ParameterName.CONTENT_TYPE] = "Step 1";
                TrackingManager.TrackEvent(TrackingManager.EventType.completed_tutorial, eventParam);
            }
        }
    }
}
