/*
 * A debug panel hidden at Awake. Show and Hide switch the root and return early if it is already
 * in that state. Hide also strips every listener from both toggles.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NewScenes.UI
{
    public class CheatPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject _root;
        [SerializeField]
        private Toggle _toggleVFX;
        [SerializeField]
        private Toggle _togglePullControl;

        public void Awake()
        {
            Hide();
        }

        public void Show()
        {
            if (_root.activeSelf)
                return;
            _root.SetActive(true);
        }

        public void Hide()
        {
            if (!_root.activeSelf)
                return;
            // Listeners are cleared only when the root goes from visible to hidden.
            _toggleVFX.onValueChanged.RemoveAllListeners();
            _togglePullControl.onValueChanged.RemoveAllListeners();
            _root.SetActive(false);
        }
    }
}
