/*
 * Plays a named Spine animation once, sped up or slowed so it lasts a set time, then deactivates
 * its own game object when that time runs out in Update.
 */
using UnityEngine;

namespace Battle.Components {

    public class HighScoreEffect: MonoBehaviour {

        [SerializeField] Spine.Unity.SkeletonAnimation _animation = default;
        [SerializeField] string _animationName = default;
        [SerializeField] float _autoHideInSeconds = 1f;

        float _remainInSeconds;

        public void Show() {
            gameObject.SetActive(true);

            var animation = _animation.state.Data.SkeletonData.FindAnimation(_animationName);
            // Speed factor that makes the clip fill the hide delay: a 2-second clip with 1 second
            // to hide plays at 2x.
            _animation.timeScale = animation.Duration / _autoHideInSeconds;
            _animation.state.SetAnimation(0, animation, loop: false);
            _remainInSeconds = _autoHideInSeconds;
        }

        public void Update() {
            // A remainder at or below zero means no countdown is running.
            if (_remainInSeconds > 0f) {
                _remainInSeconds -= Time.deltaTime;
                if (_remainInSeconds <= 0f) {
                    hide();
                }
            }
        }

        void hide() {
            gameObject.SetActive(false);
        }
    }
}
