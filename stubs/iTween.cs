// Stand-in for iTween: the static tweens the scripts start with a Hashtable of arguments
// (iTween.Hash). Tweens step on the engine's frame loop, linearly (the ease type is accepted and
// ignored), and only while their object is active, as iTween's component would. "oncomplete" is
// sent by name to "oncompletetarget" (default: the tweened object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeOutQuad, easeInOutQuint, easeInExpo, easeOutExpo, easeInCirc, easeOutCirc, easeInBack, easeOutBack }
    public enum LoopType { none, loop, pingPong }

    class Running
    {
        public GameObject go, target;
        public float time, delay, elapsed;
        public LoopType loop;
        public bool back, stopped;
        public string oncomplete;
        // Called once the delay is over: reads the start value and gives the setter for progress 0..1.
        public Func<Action<float>> begin;
        public Action<float> apply;
    }

    static List<Running> running = new List<Running>();

    static iTween()
    {
        EngineLoop.tweenSteps.Add(Step);
        EngineLoop.Resetting += running.Clear;
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    // Stops every tween on the object, without callbacks.
    public static void Stop(GameObject target)
    {
        foreach (Running r in running.ToArray())
            if (ReferenceEquals(r.go, target)) { r.stopped = true; running.Remove(r); }
    }

    // Tweens started during this step begin on the next frame.
    static void Step()
    {
        foreach (Running r in running.ToArray())
        {
            if (r.stopped) continue;
            if (!r.go) { running.Remove(r); continue; }
            if (!r.go.activeInHierarchy) continue;
            r.elapsed += Time.deltaTime;
            if (r.elapsed < r.delay - 1e-4f) continue;
            if (r.apply == null) r.apply = r.begin();
            float p = r.time <= 0 ? 1 : Math.Max(0, (r.elapsed - r.delay) / r.time);
            if (p < 1 - 1e-4f) { r.apply(r.back ? 1 - p : p); continue; }
            r.apply(r.back ? 0 : 1);
            if (r.loop != LoopType.none)
            {
                r.elapsed = 0;
                r.back = r.loop == LoopType.pingPong && !r.back;
                continue;
            }
            running.Remove(r);
            if (r.oncomplete != null && r.target) r.target.SendMessage(r.oncomplete);
        }
    }

    static void Launch(GameObject go, Hashtable h, Func<Action<float>> begin)
    {
        running.Add(new Running
        {
            go = go, begin = begin,
            time = Float(h, "time", 1), delay = Float(h, "delay", 0),
            loop = h.Contains("looptype") ? (LoopType)h["looptype"] : LoopType.none,
            oncomplete = h["oncomplete"] as string,
            target = h.Contains("oncompletetarget") ? (GameObject)h["oncompletetarget"] : go
        });
    }

    static float Float(Hashtable h, string key, float value) { return h.Contains(key) ? Convert.ToSingle(h[key]) : value; }
    static bool Bool(Hashtable h, string key, bool value) { return h.Contains(key) ? Convert.ToBoolean(h[key]) : value; }

    // The vector with the axes the arguments name ("x", "y", "z") replaced.
    static Vector3 Axes(Hashtable h, Vector3 v) { return new Vector3(Float(h, "x", v.x), Float(h, "y", v.y), Float(h, "z", v.z)); }

    // The "amount" vector, or the x/y/z given.
    static Vector3 Amount(Hashtable h) { return h.Contains("amount") ? (Vector3)h["amount"] : Axes(h, Vector3.zero); }

    // Tweens a vector from its value when the tween begins to the end `to` gives for it.
    static void VectorTo(GameObject go, Hashtable h, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> to)
    {
        Launch(go, h, () => { Vector3 a = get(), b = to(a); return p => set(p >= 1 ? b : Vector3.Lerp(a, b, p)); });
    }

    // localPosition when "islocal" is true, else position.
    static void PositionTo(GameObject go, Hashtable h, Func<Vector3, Vector3> to)
    {
        Transform t = go.transform;
        if (Bool(h, "islocal", false)) VectorTo(go, h, () => t.localPosition, v => t.localPosition = v, to);
        else VectorTo(go, h, () => t.position, v => t.position = v, to);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        VectorTo(target, args, () => t.localScale, v => t.localScale = v,
            a => args.Contains("scale") ? (Vector3)args["scale"] : Axes(args, a));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (!args.Contains("path"))
        {
            PositionTo(target, args, a => args.Contains("position") ? (Vector3)args["position"] : Axes(args, a));
            return;
        }
        // Through the path's points in order; "movetopath" starts the path at the current position.
        Transform t = target.transform;
        Launch(target, args, () =>
        {
            List<Vector3> points = new List<Vector3>((Vector3[])args["path"]);
            if (Bool(args, "movetopath", true)) points.Insert(0, t.position);
            return p => t.position = Along(points, p);
        });
    }

    // The point at a share p of the length of the lines through the points.
    static Vector3 Along(List<Vector3> points, float p)
    {
        float d = 0;
        for (int i = 1; i < points.Count; i++) d += Vector3.Distance(points[i - 1], points[i]);
        d *= p;
        for (int i = 1; i < points.Count && p < 1; i++)
        {
            float s = Vector3.Distance(points[i - 1], points[i]);
            if (d < s) return Vector3.Lerp(points[i - 1], points[i], d / s);
            d -= s;
        }
        return points[points.Count - 1];
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        PositionTo(target, args, a => a + Amount(args));
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        VectorTo(target, args, () => t.localEulerAngles, v => t.localEulerAngles = v, a => a + Amount(args));
    }

    // Turns to the given angles at once, then back to the current ones.
    public static void RotateFrom(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        void From(Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 now = get();
            set(Axes(args, now));
            VectorTo(target, args, get, set, a => now);
        }
        if (Bool(args, "islocal", false)) From(() => t.localEulerAngles, v => t.localEulerAngles = v);
        else From(() => t.eulerAngles, v => t.eulerAngles = v);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        float alpha = Float(args, "alpha", 0);
        ColorsTo(target, args, Renderers(target, args), (i, c) => Alpha(c, alpha));
    }

    // Sets the given alpha at once, then fades back to the original.
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        List<SpriteRenderer> rs = Renderers(target, args);
        float[] was = new float[rs.Count];
        for (int i = 0; i < rs.Count; i++)
        {
            was[i] = rs[i].color.a;
            rs[i].color = Alpha(rs[i].color, Float(args, "alpha", 0));
        }
        ColorsTo(target, args, rs, (i, c) => Alpha(c, was[i]));
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        Color color = (Color)args["color"];
        ColorsTo(target, args, Renderers(target, args), (i, c) => color);
    }

    static Color Alpha(Color c, float a) { c.a = a; return c; }

    // The object's SpriteRenderer and, unless "includechildren" is false, those of everything below it.
    static List<SpriteRenderer> Renderers(GameObject go, Hashtable h)
    {
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        Collect(go.transform, Bool(h, "includechildren", true), list);
        return list;
    }

    static void Collect(Transform t, bool children, List<SpriteRenderer> list)
    {
        SpriteRenderer r = t.GetComponent<SpriteRenderer>();
        if (r != null) list.Add(r);
        if (children) for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), true, list);
    }

    // Tweens each renderer's colour from its value when the tween begins to the end `to` gives.
    static void ColorsTo(GameObject go, Hashtable h, List<SpriteRenderer> rs, Func<int, Color, Color> to)
    {
        Launch(go, h, () =>
        {
            Color[] a = new Color[rs.Count], b = new Color[rs.Count];
            for (int i = 0; i < rs.Count; i++) { a[i] = rs[i].color; b[i] = to(i, a[i]); }
            return p =>
            {
                for (int i = 0; i < rs.Count; i++)
                    if (rs[i]) rs[i].color = p >= 1 ? b[i] : Color.Lerp(a[i], b[i], p);
            };
        });
    }

    // Random offsets within the amount, then back exactly to the start.
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 m = Amount(args);
        Launch(target, args, () =>
        {
            Vector3 a = t.position;
            return p => t.position = p >= 1 ? a : a + new Vector3(UnityEngine.Random.Range(-m.x, m.x),
                UnityEngine.Random.Range(-m.y, m.y), UnityEngine.Random.Range(-m.z, m.z));
        });
    }
}
