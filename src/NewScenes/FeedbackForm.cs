/*
 * Runs a feedback popup. OnActive resets the form and its texts. The send button starts a
 * coroutine that validates the email and text; on success it swaps the form for a thank-you panel,
 * sends the feedback with device info and star rating to the cloud, and closes the popup 1.25 s
 * after the thank-you panel appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Cloud;
using Battle.Statistics;
using Util;

namespace NewScenes
{
    public class FeedbackForm : ALNOVIK.Controller
    {
        public class FeedbackFormData : ALNOVIK.Data
        {
           public int Stars;
        }

        [Header("Feedback Panels")]
        [SerializeField]
        GameObject _thanksForYourFeedBack;
        [SerializeField]
        GameObject _feedBackForm;

        [SerializeField]
        Text _feedbackTitle;
        [SerializeField]
        Text _feedbackContent1;
        [SerializeField]
        Text _feedbackContent2;

        [Header("Feedback Form")]
        [SerializeField]
        InputField _email;
        [SerializeField]
        InputField _content;


        [SerializeField]
        Text _title;

        [SerializeField]
        Text _emailPlaceholder;

        [SerializeField]
        Text _feedbackPlaceholder;

        [SerializeField]
        Text _sendText;

        /// <summary>
        /// Never null after OnActive: missing or foreign data is replaced by a fresh instance whose
        /// Stars is 0.
        /// </summary>
        FeedbackFormData _data;

        public override string SceneName()
        {
            return "Feedback";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            if (data != null && data is FeedbackFormData)
            {
                _data = (FeedbackFormData)data;

            }
            else
            {
                _data = new FeedbackFormData();
            }

            _email.text = string.Empty;
            _content.text = string.Empty;

            _feedBackForm.gameObject.SetActive(true);
            _thanksForYourFeedBack.gameObject.SetActive(false);

            _feedbackTitle.text = "FEEDBACK";
            _feedbackContent1.text = "THANK YOU";
            _feedbackContent2.text = "FOR\nYOUR FEEDBACK";

            _title.text = "FEEDBACK";
            _emailPlaceholder.text = "Your email...";
            _feedbackPlaceholder.text = "Your feedback should be at least 40 characters...";
            _sendText.text = "SEND";

            // Undoes what hidePanel left from an earlier send (scale 0.5, alpha 0) so the form
            // reappears at full size and opacity.
            _feedBackForm.SetActive(true);
            RectTransform rectTransform = _feedBackForm.GetComponent<RectTransform>();
            rectTransform.localScale = Vector3.one;
            CanvasGroup group = _feedBackForm.GetComponent<CanvasGroup>();
            group.alpha = 1;
        }

        /// <summary>
        /// Started through OnSendFeedBackWithEffect. The 0.2 s wait comes before validation, and
        /// the button sound plays whether or not validation passes.
        /// </summary>
        public IEnumerator OnSendFeedBack()
        {   
            yield return new WaitForSeconds(0.2f);
            if (checkFeedback())
            {
                // The panel swap and the network request run side by side. The close is scheduled
                // from the show callback, not from the request result, so the popup closes even if
                // sending fails.
                hidePanel(_feedBackForm,() => {
                    showPanel(_thanksForYourFeedBack,()=>
                    {
                        StartCoroutine(thankFeedback());
                    });
                });
                
                DeviceInfo clientInfo = G.StatisticsCenter.GetDeviceInfo();

                CloudFeedbackRequest req = CloudController.getRequest<CloudFeedbackRequest>();
                CloudFeedbackRequest.FeedbackInfo feedbackInfo = new CloudFeedbackRequest.FeedbackInfo
                {
                    Email = _email.text,
                    Feedback = _content.text,
                    Rating = _data.Stars,
                    OS = clientInfo.Platform,
                    OSVersion = clientInfo.OSVersion,
                    Device = clientInfo.Platform,
                    DeviceVersion = clientInfo.OSVersion,
                    TimeStamp = G.StatisticsCenter.GetTimeStamp(),
                    PackageName = Application.identifier,
                    ProjectName = clientInfo.Name,
                    Country = clientInfo.Country
                };
                req.data = feedbackInfo;
                // Both callbacks only log.
                req.sendRequest((res) =>
                {
                    MDebug.LogGreen("Feedback sent");
                },
                (error) =>
                {
                    MDebug.LogRed("fail");
                });
            }
            SoundManager.Instance.PlayOneShot(AudioTag.BUTTON);
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close(true);
        }

        public void OnSendFeedBackWithEffect()
        {
            StartCoroutine(OnSendFeedBack());
        }

        public void CloseFeedBack()
        {
            SoundManager.Instance.PlayOneShot(AudioTag.CLOSE_POPUP);
            ALNOVIK.SceneManager.Close(true);
        }

        /// <summary>
        /// The email is checked first, so when both fields are wrong only the email flashes.
        /// Example: "a@b" with 39 characters of feedback fails on length; with 40 characters it
        /// passes.
        /// </summary>
        bool checkFeedback()
        {
            if (!_email.text.Contains("@"))
            {
                alertEmail();
                return false;
            }

            if (_content.text.Length < 40)
            {
                alertFeedback();
                return false;
            }
    
            return true;
        }

        void alertFeedback()
        {
          
            Sequence s = DOTween.Sequence();
            // Red then white for 0.1 s each, looped 3 times, gives about 0.6 s of flashing that
            // ends on white.
            s.Append(_content.textComponent.DOColor(Color.red, 0.1f)).Append(_content.textComponent.DOColor(Color.white, 0.1f)).SetLoops(3);
            s.Play();
        }

        void alertEmail()
        {
            Sequence s = DOTween.Sequence();
            s.Append(_email.textComponent.DOColor(Color.red, 0.1f)).Append(_email.textComponent.DOColor(Color.white, 0.1f)).SetLoops(3);
            s.Play();
        }

        /// <summary>
        /// Scales to half size and fades out over 0.2 s; the panel is deactivated and the action
        /// runs only when the fade completes.
        /// </summary>
        void hidePanel(GameObject panel, System.Action action = null)
        {
            panel.GetComponent<RectTransform>().DOScale(0.5f, 0.2f);
            panel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
            {
                panel.SetActive(false);
                if (action != null)
                {
                    action();
                }
            });


        }
        void showPanel(GameObject panel, System.Action action = null)
        {

            // The panel is activated before tweening and starts from scale 0.5 and alpha 0, the
            // state hidePanel ends in.
            panel.SetActive(true);
            RectTransform rectTransform = panel.GetComponent<RectTransform>();
            rectTransform.localScale = Vector3.one * 0.5f;
            rectTransform.DOScale(1, 0.2f);
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.DOFade(1, 0.2f).OnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            });

        }
        /// <summary>
        /// Closes with the popup-close sound 1.25 s after the thank-you panel has faded in.
        /// </summary>
        IEnumerator thankFeedback()
        {

            yield return new WaitForSeconds(1.25f);
            CloseFeedBack();
        }

    }
}
