/*
 * Tweens the object from startPos to endPos over twice transitionTime, scaling from zero up to 1.5
 * and then down to 0.2. When the move ends it runs the optional callback and hands the object to
 * Assets.Destroy.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AddCoinEffect : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void PlayMoveAnimation(Vector3 startPos, Vector3 endPos, float transitionTime = 1.0f, Action callback = null)
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1.5f, transitionTime).OnComplete(() => { transform.DOScale(0.2f, transitionTime); });

        transform.position = startPos;
        transform.DOMove(endPos, transitionTime * 2).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }

            Assets.Destroy(gameObject);
        });
    }
}
