// Stand-in for the DOTween library (DG.Tweening): only the members this project calls.
// Holds the running tweens and checks them once at the end of every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static bool _subscribed;
        static float _lastUnscaledTime;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Kills, without OnComplete, every running tween whose target is the given object.</summary>
        public static int Kill(object target)
        {
            int count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.active && Equals(tween.target, target))
                {
                    tween.Kill();
                    count++;
                }
            }
            _tweens.RemoveAll(t => !t.active);
            return count;
        }

        internal static void Add(Tween tween)
        {
            if (!_subscribed)
            {
                _subscribed = true;
                PlayerLoop.FrameEnded += Update;
            }
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        static void Update()
        {
            if (Time.unscaledTime < _lastUnscaledTime)
            {
                // The clock went back (PlayerLoop.Reset): tweens of the old run are dropped.
                _tweens.Clear();
            }
            _lastUnscaledTime = Time.unscaledTime;
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.active || tween.nested)
                {
                    // Killed, or appended to a sequence during this check: the sequence runs it.
                    continue;
                }
                if (tween.target is Object target && target == null)
                {
                    // Its target was destroyed: the tween goes with it, as in DOTween's safe mode.
                    tween.active = false;
                }
                else if (tween.Advance(tween.Elapsed))
                {
                    tween.Finish();
                }
            }
            _tweens.RemoveAll(t => !t.active);
        }
    }
}
