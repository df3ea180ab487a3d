/*
 * Shows how many new balls exist for one ball type. Nothing polls it; it updates only when Refresh
 * is called, for example from CollectionNotifRefresher.
 */
using DG.Tweening;
using Data.Collection;
using UnityEngine;
using UnityEngine.UI;
public class CollectionTypeNotification : MonoBehaviour
{
    [SerializeField]
    private BallType _ballType;
    [SerializeField]
    private Text _txtBallCount;
    public void Refresh()
    {
        // The enum value is passed as an int to select this type's count.
        int count = G.CollectionNotif.GetNumNewBall((int)_ballType);
        if (count > 0)
        {
            // Pops up to normal scale 1, not 1.2, and uses unscaled time so the tween also runs
            // while paused.
            this.transform.DOScale(1f, 0.4f).SetUpdate(true).SetEase(Ease.InOutBack).OnComplete(() =>
            {
            });
            _txtBallCount.text = count.ToString();
        }
        else
        {
            this.transform.DOScale(0f, 0.4f).SetUpdate(true).SetEase(Ease.InOutBack).OnComplete(() =>
            {
            });
        }
    }
}
