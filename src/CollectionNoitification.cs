/*
 * Shows a badge with the number of new balls. Update polls G.CollectionNotif.GetNumNewBall() each
 * frame and animates only when the value changes: it pops up to 1.2 scale with the count, or
 * shrinks to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CollectionNoitification : MonoBehaviour
{
    [SerializeField]
    private Text _txtNewBall;

    /// <summary>
    /// Starts at the default of 0, so an initial count of zero causes no animation.
    /// </summary>
    private int notClaimedBall;
    // Use this for initialization
    void Start()
    {
        this.gameObject.transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        int count = G.CollectionNotif.GetNumNewBall();
        if (count != notClaimedBall)
        {
            if (count > 0)
            {
                this.transform.DOScale(1.2f, 0.4f).SetUpdate(true).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                });
                _txtNewBall.text = count.ToString();
            }
            else
            {
                this.transform.DOScale(0f, 0.4f).SetUpdate(true).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                });
            }
            notClaimedBall = count;
        }
    }
}
