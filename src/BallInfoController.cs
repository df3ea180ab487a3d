/*
 * Shows one ball's details: sprite, name, description and three stat bars with number labels.
 * SetContent first shrinks each bar's X scale to zero, then regrows it to the stat divided by its
 * inspector maximum, so the bars animate from empty on every call. For a ball that isn't
 * collected, the bars stay at zero, the labels show "?", the description is empty, the sprite gets
 * a fully transparent tint and the lock image fades in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Data.Collection;

public class BallInfoController : MonoBehaviour
{
    [SerializeField]
    private Image _ballImage;

    [SerializeField]
    private Image _ballLock;

    [SerializeField]
    private Image _ballPower;

    [SerializeField]
    private Image _ballSpeed;

    [SerializeField]
    private Image _ballSize;

    [SerializeField]
    private Text _ballName;

    [SerializeField]
    private Text _ballDescription;

    [SerializeField]
    private Text _textBallPower;

    [SerializeField]
    private Text _textBallSpeed;

    [SerializeField]
    private Text _textBallSize;

    /// <summary>
    /// These maxima divide the stats to give bar scale. The range keeps them at 1 or more, so there
    /// is no division by zero. A stat above its max scales past 1; for example Attack 30 with
    /// _maxPw 20 gives 1.5.
    /// </summary>
    [Header("Max params")]
    [SerializeField]
    [Range(1, 50)]
    private float _maxPw;

    [SerializeField]
    [Range(1, 50)]
    private float _maxSp;

    [SerializeField]
    [Range(1, 50)]
    private float _maxSize;

    public void SetContent(BallData ballData, bool isCollected = true)
    {
        _ballImage.sprite = ballData.BallSprite.Load<Sprite>();
        _ballName.text = ballData.Name;

        if (isCollected)
        {
            _ballDescription.text = ballData.Description;
        }
        else
        {
            _ballDescription.text = string.Empty;
        }

        // The bar shrinks over 0.15s, and the regrow runs in OnComplete so it always starts from
        // zero. For example Attack 10 with _maxPw 20 ends at scale 0.5. The lambda captures this
        // call's ballData and isCollected.
        _ballPower.transform.DOScaleX(0, 0.15f).OnComplete(() =>
        {
            if (isCollected)
            {
                _ballPower.transform.DOScaleX(ballData.Attack / _maxPw, 0.2f);
            }
        });

        _ballSpeed.transform.DOScaleX(0, 0.15f).OnComplete(() =>
        {
            if (isCollected)
            {
                _ballSpeed.transform.DOScaleX(ballData.Speed / _maxSp, 0.2f);
            }
        });

        _ballSize.transform.DOScaleX(0, 0.15f).OnComplete(() =>
        {
            if (isCollected)
            {
                _ballSize.transform.DOScaleX(ballData.Size / _maxSize, 0.2f);
            }
        });

        if (isCollected)
        {
            // White with duration 0 restores full opacity at once, undoing the alpha-zero tint
            // left by an earlier call for a ball that isn't collected.
            _ballImage.DOColor(Color.white, 0);
            _ballLock.DOFade(0, 0.2f);
            _textBallSize.text = ballData.Size.ToString();
            _textBallPower.text = ballData.Attack.ToString();
            _textBallSpeed.text = ballData.Speed.ToString();
        }
        else
        {
            // The alpha is 0, so with duration 0 the sprite becomes invisible immediately.
            _ballImage.DOColor(new Color(0, 0.21568628f, 0.7294118f, 0f), 0);
            _ballLock.DOFade(1, 0.2f);
            _textBallSize.text = "?";
            _textBallPower.text = "?";
            _textBallSpeed.text = "?";
        }
    }
}
