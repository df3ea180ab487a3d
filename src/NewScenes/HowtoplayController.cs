/*
 * Shows the how-to-play popup, including one of two aim-control illustrations picked from the
 * stored pull-control setting. OnActive fills every label with fixed English text. OnShown scrolls
 * the content back to the top and wires the close button to play the close sound and close the
 * scene. OnHidden strips the button's script listeners, so showing the popup again does not stack
 * a second close handler. The back key closes the scene without playing the sound.
 */
using Data.Achievement;
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class HowtoplayController : ALNOVIK.Controller
    {
        public Button Close;

        [SerializeField]
        private ScrollRect _scroll;

        [SerializeField]
        private GameObject _holdToAim;

        [SerializeField]
        private GameObject _slideToAim;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _howtoplay;

        [SerializeField]
        private Text _item;

        [SerializeField]
        private Text _collection;

        [SerializeField]
        private Text _credit;

        [SerializeField]
        private Text _laserH;

        [SerializeField]
        private Text _laserV;

        [SerializeField]
        private Text _ball;

        [SerializeField]
        private Text _redirector;

        [SerializeField]
        private Text _collectionInfo;

        public override string SceneName()
        {
            return "HowToPlay";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            // Both objects read the same setting, so exactly one aim illustration is active:
            // slide-to-aim when pull control is on, hold-to-aim otherwise.
            _holdToAim.SetActive(!Util.LocalDataHelper.UsePullControl());
            _slideToAim.SetActive(Util.LocalDataHelper.UsePullControl());

            _title.text = "TUTORIALS";
            _howtoplay.text = "HOW TO PLAY";
            _item.text = "ITEM";
            _credit.text = "Coin";
            _ball.text = "Ball";
            _laserH.text = "Laser";
            _laserV.text = "Laser";
            _redirector.text = "Redirector";
            _collection.text = "COLLECTION";
            _collectionInfo.text = "All unlocked balls can be found in Collection. Instantly start your game after selecting one.";
        }

        public override void OnShown()
        {
            // A normalized vertical position of 1 is the top of the scroll content, so each
            // showing starts at the beginning of the tutorial.
            _scroll.verticalNormalizedPosition = 1;

            Close.onClick.AddListener(() =>
            {
                Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.CLOSE_POPUP);
                ALNOVIK.SceneManager.Close();
            });
        }

        public override void OnHidden()
        {
            // This pairs with the AddListener in OnShown; without it every show/hide cycle would
            // add another close handler.
            Close.onClick.RemoveAllListeners();
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close();
        }
    }
}
