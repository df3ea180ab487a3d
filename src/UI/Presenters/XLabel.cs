using UnityEngine;
using UnityEngine.UI;

namespace UI.Presenters
{
    /// <summary>
    /// Label presenter: writes the logic's value into a Text and follows the logic's active flag
    /// with the whole object.
    /// </summary>
    public class XLabel : MonoBehaviour, IAcceptLogic<UI.Logic.XLabel>
    {
        [SerializeField]
        private Text _text;

        public void AcceptLogic(UI.Logic.XLabel logic)
        {
            // Without an assigned Text, the one on this object is used. A label with no Text at
            // all still follows the active flag.
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            logic.ValueSetter = value =>
            {
                if (_text != null)
                {
                    _text.text = value;
                }
            };
            logic.ActiveSetter = isActive =>
            {
                gameObject.SetActive(isActive);
            };
            // Pushes the value the logic already holds.
            logic.PresenterReady();
        }
    }
}
