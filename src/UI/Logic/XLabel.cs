/*
 * Stores a label's text and active flag for a view and pushes changes through ValueSetter and
 * ActiveSetter. PresenterReady pushes the stored text the first time only.
 */
using UnityEngine;

namespace UI.Logic {
    public class XLabel {
        private string _value;
        private bool _didPresenterReady;
        /// <summary>
        /// Defaults to false. PresenterReady does not push it, so the view sees it only after
        /// Active is set.
        /// </summary>
        private bool _active;

        public SetValueDelegate ValueSetter;
        public SetActiveDelegate ActiveSetter;

        public XLabel() {

        }

        public void PresenterReady() {
            if (_didPresenterReady) {
                return;
            }
            _didPresenterReady = true;

            callValueSetter();
        }

        public string Value {
            set {
                // Setting the same text again is skipped. While the stored value is null, any set
                // goes through, so the first value is pushed even if it is null.
                if (_value != null && _value == value) {
                    return;
                }
                _value = value;

                callValueSetter();
            }
            get {
                return _value;
            }
        }

        public bool Active {
            set {
                _active = value;

                callActiveSetter();
            }
            get {
                return _active;
            }
        }

        private void callValueSetter() {
            if (ValueSetter != null) {
                ValueSetter(_value);
            }
        }

        private void callActiveSetter() {
            if (ActiveSetter != null) {
                ActiveSetter(_active);
            }
        }

        public delegate void SetValueDelegate(string value);

        public delegate void SetActiveDelegate(bool active);
    }
}
