/*
 * Draws an achievement's star level, using a single star when count is 1 and a row of stars
 * otherwise. Stars are shown by swapping between an active and an inactive sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementStarLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject _fiveStars;
    [SerializeField]
    private GameObject _oneStar;
    [SerializeField]
    private Image _oneStarImage;
    [SerializeField]
    private Image[] _listFiveStarsImage;

    [Space]
    [SerializeField]
    private Sprite _activeStar;
    [Space]
    [SerializeField]
    private Sprite _deactiveStar;

    public void SetStarLevel(int level, int count)
    {
        if (count == 1)
        {
            _fiveStars.SetActive(false);
            _oneStar.SetActive(true);

            // In single-star mode, any level of 0 or more lights the star and a negative level
            // leaves it dark.
            if (level < 0)
            {
                _oneStarImage.sprite = _deactiveStar;
            }
            else
            {
                _oneStarImage.sprite = _activeStar;
            }
        }
        else
        {
            _fiveStars.SetActive(true);
            _oneStar.SetActive(false);
            for (int i = 0; i < _listFiveStarsImage.Length; i++)
            {
                // Indices 0 through level are lit. For example, level 2 lights the first three
                // stars, and level -1 leaves every star dark.
                if (i <= level)
                {
                    _listFiveStarsImage[i].sprite = _activeStar;
                }
                else
                {
                    _listFiveStarsImage[i].sprite = _deactiveStar;
                }
            }
        }
    }
}
