// Stand-in for DOTween (DG.Tweening), written from the scripts' calls: tweens and sequences that
// move values over time, driven by the engine stand-in's frame loop. The default ease is OutQuad.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal float elapsed;
        Func<Action<float>> begin;
        Action<float> apply;

        internal Tween()
        {
        }

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.active.Add(this);
        }

        /// <summary>Whether the tween's target is gone, which stops it.</summary>
        internal virtual bool Dead
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }

        internal virtual float Length
        {
            get { return delay + duration; }
        }

        /// <summary>Puts the value where it stands at time t from the start; true once finished.</summary>
        internal virtual bool Goto(float t)
        {
            if (t < delay || Dead)
            {
                return t >= Length;
            }
            if (apply == null)
            {
                apply = begin();
            }
            float p = duration <= 0f ? 1f : Math.Min(1f, (t - delay) / duration);
            apply(Eased(p));
            return p >= 1f;
        }

        internal virtual void Rewind()
        {
            apply = null;
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InOutQuad:
                    return p < 0.5f ? 2f * p * p : 1f - (2f - 2f * p) * (2f - 2f * p) / 2f;
                default:
                    return 1f - (1f - p) * (1f - p);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float at, Tween tween)>();
        internal int loops = 1;
        int loopsDone;

        internal override bool Dead
        {
            get { return items.Count > 0 && items.TrueForAll(i => i.tween.Dead); }
        }

        public Sequence Append(Tween tween)
        {
            DOTween.active.Remove(tween);
            items.Add((duration, tween));
            duration += tween.Length;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = (items[i].at + interval, items[i].tween);
            }
            duration += interval;
            return this;
        }

        internal override bool Goto(float t)
        {
            float local = t - delay;
            if (local < 0f)
            {
                return false;
            }
            foreach ((float at, Tween tween) in items)
            {
                if (local >= at)
                {
                    tween.Goto(local - at);
                }
            }
            if (local < duration)
            {
                return false;
            }
            loopsDone++;
            if (loops >= 0 && loopsDone >= loops)
            {
                return true;
            }
            elapsed -= duration;
            Rewind();
            return false;
        }

        internal override void Rewind()
        {
            items.ForEach(i => i.tween.Rewind());
        }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        internal static void Reset()
        {
            active.Clear();
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            active.Add(sequence);
            return sequence;
        }

        /// <summary>Moves every running tween on by this frame's time, scaled or not.</summary>
        internal static void Update()
        {
            foreach (Tween tween in active.ToArray())
            {
                tween.elapsed += tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (tween.Dead || tween.Goto(tween.elapsed))
                {
                    active.Remove(tween);
                }
            }
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it stands.</summary>
        public static void Kill(this Tween tween)
        {
            DOTween.active.Remove(tween);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>True runs the tween on unscaled time, so it plays while the game is paused.</summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.unscaled = isIndependentUpdate;
            return tween;
        }

        /// <summary>-1 loops for ever.</summary>
        public static Sequence SetLoops(this Sequence sequence, int loops)
        {
            sequence.loops = loops;
            return sequence;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Vector3.LerpUnclamped(from, endValue, p);
            });
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = Vector3.LerpUnclamped(from, endValue, p);
            });
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = new Vector3(from.x, from.y + (endValue - from.y) * p, from.z);
            });
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = from + (endValue - from) * p;
            });
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * p);
            });
        }
    }
}
