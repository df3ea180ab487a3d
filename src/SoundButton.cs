/*
 * Turns sound effects on or off through the shared SoundManager and mirrors IsEnableSoundEffect in
 * the button's icon and pressed sprite. The flag is re-read at setup, on enable and after every
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;


public class SoundButton : MonoBehaviour
{
    #region private members

    [SerializeField]
    private Button _button;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Sprite _spriteOn;

    [SerializeField]
    private Sprite _spriteHighlightOn;

    [SerializeField]
    private Sprite _spriteOff;

    [SerializeField]
    private Sprite _spriteHighlightOff;

    #endregion
    #region private method

    void Start()
    {
        InitData();
    }

    public void InitData()
    {
        // Removing the listeners first keeps repeated InitData calls from adding duplicate
        // handlers.
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(onButtonClick);

        setSprite();
    }

    /// <summary>
    /// Refreshes on each enable because the flag may have changed while the object was inactive.
    /// </summary>
    void OnEnable()
    {
        this.setSprite();
    }

    void onButtonClick()
    {
        // The flag is flipped before the click sound is requested, so the request is made under
        // the new setting.
        SoundManager.Instance.IsEnableSoundEffect = !SoundManager.Instance.IsEnableSoundEffect;

        SoundManager.Instance.PlayOneShot(AudioTag.BUTTON);

        setSprite();
    }

    void setSprite()
    {
        Sprite pressedSprite = null;

        if(SoundManager.Instance.IsEnableSoundEffect)
        {
            _icon.sprite = _spriteOn;
            _icon.SetNativeSize();
            pressedSprite = _spriteHighlightOn;
        }
        else
        {
            _icon.sprite = _spriteOff;
            _icon.SetNativeSize();
            pressedSprite = _spriteHighlightOff;
        }

        // spriteState returns a struct copy, so the edited copy has to be assigned back for the
        // pressed sprite to take effect.
        SpriteState ss = _button.spriteState;
        ss.pressedSprite = pressedSprite;
        _button.spriteState = ss;
    }

    #endregion
}
