/*
 * A rating popup scene run by the ALNOVIK scene framework. OnActive sets the texts, turns the
 * stars off and resets the panels, and OnShown shows the question panel at full size without
 * animation. OnUserRateGame lights the chosen stars, tracks the rating and branches. Fewer than
 * four stars opens the Feedback scene, which closes this popup when it hides. Four or more stores
 * a PlayerPrefs flag, shows the thank-you panel for a second, then fades out, closes and opens the
 * store page. The back key and CancelRate close the popup directly.
 */
using UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class RatingController : ALNOVIK.Controller
    {
        [Header("Rating")]
        [SerializeField]
        private GameObject _whatDoYouThink;
        [SerializeField]
        private GameObject _pleaseRateUsOnStore;
        [Space]
        [Header("What do you think")]
        [SerializeField]
        private GameObject[] _listActiveStars;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _content;
        [SerializeField]
        private Text _titleRate;
        [SerializeField]
        private Text _contentHappy;
        [SerializeField]
        private Text _contentRateOnStore;
        /// <summary>
        /// Keeps the last rating so sendFeedback can pass it to the Feedback scene.
        /// </summary>
        private int _stars;

        public override string SceneName()
        {
            return "Rating";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            _title.text = "PLEASE RATE";
            _content.text = "How much do you\nenjoy Ball-E Lite?";
            _titleRate.text = "PLEASE RATE";
            _contentHappy.text = "WE ARE SO HAPPY!";
            _contentRateOnStore.text = "Please rate us on store!";
            disableAllPanels();
        }

        public override void OnShown()
        {
            activePanel(_whatDoYouThink);
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close(true);
        }

        public void OnUserRateGame(int starLevel)
        {
            _stars = starLevel;

            // Turns on stars 0 to starLevel-1; for example 3 lights the first three. Higher stars
            // keep the off state from disableAllPanels. starLevel must not exceed the array
            // length.
            for (int i = 0; i < starLevel; i++)
            {
                _listActiveStars[i].SetActive(i < starLevel);
            }

            // Ratings 1 to 3 go to feedback and 4 or more go to the store.
            if (starLevel < 4)
                sendFeedback();
            else
                rateUsOnStore();

            var parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters[TrackingManager.ParameterName.CONTENT_TYPE] = starLevel;
            TrackingManager.TrackEvent(TrackingManager.EventType.button_rating, parameters, null);
        }

        public void CancelRate()
        {
            ALNOVIK.SceneManager.Close(true);
            Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.CLOSE_POPUP);
        }

        private void rateUsOnStore()
        {
            // Save writes the flag to disk before the store page takes the app out of focus.
            PlayerPrefs.SetInt("need_show_rating", 1);
            PlayerPrefs.Save();
            StartCoroutine(rateUs());
        }

        private System.Collections.IEnumerator rateUs()
        {
            hidePanel(_whatDoYouThink);
            showPanel(_pleaseRateUsOnStore);
            // After one second the fade-out begins. The store URL opens right away, without
            // waiting for the fade or the close callback.
            yield return new WaitForSeconds(1f);
            hidePanel(_pleaseRateUsOnStore, () =>
            {
                ALNOVIK.SceneManager.Close(false);
            });

            string packageName = Application.identifier;
            Application.OpenURL("market://details?id=" + packageName);
        }

        private void sendFeedback()
        {
            // Opens Feedback with the star count. Its OnHidden callback closes this popup too, so
            // both leave together.
            ALNOVIK.SceneManager.View("Feedback", false, true, new FeedbackForm.FeedbackFormData()
				{
					Stars = _stars,
					OnHidden = (ALNOVIK.Controller ctrl) => {
						ALNOVIK.SceneManager.Close(false);
					}
				});
            Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.CLOSE_POPUP);
        }

        private void disableAllPanels()
        {
            foreach (GameObject star in _listActiveStars)
            {
                star.SetActive(false);
            }
            _whatDoYouThink.SetActive(true);
            _pleaseRateUsOnStore.SetActive(false);
        }

        /// <summary>
        /// Shrinks the panel to half size and fades it out over 0.2s. When the fade completes it
        /// deactivates the panel, then runs the callback. The panel needs a CanvasGroup.
        /// </summary>
        private void hidePanel(GameObject panel, System.Action action = null)
        {
            panel.GetComponent<RectTransform>().DOScale(0.5f, 0.2f);
            panel.GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(() =>
            {
                panel.SetActive(false);
                if (action != null)
                    action();
            });
        }

        private void showPanel(GameObject panel, System.Action action = null)
        {
            panel.SetActive(true);
            RectTransform rect = panel.GetComponent<RectTransform>();
            // Setting the start scale and alpha before tweening makes every show animate from the
            // same half-size, invisible state.
            rect.localScale = Vector3.one * 0.5f;
            rect.DOScale(1f, 0.2f);

            CanvasGroup canvas = panel.GetComponent<CanvasGroup>();
            canvas.alpha = 0f;
            canvas.DOFade(1f, 0.2f).OnComplete(() =>
            {
                if (action != null)
                    action();
            });
        }

        /// <summary>
        /// Puts the panel in its final shown state at once, with no tween.
        /// </summary>
        private void activePanel(GameObject panel)
        {
            panel.SetActive(true);
            RectTransform rect = panel.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;

            CanvasGroup canvas = panel.GetComponent<CanvasGroup>();
            canvas.alpha = 1f;
        }
    }
}
