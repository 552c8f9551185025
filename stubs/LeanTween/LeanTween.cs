// Stand-in for LeanTween (Dented Pixel): LeanTween, LTDescr, LeanTweenType. A small tween engine
// driven by the host's frames: a hidden kept behaviour advances every tween each Update by
// Time.deltaTime (Time.unscaledDeltaTime with setIgnoreTimeScale). A tween ends exactly at its target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
    easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
    easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
    easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve
}

public class LTDescr
{
    internal enum Kind
    {
        Move, MoveLocal, MoveRect, MoveX, MoveY, MoveZ, MoveLocalX, MoveLocalY, MoveLocalZ,
        Scale, RotateLocal, RotateZ, ColorGo, ColorRect, Value, Bezier, Spline
    }

    internal Kind kind;
    internal GameObject target;
    internal Transform trans;
    internal Vector3 from, to;
    internal Color fromColor, toColor;
    internal Vector3[] path;
    internal float time, passed;
    internal bool started, fromSet, ignoreTimeScale, orientToPath, destroyOnComplete, pingPong;
    internal int loopCount;            // legs left; -1 loops for ever, 0 runs once
    internal int direction = 1;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }
    public LTDescr setOrientToPath(bool doesOrient) { orientToPath = doesOrient; return this; }
    public LTDescr setFrom(float from) { this.from = new Vector3(from, 0f, 0f); fromSet = true; return this; }
    public LTDescr setFrom(Vector3 from) { this.from = from; fromSet = true; return this; }
    public LTDescr setRepeat(int repeat) { loopCount = repeat; return this; }
    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        if (loopCount == 0) loopCount = -1;
        return this;
    }

    // Reads the start value from the object when the tween first runs (unless setFrom gave one).
    internal void Start()
    {
        started = true;
        if (fromSet) return;
        switch (kind)
        {
            case Kind.Move: from = trans.position; break;
            case Kind.MoveLocal: from = trans.localPosition; break;
            case Kind.MoveRect: from = ((RectTransform)trans).anchoredPosition3D; break;
            case Kind.MoveX: from.x = trans.position.x; break;
            case Kind.MoveY: from.x = trans.position.y; break;
            case Kind.MoveZ: from.x = trans.position.z; break;
            case Kind.MoveLocalX: from.x = trans.localPosition.x; break;
            case Kind.MoveLocalY: from.x = trans.localPosition.y; break;
            case Kind.MoveLocalZ: from.x = trans.localPosition.z; break;
            case Kind.Scale: from = trans.localScale; break;
            case Kind.RotateLocal:
                from = trans.localEulerAngles;
                to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y),
                    from.z + Mathf.DeltaAngle(from.z, to.z));
                break;
            case Kind.RotateZ:
                from.x = trans.eulerAngles.z;
                to.x = from.x + Mathf.DeltaAngle(from.x, to.x);
                break;
            case Kind.ColorGo:
            case Kind.ColorRect:
                fromColor = LeanTween.ReadColor(this);
                break;
        }
    }

    internal void Apply(float ratio)
    {
        float e = LeanTween.Ease(ease, ratio);
        Vector3 v = e == 1f ? to : from + (to - from) * e;
        float f = v.x;
        switch (kind)
        {
            case Kind.Move: trans.position = v; break;
            case Kind.MoveLocal: trans.localPosition = v; break;
            case Kind.MoveRect: ((RectTransform)trans).anchoredPosition3D = v; break;
            case Kind.MoveX: { Vector3 p = trans.position; p.x = f; trans.position = p; break; }
            case Kind.MoveY: { Vector3 p = trans.position; p.y = f; trans.position = p; break; }
            case Kind.MoveZ: { Vector3 p = trans.position; p.z = f; trans.position = p; break; }
            case Kind.MoveLocalX: { Vector3 p = trans.localPosition; p.x = f; trans.localPosition = p; break; }
            case Kind.MoveLocalY: { Vector3 p = trans.localPosition; p.y = f; trans.localPosition = p; break; }
            case Kind.MoveLocalZ: { Vector3 p = trans.localPosition; p.z = f; trans.localPosition = p; break; }
            case Kind.Scale: trans.localScale = v; break;
            case Kind.RotateLocal: trans.localEulerAngles = v; break;
            case Kind.RotateZ:
                {
                    Vector3 a = trans.eulerAngles;
                    a.z = f;
                    trans.eulerAngles = a;
                    break;
                }
            case Kind.ColorGo:
            case Kind.ColorRect:
                LeanTween.WriteColor(this, e == 1f ? toColor : new Color(fromColor.r + (toColor.r - fromColor.r) * e,
                    fromColor.g + (toColor.g - fromColor.g) * e, fromColor.b + (toColor.b - fromColor.b) * e,
                    fromColor.a + (toColor.a - fromColor.a) * e));
                break;
            case Kind.Value:
                if (onUpdate != null) onUpdate(f);
                break;
            case Kind.Bezier:
            case Kind.Spline:
                {
                    Vector3 p = kind == Kind.Bezier ? LeanTween.BezierPoint(path, e) : LeanTween.SplinePoint(path, e);
                    if (orientToPath && trans.parent != null)
                    {
                        Vector3 ahead = trans.parent.TransformPoint(p);
                        if ((ahead - trans.position).sqrMagnitude > 1e-10f) trans.LookAt(ahead);
                    }
                    trans.localPosition = p;
                    break;
                }
        }
    }
}

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTweenRunner runner;
    private static bool resetHooked;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Move, gameObject, to, time); }
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return Add(LTDescr.Kind.MoveRect, rectTrans.gameObject, to, time); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.MoveLocal, gameObject, to, time); }
    public static LTDescr moveX(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveX, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveY(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveY, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveZ(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveZ, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalX, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalY, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalZ, gameObject, new Vector3(to, 0f, 0f), time); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, gameObject, to, time); }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, rectTrans.gameObject, to, time); }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.RotateLocal, gameObject, to, time); }
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.RotateZ, gameObject, new Vector3(to, 0f, 0f), time); }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.Value, gameObject, new Vector3(to, 0f, 0f), time);
        d.from = new Vector3(from, 0f, 0f);
        d.fromSet = true;
        return d;
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.ColorGo, gameObject, Vector3.zero, time);
        d.toColor = to;
        return d;
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.ColorRect, rectTrans.gameObject, Vector3.zero, time);
        d.toColor = to;
        return d;
    }

    // Cubic bezier path in local space: points in fours, [start, control1, control2, end] each.
    // A path whose length is not a multiple of four is followed as straight lines.
    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.Bezier, gameObject, Vector3.zero, time);
        d.path = to;
        return d;
    }

    // Catmull-Rom spline in local space through pts[1]..pts[n-2]; the first and last are control points.
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.Spline, gameObject, Vector3.zero, time);
        d.path = to;
        return d;
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(t => t.target == gameObject);
    }

    public static bool isTweening(GameObject gameObject)
    {
        foreach (LTDescr t in tweens)
            if (t.target == gameObject) return true;
        return false;
    }

    private static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, Vector3 to, float time)
    {
        if (!resetHooked)
        {
            resetHooked = true;
            Host.OnReset += () => { tweens.Clear(); runner = null; };
        }
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        LTDescr d = new LTDescr { kind = kind, target = gameObject, trans = gameObject.transform, to = to, time = time };
        // Unlike LeanTween, which keeps tweens in a fixed pool sized by LeanTween.init and logs an
        // error when it runs out, this list grows with each call.
        tweens.Add(d);
        return d;
    }

    internal static void UpdateAll()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (!tweens.Contains(t)) continue;
            if (t.target == null) { tweens.Remove(t); continue; }
            if (!t.started) t.Start();
            float dt = t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            t.passed += dt;
            if (t.passed < t.time)
            {
                t.Apply(t.direction > 0 ? t.passed / t.time : 1f - t.passed / t.time);
                continue;
            }
            t.Apply(t.direction > 0 ? 1f : 0f);
            if (t.loopCount != 0)
            {
                if (t.loopCount > 0) t.loopCount--;
                if (t.loopCount != 0)
                {
                    t.passed -= t.time;
                    if (t.pingPong) t.direction = -t.direction;
                    continue;
                }
            }
            tweens.Remove(t);
            if (t.onComplete != null) t.onComplete();
            if (t.destroyOnComplete && t.target != null) UnityEngine.Object.Destroy(t.target);
        }
    }

    internal static Color ReadColor(LTDescr d)
    {
        Graphic g = d.target.GetComponent<Graphic>();
        if (g != null) return g.color;
        Renderer r = d.target.GetComponent<Renderer>();
        if (r != null) return r.material.color;
        if (d.kind == LTDescr.Kind.ColorRect)
        {
            g = d.target.GetComponentInChildren<Graphic>();
            if (g != null) return g.color;
        }
        return Color.white;
    }

    // A GameObject's colour is its Graphic's or its material's; a RectTransform's covers the
    // Graphics below it too.
    internal static void WriteColor(LTDescr d, Color c)
    {
        if (d.kind == LTDescr.Kind.ColorRect)
        {
            foreach (Graphic g in d.target.GetComponentsInChildren<Graphic>()) g.color = c;
            return;
        }
        Graphic own = d.target.GetComponent<Graphic>();
        if (own != null) { own.color = c; return; }
        Renderer r = d.target.GetComponent<Renderer>();
        if (r != null) r.material.color = c;
    }

    internal static Vector3 BezierPoint(Vector3[] pts, float t)
    {
        if (pts == null || pts.Length == 0) return Vector3.zero;
        if (pts.Length % 4 != 0) return LinePoint(pts, t);
        int segs = pts.Length / 4;
        float s = Mathf.Clamp(t, 0f, 1f) * segs;
        int i = Mathf.Min((int)s, segs - 1);
        float u = s - i;
        float v = 1f - u;
        Vector3 a = pts[i * 4], b = pts[i * 4 + 1], c = pts[i * 4 + 2], e = pts[i * 4 + 3];
        return a * (v * v * v) + b * (3f * v * v * u) + c * (3f * v * u * u) + e * (u * u * u);
    }

    internal static Vector3 SplinePoint(Vector3[] pts, float t)
    {
        if (pts == null || pts.Length < 4) return LinePoint(pts, t);
        int segs = pts.Length - 3;
        float s = Mathf.Clamp(t, 0f, 1f) * segs;
        int i = Mathf.Min((int)s, segs - 1);
        float u = s - i;
        Vector3 p0 = pts[i], p1 = pts[i + 1], p2 = pts[i + 2], p3 = pts[i + 3];
        return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u)
            + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
    }

    private static Vector3 LinePoint(Vector3[] pts, float t)
    {
        if (pts == null || pts.Length == 0) return Vector3.zero;
        if (pts.Length == 1 || t >= 1f) return pts[pts.Length - 1];
        float s = Mathf.Max(t, 0f) * (pts.Length - 1);
        int i = (int)s;
        return pts[i] + (pts[i + 1] - pts[i]) * (s - i);
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        string name = type.ToString();
        Func<float, float> f;
        // Types with no suffix matched here, such as easeSpring, easeShake, punch and
        // animationCurve, fall back to linear in this stub, unlike LeanTween, which gives each of
        // them its own curve.
        if (name.EndsWith("Quad")) f = x => x * x;
        else if (name.EndsWith("Cubic")) f = x => x * x * x;
        else if (name.EndsWith("Quart")) f = x => x * x * x * x;
        else if (name.EndsWith("Quint")) f = x => x * x * x * x * x;
        else if (name.EndsWith("Sine")) f = x => 1f - Mathf.Cos(x * Mathf.PI / 2f);
        else if (name.EndsWith("Expo")) f = x => Mathf.Pow(2f, 10f * (x - 1f));
        else if (name.EndsWith("Circ")) f = x => 1f - Mathf.Sqrt(1f - x * x);
        else if (name.EndsWith("Back")) f = x => x * x * (2.70158f * x - 1.70158f);
        else if (name.EndsWith("Elastic")) f = x => -Mathf.Pow(2f, 10f * (x - 1f)) * Mathf.Sin((x - 1.075f) * 2f * Mathf.PI / 0.3f);
        else if (name.EndsWith("Bounce")) f = x => 1f - BounceOut(1f - x);
        else return t;
        if (name.StartsWith("easeInOut")) return t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
        if (name.StartsWith("easeOut")) return 1f - f(1f - t);
        return f(t);
    }

    private static float BounceOut(float x)
    {
        if (x < 1f / 2.75f) return 7.5625f * x * x;
        if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
        if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
        x -= 2.625f / 2.75f;
        return 7.5625f * x * x + 0.984375f;
    }
}

// The hidden behaviour whose Update advances the tweens once a frame.
public class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.UpdateAll();
    }
}
