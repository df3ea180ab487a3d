/*
 * Shows a badge with the number of unclaimed achievements. Update polls
 * G.ProfileService.NotClaimedAchievement every frame and reacts only when the value differs from
 * the one last seen. A positive count pops the badge up and writes the number, while zero shrinks
 * it away.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class AchievementNotification : MonoBehaviour {
    [SerializeField]
    private Text _notiNumber;


    private int notClaimedAchievement;
    // Use this for initialization
    void Start () {
        notClaimedAchievement = 0;
        // Starts hidden. The last-seen count is 0, so the badge stays hidden until a positive
        // count appears.
        this.gameObject.transform.localScale = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
        int count = G.ProfileService.NotClaimedAchievement;
        if (count != notClaimedAchievement)
        {
            if (count > 0)
            {
                // SetUpdate(true) makes the tween ignore Time.timeScale, so the badge still
                // animates while the game is paused.
                this.transform.DOScale(1.2f, 0.4f).SetUpdate(true).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                });
                // The label is written only for positive counts. When the count drops to zero the
                // old number stays behind the shrinking badge.
                _notiNumber.text = count.ToString();
            }
            else
            {
                this.transform.DOScale(0f, 0.4f).SetUpdate(true).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                });
            }
            notClaimedAchievement = count;
        }
	}
}
