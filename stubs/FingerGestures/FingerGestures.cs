// Stand-in for FingerGestures (William Ravaine): gestures and their recognizers. Recognizers are
// MonoBehaviours that read UnityEngine.Input each frame (touches, else mouse button 0 as one finger;
// the host sets both) and raise OnGesture.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures
{
    [Flags]
    public enum SwipeDirection { None = 0, Right = 1, Left = 2, Up = 4, Down = 8 }

    // Screen positions of the fingers down this frame.
    internal static List<Vector2> Fingers()
    {
        // Unlike FingerGestures, which tracks fingers in its own singleton component fed by input
        // providers, this stub reads Input directly on every call, so each recognizer polls on its
        // own and none needs that component in the scene.
        List<Vector2> list = new List<Vector2>();
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) list.Add(t.position);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            list.Add(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        }
        return list;
    }

    internal static Vector2 Average(List<Vector2> fingers)
    {
        Vector2 sum = Vector2.zero;
        foreach (Vector2 p in fingers) sum += p;
        return sum / fingers.Count;
    }
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

/// <summary>
/// Unlike FingerGestures, whose gestures also carry their fingers, their recognizer and the object
/// picked under them, a stub gesture holds only its start and current screen positions.
/// </summary>
public abstract class Gesture
{
    public Vector2 Position;
    public Vector2 StartPosition;
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture { }

public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove;
    public Vector2 TotalMove { get { return Position - StartPosition; } }
}

public class PinchGesture : ContinuousGesture
{
    public float Delta;
    public float Gap;
}

public class SwipeGesture : Gesture
{
    public FingerGestures.SwipeDirection Direction;
    public Vector2 Move { get { return Position - StartPosition; } }
}

public class PointCloudGesture : Gesture
{
    public PointCloudGestureTemplate RecognizedTemplate;
    public float MatchScore;
    public float MatchDistance;
}

public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture
{
    /// <summary>
    /// Unlike FingerGestures, whose recognizers can also send a message such as OnTap to the object
    /// under the finger, this stub only raises this event.
    /// </summary>
    public event Action<T> OnGesture;

    protected void Raise(T gesture)
    {
        if (OnGesture != null) OnGesture(gesture);
    }
}

// One finger pressed and released without moving further than MoveTolerance (pixels).
public class TapRecognizer : GestureRecognizer<TapGesture>
{
    /// <summary>
    /// Unlike FingerGestures, whose TapRecognizer can require several taps in a row, this stub
    /// raises once per release that stays within MoveTolerance, however long the finger was down.
    /// </summary>
    public float MoveTolerance = 20f;
    private bool down;
    private Vector2 start, last;

    private void Update()
    {
        List<Vector2> f = FingerGestures.Fingers();
        if (f.Count == 1)
        {
            if (!down) { down = true; start = f[0]; }
            last = f[0];
            return;
        }
        if (down && f.Count == 0 && (last - start).magnitude <= MoveTolerance)
            Raise(new TapGesture { Position = last, StartPosition = start });
        down = false;
    }
}

// RequiredFingerCount fingers moved together further than MoveTolerance: Started, Updated on each
// move, Ended when a finger lifts.
public class DragRecognizer : GestureRecognizer<DragGesture>
{
    public int RequiredFingerCount = 1;
    public float MoveTolerance = 5f;
    private bool tracking, active;
    private Vector2 start, last;

    private void Update()
    {
        List<Vector2> f = FingerGestures.Fingers();
        if (f.Count == RequiredFingerCount)
        {
            Vector2 pos = FingerGestures.Average(f);
            if (!tracking) { tracking = true; start = pos; last = pos; return; }
            if (!active)
            {
                if ((pos - start).magnitude < MoveTolerance) return;
                active = true;
                last = pos;
                Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = pos, StartPosition = start, DeltaMove = pos - start });
                return;
            }
            if (pos != last)
            {
                Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = pos, StartPosition = start, DeltaMove = pos - last });
                last = pos;
            }
            return;
        }
        if (active)
            Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = last, StartPosition = start, DeltaMove = Vector2.zero });
        tracking = false;
        active = false;
    }
}

// Two fingers whose gap changed by more than MinDistance; Delta is this frame's change of the gap.
public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
    public float MinDistance = 5f;
    private bool tracking, active;
    private float startGap, lastGap;
    private Vector2 start, last;

    private void Update()
    {
        List<Vector2> f = FingerGestures.Fingers();
        if (f.Count == 2)
        {
            float gap = Vector2.Distance(f[0], f[1]);
            Vector2 pos = FingerGestures.Average(f);
            if (!tracking) { tracking = true; startGap = gap; lastGap = gap; start = pos; return; }
            if (!active)
            {
                if (Mathf.Abs(gap - startGap) < MinDistance) return;
                active = true;
                Raise(new PinchGesture { Phase = ContinuousGesturePhase.Started, Position = pos, StartPosition = start, Gap = gap, Delta = gap - startGap });
            }
            else if (gap != lastGap)
            {
                Raise(new PinchGesture { Phase = ContinuousGesturePhase.Updated, Position = pos, StartPosition = start, Gap = gap, Delta = gap - lastGap });
            }
            lastGap = gap;
            last = pos;
            return;
        }
        if (active)
            Raise(new PinchGesture { Phase = ContinuousGesturePhase.Ended, Position = last, StartPosition = start, Gap = lastGap, Delta = 0f });
        tracking = false;
        active = false;
    }
}

// One finger moved at least MinDistance pixels within MaxDuration seconds, raised on release with
// the main direction of the move.
public class SwipeRecognizer : GestureRecognizer<SwipeGesture>
{
    public float MinDistance = 40f;
    public float MaxDuration = 1f;
    private bool down;
    private float startTime;
    private Vector2 start, last;

