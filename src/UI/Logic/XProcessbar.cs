/*
 * Stores a progress fraction and passes it, with a flag asking for animation, to the view through
 * ValueSetter. PresenterReady pushes the stored value once, without animation.
 */
using UnityEngine;

namespace UI.Logic {
  public class XProcessbar {

    private float _percent;
    private bool _didPresenterReady;

    public SetValueDelegate ValueSetter;

    public XProcessbar() {

    }

    public void PresenterReady() {
      if (_didPresenterReady) {
        return;
      }
      _didPresenterReady = true;

      callValueSetter();
    }

    public float Percent {
      get {
        return _percent;
      }
    }

    public void SetValue(float percent, bool isPlayAnim = false) {
      // Only the upper end is capped: 1.5 becomes 1, while negative values pass through unchanged.
      if (percent > 1) {
        percent = 1;
      }
      _percent = percent;

      callValueSetter(isPlayAnim);
    }

    private void callValueSetter(bool isPlayAnim = false) {
      if (ValueSetter != null) {
        ValueSetter(_percent, isPlayAnim);
      }
    }

    public delegate void SetValueDelegate(float percent, bool isPlayAnim);
  }
}
