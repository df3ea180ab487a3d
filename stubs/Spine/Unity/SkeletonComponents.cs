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

    /// <summary>A skeleton in the world.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;

        [NonSerialized]
        AnimationState _state;

        public AnimationState state
        {
            get
            {
                if (_state == null)
                {
                    _state = SkeletonComponents.NewState(skeletonDataAsset);
                }
                return _state;
            }
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    /// <summary>A skeleton on a UI canvas.</summary>
    public class SkeletonGraphic : MonoBehaviour, IAnimationStateComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;

        [NonSerialized]
        AnimationState _state;

        public AnimationState AnimationState
        {
            get
            {
                if (_state == null)
                {
                    _state = SkeletonComponents.NewState(skeletonDataAsset);
                }
                return _state;
            }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    static class SkeletonComponents
    {
        /// <summary>No asset set: an empty skeleton, which has no animations.</summary>
        internal static AnimationState NewState(SkeletonDataAsset asset)
        {
            var data = asset != null ? asset.GetSkeletonData(false) : new SkeletonData();
            return new AnimationState(new AnimationStateData(data));
        }
    }
}
