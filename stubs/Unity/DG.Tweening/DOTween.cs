// Stand-in for DOTween (DG.Tweening): the shortcuts, sequences and settings that src/ calls.
// Tweens run in the engine's frame loop (Engine.OnFrame): after their delay they move the value
// over the duration with their ease, land exactly on the target and then call OnComplete; a punch
// swings around the start and comes back to it. DOKill stops a target's tweens where they are; a
// tween whose target is destroyed stops quietly, as in DOTween's safe mode.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's easing curves are here, and Eval treats any case it does not list as
    /// Linear.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutBack }
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { ErrorsOnly }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween() => Engine.OnFrame += Update;

        /// <summary>
        /// Does nothing and returns nothing: all three arguments are ignored. In DOTween, Init
        /// applies the recycling, safe-mode and logging settings and returns an object for further
        /// setup. Here a destroyed target always stops its tween quietly, whatever useSafeMode
        /// says.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            Tweens.Vector(null, getter, setter, endValue, duration);

        internal static void Add(Tween t) => running.Add(t);
        internal static void Remove(Tween t) => running.Remove(t);
        /// <summary>Stops the running tweens with this target and id (iTween's one tween of a kind per object).</summary>
        internal static void Kill(UnityEngine.Object target, string id) => running.RemoveAll(t => ReferenceEquals(t.target, target) && t.id == id);
        /// <summary>Stops every running tween of this target.</summary>
        internal static int Kill(UnityEngine.Object target) => running.RemoveAll(t => ReferenceEquals(t.target, target));

        static void Update(float deltaTime)
        {
            foreach (var t in running.ToList())
            {
                if (!running.Contains(t)) continue;
                if (!ReferenceEquals(t.target, null) && t.target == null) { running.Remove(t); continue; }
                try
                {
                    if (t.createdFrame != Time.frameCount) t.elapsed += deltaTime;
                    float position = t.elapsed - t.delay;
                    if (position < 0) continue;
                    t.Goto(position);
                    if (position < t.Duration()) continue;
                    running.Remove(t);
                    t.completed = true;
                    t.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    running.Remove(t);
                    Debug.LogException(e);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal string id;
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, started, completed;
        internal TweenCallback onComplete;
        internal readonly int createdFrame = Time.frameCount;

        protected Tween() => DOTween.Add(this);

        internal abstract float LoopDuration { get; }
        internal virtual void Startup() { }
        /// <summary>Shows the tween at p (0 to 1) of one loop.</summary>
        internal abstract void Render(float p);

        /// <summary>The whole length with its loops (infinite loops: infinity), without the delay.</summary>
        public float Duration() => loops < 0 ? float.PositiveInfinity : LoopDuration * loops;

        /// <summary>Shows the tween at a position in seconds from its start, taking loops into account.</summary>
        internal void Goto(float position)
        {
            if (!started) { started = true; Startup(); }
            float d = LoopDuration;
            int loop;
            float p;
            if (position >= Duration()) { loop = loops - 1; p = 1; }
            else if (d <= 0) { loop = 0; p = 1; }
            else { loop = (int)(position / d); p = (position - loop * d) / d; }
            Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
        }

        internal static float Eval(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return p * (2 - p);
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    float q = p * 2;
                    if (q < 1) return 0.5f * q * q * ((s + 1) * q - s);
                    q -= 2;
                    return 0.5f * (q * q * ((s + 1) * q + s) + 2);
                default: return p;
            }
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tween of one value read and written through a getter and setter.</summary>
    sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly T endValue;
        readonly float duration;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T start, end;

        public TweenerCore(UnityEngine.Object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target;
            this.get = get; this.set = set; this.endValue = endValue; this.duration = duration; this.lerp = lerp; this.add = add;
        }

        internal override float LoopDuration => duration;

        internal override void Startup()
        {
            start = get();
            end = isRelative ? add(start, endValue) : endValue;
        }

        internal override void Render(float p) => set(p >= 1 ? end : p <= 0 ? start : lerp(start, end, Eval(ease, p)));
    }

    /// <summary>Tweens laid out on a timeline and played as one.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float at, Tween tween)>();
        float lastAt, lastPosition;

        internal Sequence() { ease = Ease.Linear; }

        internal override float LoopDuration => items.Count == 0 ? 0 : items.Max(i => i.at + i.tween.Duration());

        public Sequence Append(Tween t) => Insert(LoopDuration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            items.Add((atPosition, t));
            lastAt = atPosition;
            return this;
        }

        internal override void Render(float p)
        {
            float position = Eval(ease, p) * LoopDuration;
            // Playing backwards (a yoyo loop), the later tweens are rewound first.
            var order = position >= lastPosition ? items.OrderBy(i => i.at) : items.OrderByDescending(i => i.at);
            lastPosition = position;
            foreach (var (at, tween) in order.ToList())
            {
                float local = position - at;
                if (local < 0 && !tween.started) continue;
                tween.Goto(Mathf.Clamp(local, 0, tween.Duration()));
                if (local >= tween.Duration() && !tween.completed) { tween.completed = true; tween.onComplete?.Invoke(); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.isRelative = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>Builds the tweens of each value type.</summary>
    static class Tweens
    {
        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float to, float duration) =>
            new TweenerCore<float>(target, get, set, to, duration, Mathf.LerpUnclamped, (a, b) => a + b);

        internal static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            new TweenerCore<Vector3>(target, get, set, to, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        internal static Tweener Color(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color to, float duration) =>
            new TweenerCore<Color>(target, get, set, to, duration,
                (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

        /// <summary>Euler angles, each axis turning the short way round.</summary>
        internal static Tweener Angles(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            new TweenerCore<Vector3>(target, get, set, to, duration,
                (a, b, e) => new Vector3(Angle(a.x, b.x, e), Angle(a.y, b.y, e), Angle(a.z, b.z, e)), (a, b) => a + b);

        static float Angle(float a, float b, float e) => a + (Mathf.Repeat(b - a + 180, 360) - 180) * e;

        /// <summary>
        /// Swings the value by punch around its start: out by the whole punch, then back and forth
        /// vibrato times in all, each swing smaller, the backward ones scaled by elasticity; it ends
        /// on the start.
        /// </summary>
        internal static Tweener Punch(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int segments = Math.Max(1, vibrato) + 1;
            float Key(int k) => k <= 0 || k >= segments ? 0 : (k % 2 == 1 ? 1 : -elasticity) * (segments - k) / (segments - 1f);
            var t = new TweenerCore<Vector3>(target, get, set, Vector3.zero, duration, (a, b, e) =>
            {
                float s = e * segments;
                int i = Math.Min((int)s, segments - 1);
                return a + punch * Mathf.LerpUnclamped(Key(i), Key(i + 1), s - i);
            }, (a, b) => a + b);
            t.isRelative = true;
            t.ease = Ease.Linear;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored and positions are never rounded. In DOTween, passing true snaps the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Tweens.Vector(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Tweens.Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Tweens.Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Tweens.Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Tweens.Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Tweens.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Tweens.Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            Tweens.Angles(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Tweens.Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Tweens.Color(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Tweens.Float(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);

        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            Tweens.Float(image, () => image.fillAmount, f => image.fillAmount = f, endValue, duration);

        /// <summary>
        /// There is no complete argument here, so the target's tweens always stop where they are
        /// and OnComplete is never called. DOTween's DOKill can also send them to their end first.
        /// As in DOTween, it returns how many tweens were killed.
        /// </summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
