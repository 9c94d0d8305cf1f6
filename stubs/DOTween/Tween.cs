// A small working replacement of DOTween (not DOTween's code): tweens and sequences that move
// values over the stand-in engine's frames, driven on scaled time by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these five eases exist in this stub, while DOTween's Ease enum offers many more curves.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        OutQuad,
        OutBack
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        internal Ease m_ease = Ease.OutQuad;
        internal bool m_paused;
        internal int m_loops = 1;
        internal float m_elapsed;

        internal abstract float duration { get; }

        /// <summary>
        /// Moves to position (0..duration) on this tween's own timeline.
        /// </summary>
        internal abstract void goTo(float position);

        /// <summary>
        /// The target whose destruction drops the tween; null for none.
        /// </summary>
        internal virtual UnityEngine.Object target { get { return null; } }

        public void Pause()
        {
            m_paused = true;
        }

        /// <summary>
        /// Kill here takes no complete flag and never jumps the target to its end value, unlike
        /// DOTween's Kill(bool complete = false), which can do so when complete is true.
        /// </summary>
        public void Kill()
        {
            DOTween.s_tweens.Remove(this);
        }

        /// <summary>
        /// Advances by dt; false once the tween is complete.
        /// </summary>
        internal bool advance(float dt)
        {
            m_elapsed += dt;
            float dur = duration;
            while (m_elapsed >= dur && (m_loops < 0 || m_loops > 1) && dur > 0)
            {
                goTo(dur);
                m_elapsed -= dur;
                if (m_loops > 0)
                {
                    m_loops--;
                }
                restart();
            }
            goTo(Math.Min(m_elapsed, dur));
            return m_elapsed < dur;
        }

        internal virtual void restart()
        {
        }

        internal static float eased(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutBack:
                    const float c1 = 1.70158f, c3 = c1 + 1f;
                    return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Moves one value from the value it finds when it starts to its end value.
    /// </summary>
    public class Tweener : Tween
    {
        readonly UnityEngine.Object m_target;
        readonly float m_duration;
        readonly Func<Vector3> m_getter;
        readonly Action<Vector3> m_setter;
        readonly Func<Vector3, Vector3, float, Vector3> m_lerp;
        readonly Vector3 m_end;
        bool m_started;
        Vector3 m_start;

        internal Tweener(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, Func<Vector3, Vector3, float, Vector3> lerp = null)
        {
            m_target = target;
            m_duration = duration;
            m_getter = getter;
            m_setter = setter;
            m_end = end;
            m_lerp = lerp ?? ((a, b, t) => a + (b - a) * t);
        }

        internal override float duration { get { return m_duration; } }
        internal override UnityEngine.Object target { get { return m_target; } }

        internal override void goTo(float position)
        {
            if (m_target == null)
            {
                return;
            }
            if (!m_started)
            {
                m_started = true;
                m_start = m_getter();
            }
            float t = m_duration <= 0 ? 1f : eased(m_ease, Math.Min(1f, position / m_duration));
            m_setter(m_lerp(m_start, m_end, t));
        }
    }

    public class Sequence : Tween
    {
        class Entry
        {
            public float m_at;
            public Tween m_tween;
            public TweenCallback m_callback;
            public bool m_done;
        }

        readonly List<Entry> m_entries = new List<Entry>();
        float m_end;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        internal override float duration { get { return m_end; } }

        public Sequence Append(Tween tween)
        {
            return Insert(m_end, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.s_tweens.Remove(tween);
            m_entries.Add(new Entry { m_at = atPosition, m_tween = tween });
            m_end = Math.Max(m_end, atPosition + tween.duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_end += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(m_end, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            m_entries.Add(new Entry { m_at = atPosition, m_callback = callback });
            m_end = Math.Max(m_end, atPosition);
            return this;
        }

        internal override void goTo(float position)
        {
            float pos = m_end <= 0 ? position : eased(m_ease, position / m_end) * m_end;
            foreach (Entry entry in m_entries.ToArray())
            {
                if (entry.m_done || pos < entry.m_at)
                {
                    continue;
                }
                if (entry.m_callback != null)
                {
                    entry.m_done = true;
                    entry.m_callback();
                }
                else
                {
                    float local = pos - entry.m_at;
                    entry.m_tween.goTo(Math.Min(local, entry.m_tween.duration));
                    entry.m_done = local >= entry.m_tween.duration;
                }
            }
        }

        internal override void restart()
        {
            foreach (Entry entry in m_entries)
            {
                entry.m_done = false;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();
        static DOTweenComponent s_component;

        public static Sequence Sequence()
        {
            return add(new Sequence());
        }

        internal static T add<T>(T tween) where T : Tween
        {
            if (s_component == null)
            {
                s_tweens.Clear();
                s_component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            s_tweens.Add(tween);
            return tween;
        }

        internal static void update(float dt)
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (!s_tweens.Contains(tween) || tween.m_paused)
                {
                    continue;
                }
                if (tween.target == null && !ReferenceEquals(tween.target, null) || !tween.advance(dt))
                {
                    s_tweens.Remove(tween);
                }
            }
        }

        /// <summary>
        /// Pauses the running tweens of that target; returns how many.
        /// </summary>
        internal static int pause(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tween tween in s_tweens)
            {
                if (!tween.m_paused && ReferenceEquals(tween.target, target))
                {
                    tween.m_paused = true;
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// The hidden object that moves every tween each frame.
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.update(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.m_ease = ease;
            return tween;
        }

        /// <summary>
        /// -1 loops without end.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.m_loops = loops;
            return tween;
        }
    }
}
