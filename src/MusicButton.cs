/*
 * Turns background music on or off through the shared SoundManager and keeps the button's icon and
 * pressed sprite in line with that flag. Each refresh re-reads IsEnableMusicBG, so the visuals
 * follow the manager and hold no state of their own.
 */
using Util;
using UnityEngine;
using UnityEngine.UI;


public class MusicButton : MonoBehaviour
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

    private void Start()
    {
        this.InitData();
    }

    /// <summary>
    /// Refreshes on every enable because the flag can change while this object is inactive. On the
    /// first enable this runs before Start.
    /// </summary>
    void OnEnable()
    {
        this.setSprite();
    }

    public void InitData()
    {
        // Clearing the listeners first lets InitData run again without stacking a second click
        // handler.
        this._button.onClick.RemoveAllListeners();
        this._button.onClick.AddListener(this.onButtonClick);

        this.setSprite();
    }

    private void onButtonClick()
    {
        SoundManager.Instance.PlayOneShot(AudioTag.BUTTON);
        SoundManager.Instance.IsEnableMusicBG = !SoundManager.Instance.IsEnableMusicBG;

        this.setSprite();
    }

    private void setSprite()
    {
        Sprite pressedSprite = null;

        if (SoundManager.Instance.IsEnableMusicBG)
        {
            this._icon.sprite = this._spriteOn;
            this._icon.SetNativeSize();
            pressedSprite = this._spriteHighlightOn;
        }
        else 
        {
            this._icon.sprite = this._spriteOff;
            this._icon.SetNativeSize();
            pressedSprite = this._spriteHighlightOff;
        }

        // spriteState is a struct property, so it is copied, edited and assigned back. Assigning
        // pressedSprite on the property directly would not compile.
        SpriteState ss = this._button.spriteState;
        ss.pressedSprite = pressedSprite;
        this._button.spriteState = ss;
    }

    #endregion
}
