/*
 * Plays or stops a star's Spine animation through whichever Spine component the object carries: a
 * world-space SkeletonAnimation or a UI SkeletonGraphic.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

namespace Battle.Constellation
{
    public class Star : MonoBehaviour
    {
        private SkeletonAnimation _skeletonAnimation;
        private SkeletonGraphic _skeletonGraphic;

        /// <summary>
        /// Caches both components; when both exist, active and deActive use only the
        /// SkeletonAnimation.
        /// </summary>
        private void Awake()
        {
            if (_skeletonAnimation == null)
            {
                _skeletonAnimation = GetComponent<SkeletonAnimation>();
            }

            if (_skeletonGraphic == null)
            {
                _skeletonGraphic = GetComponent<SkeletonGraphic>();
            }
        }

        public void SetActive(bool isActive = true)
        {
            if (isActive)
            {
                active();
            }
            else
            {
                deActive();
            }
        }

        /// <summary>
        /// Enables the renderer and plays the clip named animation once on track 0, without
        /// looping.
        /// </summary>
        private void active()
        {
            if (_skeletonAnimation != null)
            {
                _skeletonAnimation.enabled = true;
                
                _skeletonAnimation.state.SetAnimation(0, "animation", false);
            }
            else if (_skeletonGraphic != null)
            {
                _skeletonGraphic.enabled = true;
                
                _skeletonGraphic.AnimationState.SetAnimation(0, "animation", false);
            }
        }

        /// <summary>
        /// Only disables the component; the animation state is left as it was.
        /// </summary>
        private void deActive()
        {
            if (_skeletonAnimation != null)
            {
                _skeletonAnimation.enabled = false;
            }
            else if (_skeletonGraphic != null)
            {
                _skeletonGraphic.enabled = false;
            }
        }
    }
}
