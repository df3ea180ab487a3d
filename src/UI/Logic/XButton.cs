/*
 * Holds a button's clickable state apart from any view. Click plays the button sound and raises
 * OnClick, while setting IsRaycast pushes the new state to whatever handles SetRaycast. A view
 * calls PresenterReady after subscribing, to receive the current state.
 */
using Util;

namespace UI.Logic {
    public class XButton {
        /// <summary>
        /// Buttons start clickable.
        /// </summary>
        private bool _isRaycast = true;

        public XButton() {

        }

        public event ButtonClickHandler OnClick;
        public event RaycastHandler SetRaycast;

        public bool IsRaycast {
            set {
                _isRaycast = value;

                callSetRaycast();
            }
            get {
                return _isRaycast;
            }
        }

        public void Click() {
            SoundManager.Instance.PlayOneShot(Util.AudioTag.BUTTON);
            checkAndNotifyClick();
        }

        public void PresenterReady() {
            callSetRaycast();
        }

        private void checkAndNotifyClick() {
            if (OnClick != null) {
                OnClick(this);
            }
        }

        private void callSetRaycast() {
            if (SetRaycast != null) {
                SetRaycast(_isRaycast);
            }
        }

        public delegate void ButtonClickHandler(XButton target);

        public delegate void RaycastHandler(bool isRaycast);
    }
}
