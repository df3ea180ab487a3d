// Stand-in for the DOTween library (DG.Tweening): only the members this project calls.
// No curves: a tween sets its end value and runs OnComplete once its delay + duration has passed
// on the stand-in's clock (Time.time, or Time.unscaledTime after SetUpdate(true)), checked at the
// end of each frame (UnityEngine.PlayerLoop.FrameEnded).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        InBack,
        InOutBack
    }

    public enum LoopType
    {
        Yoyo
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal bool unscaled;
        internal Action onComplete;
        internal bool active = true;
        internal bool nested;
        bool _endSet;
        readonly float _startTime = Time.time;
        readonly float _startUnscaledTime = Time.unscaledTime;

        protected Tween()
        {
            DOTween.Add(this);
        }

        /// <summary>Seconds of one pass, without the delay.</summary>
        internal abstract float Duration { get; }

        /// <summary>Sets the end values of everything this tween drives.</summary>
        internal abstract void ApplyEnd();

        /// <summary>Time from delay start to end, one pass when loops are endless.</summary>
        internal float FullDuration
        {
            get { return delay + Duration * Math.Max(loops, 1); }
        }

        /// <summary>Seconds since the tween was made, plus a little for the float clock's rounding.</summary>
        internal float Elapsed
        {
            get { return (unscaled ? Time.unscaledTime - _startUnscaledTime : Time.time - _startTime) + 1e-4f; }
        }

        /// <summary>Brings the tween to the given time since its start; true once it is complete.</summary>
        internal virtual bool Advance(float elapsed)
        {
            if (elapsed < delay + Duration)
            {
                return false;
            }
            if (!_endSet)
            {
                // Endless loops keep the end value from the first pass on.
                _endSet = true;
                ApplyEnd();
            }
            return loops >= 0 && elapsed >= FullDuration;
        }

        internal void Finish()
        {
            active = false;
            ApplyEnd();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active || nested)
            {
                return;
            }
            if (complete)
            {
                Finish();
            }
            active = false;
        }

        /// <summary>Sends the tween to its end now; endless loops have no end, so it does nothing to them.</summary>
        public void Complete()
        {
            if (active && !nested && loops >= 0)
            {
                Finish();
            }
        }

        public bool IsPlaying()
        {
            return active;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly float _duration;
        readonly Action _setEnd;

        internal Tweener(object target, float duration, Action setEnd)
        {
            this.target = target;
            _duration = duration;
            _setEnd = setEnd;
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        internal override void ApplyEnd()
        {
            _setEnd();
        }
    }

    /// <summary>Runs its parts one after another: each part's end value is set when its own time comes.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> _parts = new List<Tween>();
        readonly List<float> _ends = new List<float>();
        readonly List<bool> _done = new List<bool>();
        float _duration;
        int _pass;

        internal Sequence()
        {
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        public Sequence Append(Tween tween)
        {
            tween.nested = true;
            DOTween.Remove(tween);
            _duration += tween.FullDuration;
            _parts.Add(tween);
            _ends.Add(_duration);
            _done.Add(false);
            return this;
        }

        internal override void ApplyEnd()
        {
            RunPartsUpTo(float.MaxValue);
        }

        internal override bool Advance(float elapsed)
        {
            float local = elapsed - delay;
            if (local < 0)
            {
                return false;
            }
            if (loops >= 0 && local >= _duration * loops)
            {
                return true;
            }
            int pass = _duration > 0 ? (int) (local / _duration) : 0;
            if (pass > _pass)
            {
                // A new pass: what the old pass left undone comes first.
                RunPartsUpTo(float.MaxValue);
                for (int i = 0; i < _done.Count; i++)
                {
                    _done[i] = false;
                }
                _pass = pass;
            }
            RunPartsUpTo(local - pass * _duration);
            return false;
        }

        void RunPartsUpTo(float time)
        {
            for (int i = 0; i < _parts.Count && _ends[i] <= time; i++)
            {
                if (!_done[i])
                {
                    _done[i] = true;
                    _parts[i].ApplyEnd();
                    if (_parts[i].onComplete != null)
                    {
                        _parts[i].onComplete();
                    }
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        /// <summary>-1 loops forever (never completes); n completes after n times the duration.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        /// <summary>True: the tween runs on unscaled time, so it goes on while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens play as soon as they are made; this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
