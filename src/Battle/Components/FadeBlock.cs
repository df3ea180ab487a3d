/*
 * Fades every sprite under the object in or out over one second by tweening material alpha. When
 * the pool recycles the object, alpha is restored to 1 so a faded block comes back visible.
 */
using DG.Tweening;
using UnityEngine;
using Util;

namespace Battle.Components
{
public class FadeBlock : MonoBehaviour, IPoolListener
{
    SpriteRenderer[] _spriteRenderers;

    void Awake()
    {
        // Renderers are gathered once in Awake, so sprites added later are neither faded nor
        // restored.
        _spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
    }

    public void DoFadeOut()
    {
        foreach (var spriteRenderer in _spriteRenderers)
        {
            spriteRenderer.material.DOFade(0, 1);
        }
    }
    
    public void DoFadeIn()
    {
        foreach (var spriteRenderer in _spriteRenderers)
        {
            spriteRenderer.material.DOFade(1, 1);
        }
    }

    public void OnSpawn()
    {

    }

    public void OnRecycle()
    {
        foreach (var spriteRenderer in _spriteRenderers)
        {
            spriteRenderer.material.color = new Color(spriteRenderer.material.color.r,
                spriteRenderer.material.color.g,
                spriteRenderer.material.color.b,
                1);
        }
    }
}
}
