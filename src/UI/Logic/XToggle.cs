/*
 * Keeps a toggle's on state for a view. A real change pushes the value through ValueSetter and
 * then raises OnChange, and PresenterReady pushes the current value once.
 */
namespace UI.Logic {
    public class XToggle {
        private bool _didPresenterReady;
        private bool _isOn;

        public SetValueDelegate ValueSetter;

        public XToggle() {

        }

        public event ChangeHandler OnChange;


        public void PresenterReady() {
            if (_didPresenterReady) {
                return;
            }
            _didPresenterReady = true;

            callSetter();
        }

        public bool IsOn {
            set {
                // Setting the same value does nothing, so neither the view nor OnChange is called.
                // On a change, the view is updated before listeners run.
                if (_isOn != value) {
                    _isOn = value;

                    callSetter();

                    if (OnChange != null) {
                        OnChange(this);
                    }
                }
            }
            get {
                return _isOn;
            }
        }

        private void callSetter() {
            if (ValueSetter != null) {
                ValueSetter(_isOn);
            }
        }

        public delegate void ChangeHandler(XToggle toggle);

        public delegate void SetValueDelegate(bool isOn);
    }
}
