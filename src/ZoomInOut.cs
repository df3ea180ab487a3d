using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class ZoomInOut : MonoBehaviour
{
    public float Delta = 0.9f;
    public float Duration = 0.3f;
    private Sequence mySequence;
    // Use this for initialization
    void Start()
    {
        // Shrinks to Delta of full size, then back, Duration each, looping forever. With the
        // defaults 0.9 and 0.3, one pulse takes 0.6 s.
        mySequence = DOTween.Sequence();
        mySequence.Append(gameObject.transform.DOScale(Vector3.one * Delta, Duration));
        mySequence.Append(gameObject.transform.DOScale(Vector3.one, Duration));
        mySequence.SetLoops(-1, LoopType.Yoyo);
    }

    // The loop never ends by itself, so it is killed with the object.
    void OnDestroy()
    {
        if (mySequence != null)
        {
            mySequence.Kill();
        }
    }
}
