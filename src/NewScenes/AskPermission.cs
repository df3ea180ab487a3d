/*
 * Dialog that asks the player to allow push notifications. OnActive fills the title, body and
 * button labels from C.Texts each time the dialog becomes active. Not Now only plays a click and
 * closes the dialog. Allow stores NeedShowPushNotif as 1, shows the OneSignal permission prompt,
 * and closes the dialog once the player answers, whatever the answer.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;
using Util;
using ALNOVIK;

namespace NewScenes
{
    public class AskPermission : Controller
    {
        [Header("Texts")] 
        [SerializeField] private Text _title;
        [SerializeField] private Text _content;
        [SerializeField] private Text _notNowButtonText;
        [SerializeField] private Text _allowButtonText;

        public override string SceneName()
        {
            return C.Scenes.AskPermission;
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            _title.text = C.Texts.ASK_PERM_TITLE;
            _content.text = C.Texts.ASK_PERM_CONTENT;
            _notNowButtonText.text = C.Texts.NOT_NOW;
            _allowButtonText.text = C.Texts.ALLOW;
        }

        public void NotNowBtn()
        {
            SoundManager.Instance.PlayOneShot(AudioTag.BUTTON);

            ALNOVIK.SceneManager.Close(true);
        }

        public void OkBtn()
        {
            PlayerPrefs.SetInt(C.PlayerPrefsKey.NeedShowPushNotif, 1);

            // The flag is already set before the prompt appears, and the dialog closes only in the
            // callback. isAccept is never read, and the tracking event and click sound run
            // immediately rather than after the answer.
            OneSignal.PromptForPushNotificationsWithUserResponse(delegate (bool isAccept)
            {
                ALNOVIK.SceneManager.Close(true);
            });

            TrackingManager.TrackEvent(TrackingManager.EventType.button_allow);

            SoundManager.Instance.PlayOneShot(AudioTag.BUTTON);
        }
    }
}
