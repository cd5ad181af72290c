// Stand-in for DOTween (DG.Tweening): real tweens and sequences, stepped by the frame loop, with the
// Transform and Material shortcuts the scripts call. A tween whose target is destroyed stops quietly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        OutCubic
    }

    public class Tween
    {
        internal float m_duration;
        internal float m_elapsed;
        internal int m_loops = 1;
        internal bool m_paused;
        internal bool m_done;
        internal TweenCallback m_onComplete;

        internal Tween()
        {
            DOTween.s_tweens.Add(this);
        }

        internal virtual bool TargetLost
        {
            get { return false; }
        }

        // Puts the tween at the given time of one loop; calls its OnComplete when it first reaches the end.
        internal virtual void Goto(float time)
        {
            if (time >= m_duration && !m_done)
            {
                m_done = true;
                if (m_onComplete != null)
                {
                    m_onComplete();
                }
            }
        }

        internal virtual void Rewind()
        {
            m_done = false;
        }

        // Advances a running tween; false once it has ended or lost its target.
        internal bool Step(float deltaTime)
        {
            if (m_paused)
            {
                return true;
            }
            if (TargetLost)
            {
                return false;
            }
            m_elapsed += deltaTime;
            // Each finished loop runs Goto to the end and then Rewind, which clears m_done, so
            // OnComplete fires at the end of every loop, even with -1 loops. DOTween fires
            // OnComplete once, after the last loop, and never for endless loops.
            while (m_loops != 1 && m_duration > 0 && m_elapsed >= m_duration)
            {
                Goto(m_duration);
                Rewind();
                m_elapsed -= m_duration;
                m_loops = m_loops > 1 ? m_loops - 1 : m_loops;
            }
            Goto(Math.Min(m_elapsed, m_duration));
            return m_elapsed < m_duration;
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object m_target;
        private readonly Func<Action<float>> m_begin;
        private Action<float> m_apply;
        internal Ease m_ease;

        // begin reads the start value when the tween starts and gives the setter for an eased progress.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            m_target = target;
            m_duration = duration;
            m_begin = begin;
        }

        internal override bool TargetLost
        {
            get { return !m_target; }
        }

        internal override void Goto(float time)
        {
            if (m_apply == null)
            {
                m_apply = m_begin();
            }
            float k = m_duration > 0 ? Math.Min(time / m_duration, 1) : 1;
            m_apply(m_ease == Ease.OutCubic ? 1 - (1 - k) * (1 - k) * (1 - k) : 1 - (1 - k) * (1 - k));
            base.Goto(time);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> m_items = new List<KeyValuePair<float, Tween>>();

        internal override bool TargetLost
        {
            get { return m_items.Exists(item => item.Value.TargetLost); }
        }

        public Sequence Append(Tween tween)
        {
            DOTween.s_tweens.Remove(tween);
            m_items.Add(new KeyValuePair<float, Tween>(m_duration, tween));
            m_duration += tween.m_duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_duration += interval;
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (KeyValuePair<float, Tween> item in m_items)
            {
                if (time >= item.Key)
                {
                    // A nested tween plays once over its own m_duration; its SetLoops is ignored
                    // inside a Sequence, and Append counts a single loop of it. DOTween plays
                    // nested loops and counts their full length.
                    item.Value.Goto(time >= item.Key + item.Value.m_duration ? item.Value.m_duration : time - item.Key);
                }
            }
            base.Goto(time);
        }

        internal override void Rewind()
        {
            base.Rewind();
            foreach (KeyValuePair<float, Tween> item in m_items)
            {
                item.Value.Rewind();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                bool running;
                try
                {
                    running = tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("DOTween: a tween's callback failed: " + e);
                    running = false;
                }
                if (!running)
                {
                    s_tweens.Remove(tween);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tweener
        {
            tween.m_ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.m_onComplete = action;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.m_loops = loops;
            return tween;
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            tween.m_paused = true;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            tween.m_paused = false;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        // A tween of one float, read when the tween starts.
        private static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return new Tweener(target, duration, () =>
            {
                float from = get();
                return k => set(from + (endValue - from) * k);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x, x => target.localPosition.x = x, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, y => target.localPosition.y = y, endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale.x, x => target.localScale.x = x, endValue);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale.y, y => target.localScale.y = y, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return k => target.localPosition = from + (endValue - from) * k;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = from + (new Vector3(endValue, endValue, endValue) - from) * k;
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                return k => target.localRotation = Quaternion.Lerp(from, Quaternion.Euler(endValue), k);
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.rotation;
                return k => target.rotation = Quaternion.Lerp(from, Quaternion.Euler(endValue), k);
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = Color.Lerp(from, endValue, k);
            });
        }
    }
}