    private void Update()
    {
        List<Vector2> f = FingerGestures.Fingers();
        if (f.Count == 1)
        {
            if (!down) { down = true; start = f[0]; startTime = Time.time; }
            last = f[0];
            return;
        }
        if (down && f.Count == 0)
        {
            Vector2 move = last - start;
            if (move.magnitude >= MinDistance && Time.time - startTime <= MaxDuration)
            {
                FingerGestures.SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
                    ? (move.x > 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left)
                    : (move.y > 0 ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down);
                Raise(new SwipeGesture { Position = last, StartPosition = start, Direction = dir });
            }
        }
        down = false;
    }
}

// A drawn shape (its points; strokes are not told apart in matching).
public class PointCloudGestureTemplate : ScriptableObject
{
    public List<Vector2> points = new List<Vector2>();

    public void AddPoint(Vector2 p)
    {
        points.Add(p);
    }
}

// Records the stroke of one finger; on release resamples it, scales it to a unit box and centres it,
// then matches it greedily against each template's cloud. Raises OnGesture with the best template
// when its MatchScore (1 for the same shape, falling with MatchDistance) reaches MinMatchScore.
public class PointCloudRegognizer : GestureRecognizer<PointCloudGesture>
{
    public List<PointCloudGestureTemplate> Templates = new List<PointCloudGestureTemplate>();
    public float MinMatchScore = 0.5f;
    public float MinDistance = 10f;
    private const int N = 32;
    private readonly List<Vector2> stroke = new List<Vector2>();
    private bool down;

    private void Update()
    {
        List<Vector2> f = FingerGestures.Fingers();
        if (f.Count == 1)
        {
            down = true;
            if (stroke.Count == 0 || stroke[stroke.Count - 1] != f[0]) stroke.Add(f[0]);
            return;
        }
        if (down && f.Count == 0 && stroke.Count >= 2 && (stroke[stroke.Count - 1] - stroke[0]).magnitude + PathLength(stroke) > MinDistance)
        {
            PointCloudGesture g = Recognize(stroke);
            if (g != null) Raise(g);
        }
        down = false;
        stroke.Clear();
    }

    private PointCloudGesture Recognize(List<Vector2> drawn)
    {
        Vector2[] cloud = Normalize(drawn);
        PointCloudGestureTemplate best = null;
        float bestDist = float.MaxValue;
        foreach (PointCloudGestureTemplate t in Templates)
        {
            if (t == null || t.points.Count < 2) continue;
            float d = GreedyMatch(cloud, Normalize(t.points));
            if (d < bestDist) { bestDist = d; best = t; }
        }
        if (best == null) return null;
        float score = Mathf.Clamp01(1f - 2f * bestDist);
        if (score < MinMatchScore) return null;
        return new PointCloudGesture
        {
            Position = drawn[drawn.Count - 1], StartPosition = drawn[0],
            RecognizedTemplate = best, MatchScore = score, MatchDistance = bestDist
        };
    }

    private static float PathLength(List<Vector2> pts)
    {
        float len = 0f;
        for (int i = 1; i < pts.Count; i++) len += Vector2.Distance(pts[i - 1], pts[i]);
        return len;
    }

    internal static Vector2[] Normalize(List<Vector2> pts)
    {
        // Resample to N points evenly spaced along the path.
        float step = PathLength(pts) / (N - 1);
        List<Vector2> res = new List<Vector2> { pts[0] };
        float acc = 0f;
        Vector2 prev = pts[0];
        for (int i = 1; i < pts.Count && step > 0f; i++)
        {
            Vector2 cur = pts[i];
            float d = Vector2.Distance(prev, cur);
            while (acc + d >= step && res.Count < N)
            {
                float k = (step - acc) / d;
                Vector2 q = prev + (cur - prev) * k;
                res.Add(q);
                d = Vector2.Distance(q, cur);
                prev = q;
                acc = 0f;
            }
            acc += d;
            prev = cur;
        }
        while (res.Count < N) res.Add(pts[pts.Count - 1]);

        // Scale uniformly into a unit box, then move the centroid to the origin.
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        Vector2 c = Vector2.zero;
        foreach (Vector2 p in res)
        {
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
            c += p;
        }
        c /= N;
        float size = Mathf.Max(Mathf.Max(maxX - minX, maxY - minY), 1e-6f);
        Vector2[] outPts = new Vector2[N];
        for (int i = 0; i < N; i++) outPts[i] = (res[i] - c) / size;
        return outPts;
    }

    // Greedy cloud matching: from several starting points, each point takes its nearest unmatched
    // partner, earlier matches weighing more; the smaller of both directions, per point.
    internal static float GreedyMatch(Vector2[] a, Vector2[] b)
    {
        int step = Mathf.Max(1, (int)Mathf.Floor(Mathf.Sqrt(N)));
        float min = float.MaxValue;
        for (int i = 0; i < N; i += step)
            min = Mathf.Min(min, Mathf.Min(CloudDistance(a, b, i), CloudDistance(b, a, i)));
        return min;
    }

    private static float CloudDistance(Vector2[] a, Vector2[] b, int start)
    {
        bool[] matched = new bool[N];
        float sum = 0f, weights = 0f;
        int i = start;
        do
        {
            int index = -1;
            float min = float.MaxValue;
            for (int j = 0; j < N; j++)
            {
                if (matched[j]) continue;
                float d = Vector2.Distance(a[i], b[j]);
                if (d < min) { min = d; index = j; }
            }
            matched[index] = true;
            float w = 1f - ((i - start + N) % N) / (float)N;
            sum += w * min;
            weights += w;
            i = (i + 1) % N;
        } while (i != start);
        return sum / weights;
    }
}
