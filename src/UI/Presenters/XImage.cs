using UnityEngine;
using UnityEngine.UI;

namespace UI.Presenters
{
    /// <summary>
    /// Image presenter: forwards sprite, material, color and alpha to an Image and follows the
    /// logic's active flag with the whole object.
    /// </summary>
    public class XImage : MonoBehaviour, IAcceptLogic<UI.Logic.XImage>
    {
        [SerializeField]
        private Image _image;

        public void AcceptLogic(UI.Logic.XImage logic)
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            // Only later changes reach the Image: the logic's defaults (white, alpha 1, active)
            // would otherwise overwrite what the prefab was made with.
            logic.SpriteSetter = sprite =>
            {
                if (_image != null)
                {
                    _image.sprite = sprite;
                }
            };
            logic.MaterialSetter = material =>
            {
                if (_image != null)
                {
                    _image.material = material;
                }
            };
            logic.ColorSetter = color =>
            {
                if (_image != null)
                {
                    _image.color = color;
                }
            };
            logic.AlphaSetter = alpha =>
            {
                if (_image == null)
                {
                    return;
                }
                var color = _image.color;
                color.a = alpha;
                _image.color = color;
            };
            logic.ActiveSetter = isActive =>
            {
                gameObject.SetActive(isActive);
            };
            logic.PresenterReady();
        }
    }
}
