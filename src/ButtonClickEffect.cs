/*
 * On each pointer click, a DOTween sequence shrinks the object and then scales it back to its
 * starting size, and OnEffectDone is called when it finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonClickEffect : MonoBehaviour, IPointerClickHandler {
    private Vector3 _originScale;
    [SerializeField]
    private float _deltaChange = 0.1f;
    [SerializeField]
    private float _speed = 0.1f;

    public Action OnEffectDone;

    public float ActionTime {
        get { return _speed * 2; }
    }

    /// <summary>
    /// The scale is captured once here, so a click during a running effect still returns the object
    /// to its true size.
    /// </summary>
    private void Start() {
        _originScale = transform.localScale;
    }

    public void OnPointerClick(PointerEventData eventData) {
        Sequence sequence = DOTween.Sequence();
        // DOScale with a float sets all three axes to the origin x minus the change, e.g. 1 - 0.1
        // = 0.9.
        sequence.Append(transform.DOScale(_originScale.x - _deltaChange, _speed));
        // SetUpdate(true) runs the tween on unscaled time, so it plays even while Time.timeScale
        // is zero. The two steps together last ActionTime.
        sequence.Append(transform.DOScale(_originScale, _speed)).SetUpdate(true).Play().OnComplete(() => { 
            if(OnEffectDone != null) {
                OnEffectDone();
            }
        });
    }
}
