/*
 * One cell in the collection grid. SetContent stores the ball id and reads the collected and new
 * flags from the global profile and notification services. It then shows either the sprite or the
 * lock, and selects the cell if this is the player's current ball. A click plays a sound; for a
 * collected ball it also clears and saves its new-ball entry, then raises OnClicked. SetActive
 * cross-fades the idle and active backgrounds and raises OnSelected when selected.
 */
using System;
using Data.Collection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes.Collection
{
    public class CollectionItem : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField]
        private Button _selectBtn;
        [SerializeField]
        private Image _ballImage;
        [SerializeField]
        private RectTransform _redDot;
        [SerializeField]
        private Image _bgIdle;
        [SerializeField]
        private Image _bgActive;
        [SerializeField]
        private GameObject _lock;

        public Action OnClicked;
        public Action OnSelected;

        private bool _isSelected;
        private bool _isCollected;
        private bool _isNewBall;
        private string _ballId;

        public string BallId
        {
            get { return _ballId; }
        }

        private void Start()
        {
            _selectBtn.onClick.RemoveAllListeners();
            _selectBtn.onClick.AddListener(() =>
            {
                onBtnClick();
            });
        }

        public void SetContent(BallData ballData)
        {
            _ballId = ballData.Id;
            _isCollected = G.ProfileService.IsBallCollected(_ballId);
            _isNewBall = G.CollectionNotif.IsContainBall(_ballId);
            _ballImage.sprite = ballData.BallSprite.Load<Sprite>();

            _lock.SetActive(!_isCollected);
            _ballImage.gameObject.SetActive(_isCollected);
            _redDot.gameObject.SetActive(false);

            // This can fire OnSelected during setup, so subscribers attached after SetContent miss
            // it for the current ball.
            SetActive(G.ProfileService.CurrentBallData().Id == _ballId);
        }

        private void onBtnClick()
        {
            Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.BUTTON);

            // For a ball that isn't collected, only the sound and OnClicked run; its new flag
            // stays stored.
            if (_isCollected)
            {
                _isNewBall = false;
                _redDot.gameObject.SetActive(_isNewBall);
                G.CollectionNotif.RemoveNewBall(_ballId);
                G.CollectionNotif.Save();
            }

            if (OnClicked != null)
            {
                OnClicked();
            }
        }

        public void SetActive(bool isSelected)
        {
            _isSelected = isSelected;
            // Killing earlier fades stops quick select and deselect calls from leaving two
            // competing tweens.
            DOTween.Kill(_bgIdle);
            DOTween.Kill(_bgActive);

            if (_isSelected)
            {
                _bgIdle.DOFade(0, 0.25f);
                _bgActive.DOFade(1, 0.25f);
                if (OnSelected != null)
                {
                    OnSelected();
                }
            }
            else
            {
                _bgIdle.DOFade(1, 0.25f);
                _bgActive.DOFade(0, 0.25f);
            }
        }


    }
}
