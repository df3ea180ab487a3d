// Stand-in for the Spine runtime (namespace Spine): plain holders of the skeleton data and the
// playing tracks; only the members this project calls. Nothing is drawn or posed.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A named clip of a skeleton; Duration is in seconds of track time.</summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    /// <summary>The skeleton's setup data; its Animations are what the skeleton can play.</summary>
    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();

        /// <summary>Null when there is no animation of that name.</summary>
        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }
    }

    /// <summary>One animation playing on a track; TrackTime counts the seconds it has played.</summary>
    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public float TrackTime { get; set; }
    }

    /// <summary>The posed skeleton; nothing is posed here, it is named by Spine.Unity's interfaces only.</summary>
    public class Skeleton
    {
    }

    /// <summary>The tracks of a skeleton; Update(delta) moves every track's time on.</summary>
    public class AnimationState
    {
        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; private set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var entry = new TrackEntry { Animation = animation };
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Null when nothing plays on that track.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        /// <summary>Every track goes on with an empty animation (no keys, no length).</summary>
        public void SetEmptyAnimations(float mixDuration)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                if (_tracks[i] != null)
                {
                    SetAnimation(i, new Animation("<empty>", 0f), false);
                }
            }
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }

        public void Update(float delta)
        {
            foreach (var entry in _tracks)
            {
                if (entry != null)
                {
                    entry.TrackTime += delta;
                }
            }
        }
    }
}
