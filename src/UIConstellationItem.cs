/*
 * Fades this object's CanvasGroup in or out over 0.25 seconds with DOTween, and sets a uniform X/Y
 * scale on an assigned RectTransform.
 */
using DG.Tweening;
using UnityEngine;

public class UIConstellationItem : MonoBehaviour
{
    [SerializeField] RectTransform _rect;

    CanvasGroup _canvasGroup;

    void Awake()
    {
        // SetShow depends on this cached reference, so Awake must run before it.
        _canvasGroup = this.GetComponent<CanvasGroup>();
    }

    public void SetShow(bool isShow)
    {
        if (isShow)
        {
            _canvasGroup.DOFade(1, 0.25f); 
        }
        else
        {
            _canvasGroup.DOFade(0, 0.25f);
        }
    }

    public void SetScale(float ratio)
    {
        // Z stays 1, so a ratio of 0.5 halves only the width and height.
        _rect.localScale = new Vector3(ratio, ratio, 1);
    }
}
