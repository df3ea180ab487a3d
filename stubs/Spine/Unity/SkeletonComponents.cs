// Stand-in for the Spine runtime for Unity (namespace Spine.Unity): the skeleton asset and the two
// components that play it; only the members this project calls. Each frame moves the tracks'
// time on by Time.deltaTime * timeScale; nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>The skeleton's data asset; its SkeletonData holds the animations it can play.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized]
        SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                _skeletonData = new SkeletonData();
            }
            return _skeletonData;
        }
    }

    /// <summary>
    /// What both components share: the asset, the time scale and the playing state, made from
    /// the asset on first use (no asset: an empty skeleton, which has no animations).
    /// </summary>
    public abstract class SkeletonPlayer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;

        [NonSerialized]
        AnimationState _state;

        internal AnimationState playingState
        {
            get
            {
                if (_state == null)
                {
                    var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
                    _state = new AnimationState(new AnimationStateData(data));
                }
                return _state;
            }
        }

        void Update()
        {
            playingState.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>A skeleton in the world.</summary>
    public class SkeletonAnimation : SkeletonPlayer
    {
        public AnimationState state
        {
            get { return playingState; }
        }
    }

    /// <summary>A skeleton on a UI canvas.</summary>
    public class SkeletonGraphic : SkeletonPlayer, IAnimationStateComponent
    {
        public AnimationState AnimationState
        {
            get { return playingState; }
        }
    }
}
