/*
 * A category header button. A click plays a sound and raises OnNextCollectionType, and SetContent
 * shows a category by cross-fading between two stacked slots. _current records which slot is
 * visible. Each matching call writes the new category's sprites, name and color into the other
 * slot, fades that slot in and the old one out. Categories come from the inspector list of
 * BtnCollectionData entries, matched by BallType.
 */
using System;
using Data.Collection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCollectionType : MonoBehaviour
{
    [SerializeField]
    private Button _btnClick;

    [SerializeField]
    private CanvasGroup[] _canvasType;

    [SerializeField]
    private Image[] _imageHexaType;

    [SerializeField]
    private Image[] _imageLineBgType;

    [SerializeField]
    private Text[] _textType;

    [SerializeField]
    private BtnCollectionData[] _listBtnCollectionData;

    /// <summary>
    /// Holds 0 or 1, the slot now shown. It starts at 0, so the first SetContent fills and reveals
    /// slot 1.
    /// </summary>
    private int _current;

    public System.Action OnNextCollectionType;
    private void Start()
    {
        // Clearing listeners first means only this one handler runs per click.
        _btnClick.onClick.RemoveAllListeners();
        _btnClick.onClick.AddListener(() =>
        {
            Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.BUTTON);
            if (OnNextCollectionType != null)
            {
                OnNextCollectionType();
            }
        });
    }

    public void SetContent(BallType type)
    {
        foreach (BtnCollectionData collectionData in _listBtnCollectionData)
        {
            if (type == collectionData._collectionType)
            {
                if (_current == 0)
                {
                    _current = 1;
                    _imageHexaType[1].sprite = collectionData._btnHexa;
                    _imageLineBgType[1].sprite = collectionData._bgLine;
                    _textType[1].text = collectionData._typeName;
                    _textType[1].DOColor(collectionData._typeColor, 0.5f);
                    _canvasType[0].DOFade(0f, 0.5f);
                    _canvasType[1].DOFade(1f, 0.5f);
                }
                else
                {
                    _current = 0;
                    _imageHexaType[0].sprite = collectionData._btnHexa;
                    _imageLineBgType[0].sprite = collectionData._bgLine;
                    _textType[0].text = collectionData._typeName;
                    _textType[0].DOColor(collectionData._typeColor, 0.5f);
                    _canvasType[1].DOFade(0f, 0.5f);
                    _canvasType[0].DOFade(1f, 0.5f);
                }
                // Stops at the first matching entry. A type with no entry leaves the display and
                // _current unchanged.
                return;
            }
        }
    }

    [Serializable]
    private class BtnCollectionData
    {
        public BallType _collectionType;
        public Sprite _btnHexa;
        public Sprite _bgLine;
        public string _typeName;
        public Color _typeColor;
    }
}
