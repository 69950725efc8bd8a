// Stand-in for DOTween (DG.Tweening, with its UI and TMP modules; not rebuilt): linear tweens advanced by the engine loop.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }

    // Reads its start value when made; each frame sets the value for the elapsed part of the duration,
    // the exact end value at the end, then calls OnComplete. Stops if its target is destroyed.
    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal System.Action<float> apply;
        internal System.Action onComplete;
        internal bool killed, complete;

        public bool IsActive() => !killed && !complete;
        /// <summary>
        /// Kill takes no complete argument in this stub, unlike DOTween's Kill(bool complete =
        /// false), so a tween cannot be completed while being killed.
        /// </summary>
        public void Kill() => killed = true;

        internal void Step(float dt)
        {
            if (!IsActive()) return;
            if (target == null) { killed = true; return; }
            elapsed += dt;
            if (elapsed < duration - 1e-5f) apply(elapsed / duration);   // the tolerance absorbs float sums of frame times
            else
            {
                apply(1f);
                complete = true;
                onComplete?.Invoke();
            }
        }
    }

    internal static class Tweens
    {
        static readonly List<Tween> running = new List<Tween>();

        static Tweens()
        {
            EngineLoop.Ticked += dt =>
            {
                foreach (var t in running.ToArray())
                {
                    try { t.Step(dt); }
                    catch (System.Exception e) { t.killed = true; Debug.LogError(e.ToString()); }
                }
                running.RemoveAll(t => !t.IsActive());
            };
            EngineLoop.Resetting += () =>
            {
                foreach (var t in running) t.killed = true;
                running.Clear();
            };
        }

        internal static Tween Start(Object target, float duration, System.Action<float> apply)
        {
            var tween = new Tween { target = target, duration = duration, apply = apply };
            running.Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float p) => p >= 1 ? b : a + (b - a) * p;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => p >= 1 ? b : a + (b - a) * p;
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration)
        {
            var from = t.position;
            return Tweens.Start(t, duration, p => t.position = Tweens.Lerp(from, endValue, p));
        }

        public static Tween DOMoveY(this Transform t, float endValue, float duration)
        {
            float from = t.position.y;
            return Tweens.Start(t, duration, p =>
            {
                var v = t.position;
                v.y = Tweens.Lerp(from, endValue, p);
                t.position = v;
            });
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            var from = t.localScale;
            return Tweens.Start(t, duration, p => t.localScale = Tweens.Lerp(from, endValue, p));
        }

        // Moves straight to endValue while hopping numJumps parabolic arcs of height jumpPower.
        public static Tween DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // DOTween's DOJump returns a Sequence and takes an optional snapping flag; in this
            // stub it is a single Tween with no snapping.
            var from = t.position;
            return Tweens.Start(t, duration, p =>
            {
                float f = p * numJumps % 1f;
                t.position = Tweens.Lerp(from, endValue, p) + (p >= 1 ? Vector3.zero : new Vector3(0, 4f * jumpPower * f * (1 - f), 0));
            });
        }

        public static Tween DOFillAmount(this Image image, float endValue, float duration)
        {
            float from = image.fillAmount;
            return Tweens.Start(image, duration, p => image.fillAmount = Tweens.Lerp(from, endValue, p));
        }

        public static Tween DOFade(this Image image, float endValue, float duration) => Fade(image, endValue, duration);

        public static Tween DOFade(this TMP_Text text, float endValue, float duration) => Fade(text, endValue, duration);

        static Tween Fade(Graphic g, float endValue, float duration)
        {
            float from = g.color.a;
            return Tweens.Start(g, duration, p =>
            {
                var c = g.color;
                c.a = Tweens.Lerp(from, endValue, p);
                g.color = c;
            });
        }

        public static Tween OnComplete(this Tween t, System.Action action)
        {
            t.onComplete = action;
            return t;
        }

        // For `yield return`: the coroutine runner waits while keepWaiting is true.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);
    }

    sealed class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        public TweenWait(Tween tween) { this.tween = tween; }
        public override bool keepWaiting => tween.IsActive();
    }
}
