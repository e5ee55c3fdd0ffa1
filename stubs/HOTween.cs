// Stand-in for HOTween (Holoville), which cannot be had here: a small tweener of a target's named
// Vector3 or Quaternion property, advanced on the engine's frames by a kept behaviour of its own.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween.Plugins.Core
{
    public abstract class ABSTweenPlugin
    {
        internal Vector3 endValue;
        internal bool isRelative;
    }
}

namespace Holoville.HOTween.Plugins
{
    /// <summary>Tweens a rotation through its Euler angles, so a relative turn past 360 degrees works.</summary>
    public class PlugQuaternion : Core.ABSTweenPlugin
    {
        public PlugQuaternion(Vector3 endValue, bool isRelative)
        {
            this.endValue = endValue;
            this.isRelative = isRelative;
        }
    }
}

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseOutElastic,
        EaseInBack
    }

    public class TweenParms
    {
        internal string property;
        internal object value;
        /// <summary>
        /// Left unset this is Linear, the first member of EaseType, so a tween made without Ease
        /// runs at an even pace; HOTween itself defaults to EaseOutQuart.
        /// </summary>
        internal EaseType easeType;
        internal float amplitude;
        internal float period;

        public TweenParms Prop(string propertyName, object endValue)
        {
            property = propertyName;
            value = endValue;
            return this;
        }

        public TweenParms Ease(EaseType easeType, float amplitude = 0, float period = 0)
        {
            this.easeType = easeType;
            this.amplitude = amplitude;
            this.period = period;
            return this;
        }
    }

    public class SequenceParms
    {
        internal int loops = 1;

        /// <summary>-1 repeats forever.</summary>
        public SequenceParms Loops(int loops)
        {
            this.loops = loops;
            return this;
        }
    }

    public abstract class ABSTweenComponent
    {
        internal int loops = 1;
        float elapsed;

        internal abstract float Duration { get; }

        internal abstract bool TargetDestroyed { get; }

        internal abstract void Goto(float time);

        /// <summary>False once the tween has ended, or its target was destroyed.</summary>
        internal bool Advance(float deltaTime)
        {
            if (TargetDestroyed)
            {
                return false;
            }
            float total = loops < 0 ? float.MaxValue : loops * Duration;
            elapsed = Math.Min(elapsed + deltaTime, total);
            Goto(elapsed >= total ? Duration : elapsed % Duration);
            return elapsed < total;
        }

        public void Kill()
        {
            HOTween.running.Remove(this);
        }
    }

    public class Tweener : ABSTweenComponent
    {
        readonly object target;
        readonly float duration;
        readonly TweenParms parms;
        readonly PropertyInfo property;
        bool started;
        Vector3 start;
        Vector3 end;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            property = target.GetType().GetProperty(parms.property);
            if (isFrom)
            {
                end = Value;
                start = EndFrom(end);
                started = true;
                Value = start;
            }
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetDestroyed
        {
            get { return target is Component && ((Component)target).gameObject.destroyed; }
        }

        Vector3 Value
        {
            get
            {
                object value = property.GetValue(target);
                return value is Quaternion ? ((Quaternion)value).eulerAngles : (Vector3)value;
            }
            set { property.SetValue(target, property.PropertyType == typeof(Quaternion) ? (object)Quaternion.Euler(value) : value); }
        }

        Vector3 EndFrom(Vector3 from)
        {
            PlugQuaternion plug = parms.value as PlugQuaternion;
            if (plug == null)
            {
                return (Vector3)parms.value;
            }
            return plug.isRelative ? from + plug.endValue : plug.endValue;
        }

        internal override void Goto(float time)
        {
            if (!started)
            {
                start = Value;
                end = EndFrom(start);
                started = true;
            }
            Value = start + (end - start) * Ease(time / duration);
        }

        float Ease(float t)
        {
            switch (parms.easeType)
            {
                case EaseType.EaseInBack:
                    return t * t * (2.70158f * t - 1.70158f);
                case EaseType.EaseOutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t <= 0 ? 0 : 1;
                    }
                    float period = parms.period > 0 ? parms.period : duration * 0.3f;
                    float amplitude = parms.amplitude;
                    float shift = period / 4;
                    if (amplitude < 1)
                    {
                        amplitude = 1;
                    }
                    else
                    {
                        shift = period / (2 * (float)Math.PI) * (float)Math.Asin(1 / amplitude);
                    }
                    return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - shift) * 2 * Math.PI / period) + 1;
                default:
                    return t;
            }
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<ABSTweenComponent> items = new List<ABSTweenComponent>();

        public Sequence(SequenceParms parms)
        {
            loops = parms.loops;
        }

        internal override float Duration
        {
            get
            {
                float duration = 0;
                foreach (ABSTweenComponent item in items)
                {
                    duration += item.Duration;
                }
                return duration;
            }
        }

        internal override bool TargetDestroyed
        {
            get { return items.Exists(item => item.TargetDestroyed); }
        }

        /// <summary>The tween now plays as a part of this sequence, not on its own.</summary>
        public void Append(ABSTweenComponent tween)
        {
            HOTween.running.Remove(tween);
            items.Add(tween);
        }

        public void Play()
        {
            if (!HOTween.running.Contains(this))
            {
                HOTween.Add(this);
            }
        }

        internal override void Goto(float time)
        {
            float offset = 0;
            foreach (ABSTweenComponent item in items)
            {
                if (time >= offset)
                {
                    item.Goto(Math.Min(time - offset, item.Duration));
                }
                offset += item.Duration;
            }
        }
    }

    public static class HOTween
    {
        internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static GameObject runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (ABSTweenComponent tween in running.ToArray())
                {
                    if (!tween.Advance(Time.deltaTime))
                    {
                        running.Remove(tween);
                    }
                }
            }
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, false));
        }

        /// <summary>Sets the value given at once, then tweens back to the value the target had.</summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, true));
        }

        internal static T Add<T>(T tween) where T : ABSTweenComponent
        {
            if (runner == null)
            {
                runner = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<Runner>();
            }
            running.Add(tween);
            return tween;
        }
    }
}
