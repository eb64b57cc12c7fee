// Stand-in for Pixelplacement's Tween: Position, Rotation and Value interpolate (linearly) over
// simulated time after their delay, and call the callbacks they are given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pixelplacement
{
    public class TweenBase
    {
        internal Func<bool> ownerGone;
        internal Action begin;
        internal Action<float> apply;
        internal Action startCallback, completeCallback;
        internal float duration, startTime;
        bool started;

        /// <summary>Advances the tween; true once it has finished or its target is gone.</summary>
        internal bool Step()
        {
            if (ownerGone()) return true;
            float elapsed = Time.time - startTime;
            if (elapsed < 0) return false;
            if (!started)
            {
                started = true;
                begin?.Invoke();
                startCallback?.Invoke();
            }
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(t);
            if (t < 1) return false;
            completeCallback?.Invoke();
            return true;
        }
    }

    public static class Tween
    {
        public enum LoopType { None, Loop, PingPong }

        static readonly List<TweenBase> running = new List<TweenBase>();

        static Tween()
        {
            EngineLoop.LateTick += () =>
            {
                foreach (TweenBase tween in running.ToArray())
                {
                    bool done;
                    try { done = tween.Step(); }
                    catch (Exception e) { Debug.LogException(e); done = true; }
                    if (done) running.Remove(tween);
                }
            };
        }

        static TweenBase Run(Func<bool> ownerGone, Action begin, Action<float> apply, float duration, float delay, Action startCallback, Action completeCallback)
        {
            var tween = new TweenBase
            {
                ownerGone = ownerGone, begin = begin, apply = apply, duration = duration,
                startTime = Time.time + delay, startCallback = startCallback, completeCallback = completeCallback
            };
            running.Add(tween);
            return tween;
        }

        /// <summary>
        /// easeCurve, loop and obeyTimescale are ignored here, as they are in Rotation and Value,
        /// so each tween plays once along a straight line on Time.time. Pixelplacement's Tween
        /// shapes its progress by the curve, repeats for Loop and PingPong, and runs on unscaled
        /// time when obeyTimescale is false.
        /// </summary>
        public static TweenBase Position(Transform target, Vector3 endValue, float duration, float delay = 0, AnimationCurve easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Vector3 start = default;
            return Run(() => target == null, () => start = target.position, t => target.position = Vector3.Lerp(start, endValue, t),
                duration, delay, startCallback, completeCallback);
        }

        public static TweenBase Rotation(Transform target, Quaternion endValue, float duration, float delay = 0, AnimationCurve easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Quaternion start = default;
            return Run(() => target == null, () => start = target.rotation, t => target.rotation = Quaternion.Slerp(start, endValue, t),
                duration, delay, startCallback, completeCallback);
        }

        public static TweenBase Value(Color startValue, Color endValue, Action<Color> valueUpdatedCallback, float duration, float delay,
            AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
            => Run(() => false, null, t => valueUpdatedCallback(Color.Lerp(startValue, endValue, t)), duration, delay, startCallback, completeCallback);
    }
}
