/*
 * Runs a one-time aiming tutorial with two hints: a fading move-to-aim text with a sliding hand,
 * then a fading release text. Init reads from the profile whether the tutorial is needed and
 * starts the first hint. ShowTextReleaseToShoot swaps to the second hint once. HideTutorial stops
 * the loops, deactivates the object and records the tutorial as passed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Profile;

namespace Battle.Menu
{
    public class TutorialController : MonoBehaviour
    {
        private bool _needShowTutorial;

        [SerializeField] Text _moveLeftRightAim;
        [SerializeField] Text _releaseToShoot;
        [SerializeField] GameObject _arrow;
        [SerializeField] Image _hand;

        Sequence _textMoveLeftRightSeq;
        Sequence _handSeq;
        Sequence _releaseToShootSeq;

        float _startX;
        const float DeltaX = 450f;

        public ProfileService ProfileService
        {
            get
            {
                return G.ProfileService;
            }
        }

        public void Init()
        {
            // Read once per Init; both Show methods return early when it is false.
            _needShowTutorial = ProfileService.NeedShowTutorial();
            _moveLeftRightAim.gameObject.SetActive(false);
            _moveLeftRightAim.text = "MOVE LEFT TO RIGHT TO AIM";
            _releaseToShoot.gameObject.SetActive(false);
            _releaseToShoot.text = "RELEASE TO SHOOT";
            _arrow.gameObject.SetActive(false);
            _hand.gameObject.SetActive(false);
            // The hand's resting x, which the slide returns to on each loop.
            _startX = _hand.GetComponent<RectTransform>().anchoredPosition.x;
            ShowTextMoveLeftRightToAim();
        }

        public void ShowTextMoveLeftRightToAim()
        {
            if (!_needShowTutorial)
            {
                return;
            }
            _moveLeftRightAim.gameObject.SetActive(true);

            _textMoveLeftRightSeq = DOTween.Sequence();
            _textMoveLeftRightSeq
                .Append(_moveLeftRightAim.DOFade(0f, 1f))
                .Append(_moveLeftRightAim.DOFade(1f, 1f))
                .SetLoops(-1);
            _arrow.gameObject.SetActive(true);
            _hand.gameObject.SetActive(true);
            // Loops forever; ShowTextReleaseToShoot and HideTutorial stop it with the hand.
            _handSeq = DOTween.Sequence();
            // One loop cycle takes 2 s: 1 s to the right by DeltaX and 1 s back.
            _handSeq.Append(_hand.rectTransform.DOAnchorPosX(_startX + DeltaX, 1.0f, false)).
                Append(_hand.rectTransform.DOAnchorPosX(_startX, 1.0f, false)).SetLoops(-1);

            // Arms the second hint, and ensures both sequences exist before ShowTextReleaseToShoot
            // kills them.
            _needShowReleaseToShoot = true;
        }

        bool _needShowReleaseToShoot;
        /// <summary>
        /// May be called on many drag frames. The flag cleared below makes only the first call
        /// switch the hints.
        /// </summary>
        public void ShowTextReleaseToShoot()
        {
            if (!_needShowTutorial)
            {
                return;
            }
            if (!_needShowReleaseToShoot)
            {
                return;
            }
            _needShowReleaseToShoot = false;
            _arrow.gameObject.SetActive(false);
            _hand.gameObject.SetActive(false);
            // Stops the looping fade and hand before they are hidden.
            _textMoveLeftRightSeq.Kill();
            _handSeq.Kill();
            _moveLeftRightAim.gameObject.SetActive(false);
            _releaseToShoot.gameObject.SetActive(true);

            _releaseToShootSeq = DOTween.Sequence();
            _releaseToShootSeq
            .Append(_releaseToShoot.DOFade(0f, 1f))
            .Append(_releaseToShoot.DOFade(1f, 1f))
            .SetLoops(-1);
        }

        public void HideTutorial()
        {
            // The hints' loops stop with them.
            if (_textMoveLeftRightSeq != null)
            {
                // _handSeq is created together with _textMoveLeftRightSeq, so one null check
                // covers both.
                _textMoveLeftRightSeq.Kill();
                _handSeq.Kill();
            }
            if (_releaseToShootSeq != null)
            {
                _releaseToShootSeq.Kill();
            }
            this.gameObject.SetActive(false);
            onPassTutorial();
        }

        /// <summary>
        /// PassTutorial runs on every hide. The completion event is sent only once per instance,
        /// and only if Init found the tutorial needed.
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
