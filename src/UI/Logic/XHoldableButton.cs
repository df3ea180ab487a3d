/*
 * Turns repeated Hold calls, each adding elapsed seconds, into progress reports and a hold event
 * once the total reaches the minimum time; the count then restarts. Release raises OnCancel and
 * resets both the count and the sound flag. While disabled, both calls do nothing.
 */
using Util;

namespace UI.Logic {
    public class XHoldableButton {
        private readonly float _minTimeToHoldInSeconds;
        private float _holdInSeconds;
        private bool _playSound;
        private bool _isEnable = true;

        public XHoldableButton(float minTimeToHoldInSeconds) {
            _minTimeToHoldInSeconds = minTimeToHoldInSeconds;
        }

        public event HoldHandler OnHold;
        public event HoldHandler OnStart;
        public event HoldHandler OnCancel;

        public event ReportProcessHandler OnReportProcess;

        public bool Enable {
            get { return _isEnable; }
            set { _isEnable = value; }
        }

        public void Hold(float seconds) {
            if (!_isEnable) {
                return;
            }

            // OnStart fires whenever the count is at zero, which includes the next call after a
            // completed hold.
            if (_holdInSeconds <= 0) {
                if (OnStart != null) {
                    OnStart(this);
                }
            }

            // The aim sound plays once per press, and only Release allows it to play again.
            if (!_playSound) {
                _playSound = true;
                SoundManager.Instance.PlayOneShot(Util.AudioTag.HOLD_TO_AIM);
            }

            _holdInSeconds += seconds;

            if (OnReportProcess != null) {
                // Example: with a minimum of 2 s and 0.5 s held, this reports 0.25. Values above 1
                // are passed on unchanged.
                float percentage = _holdInSeconds / _minTimeToHoldInSeconds;
                OnReportProcess(percentage);
            }

            if (_holdInSeconds >= _minTimeToHoldInSeconds) {
                if (OnHold != null) {
                    OnHold(this);
                }

                _holdInSeconds = 0;
            }
        }

        public void Release() {
            if (!_isEnable) {
                return;
            }

            if (OnCancel != null) {
                OnCancel(this);
            }

            _holdInSeconds = 0;
            _playSound = false;
        }

        public delegate void HoldHandler(XHoldableButton target);

        public delegate void ReportProcessHandler(float percent);
    }
}
