// Stand-in for the DOTween package: DOMove and DOScale move a transform from where it is to the
// target over the duration, in scaled time; Kill stops a tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        Transform target;
        bool scale;
        Vector3 from, to;
        float duration, elapsed;

        internal static Tween Start(Transform target, bool scale, Vector3 to, float duration)
        {
            var tween = new Tween { target = target, scale = scale, from = scale ? target.localScale : target.position, to = to, duration = duration };
            running.Add(tween);
            return tween;
        }

        internal static void StepAll(float dt)
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.target == null) { running.Remove(tween); continue; }
                tween.elapsed += dt;
                var value = Vector3.Lerp(tween.from, tween.to, tween.elapsed / tween.duration);
                if (tween.scale) tween.target.localScale = value;
                else tween.target.position = value;
                if (tween.elapsed >= tween.duration) running.Remove(tween);
            }
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween tween) => Tween.running.Remove(tween);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => Tween.Start(target, false, endValue, duration);
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => Tween.Start(target, true, endValue, duration);
    }
}
