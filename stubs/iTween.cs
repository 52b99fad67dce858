// Stand-in for iTween, the outside tweening library the game calls (it cannot be had here).
// Written from the game's own calls only: Hash, FadeTo, ScaleTo, ShakePosition.
// A tween is an iTween component added to the target; it advances in Update by Time.deltaTime
// and removes itself when done. "time" is the length in seconds (time 0 applies at once);
// "speed" (when given) means units per second toward the target value. A new tween of the same
// kind on the same object replaces the running one. Easing is linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    const float DefaultTime = 1f;

    /// <summary>"fade", "scale" or "shake".</summary>
    public string type;
    /// <summary>Length in seconds (time-based tweens).</summary>
    public float time;
    /// <summary>Units per second toward the target (speed-based tweens); 0 when time-based.</summary>
    public float speed;
    /// <summary>Seconds run so far.</summary>
    public float elapsed;

    bool finished;

    // fade
    readonly List<Component> fadeTargets = new List<Component>();
    readonly List<float> fadeFrom = new List<float>();
    float fadeTo;

    // scale
    Vector3 scaleFrom;
    Vector3 scaleTo;

    // shake
    Vector3 shakeAmount;
    Vector3 shakeOffset;

    /// <summary>Builds the argument table from key/value pairs; keys are matched without case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args == null) throw new ArgumentNullException(nameof(args));
        if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key/value pairs", nameof(args));
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
        {
            table[Key(args[i])] = args[i + 1];
        }
        return table;
    }

    /// <summary>Fades the alpha of the target's (and its children's) SpriteRenderer and UI Graphic (Text, Image) colors to "alpha".</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        var tween = Begin(target, args, "fade");
        tween.fadeTo = GetFloat(args, "alpha", 0f);
        foreach (var c in target.GetComponentsInChildren<SpriteRenderer>(true)) tween.AddFadeTarget(c);
        foreach (var c in target.GetComponentsInChildren<Graphic>(true)) tween.AddFadeTarget(c);
        tween.Launch();
    }

    /// <summary>Scales the target's localScale to "scale".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tween = Begin(target, args, "scale");
        tween.scaleFrom = target.transform.localScale;
        tween.scaleTo = Get(args, "scale") is Vector3 s ? s : tween.scaleFrom;
        tween.Launch();
    }

    /// <summary>Shakes the target's position by up to "x"/"y"/"z" (or "amount"), fading out over "time"; it ends where it began.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        var tween = Begin(target, args, "shake");
        Vector3 amount = Get(args, "amount") is Vector3 a ? a : Vector3.zero;
        amount.x = GetFloat(args, "x", amount.x);
        amount.y = GetFloat(args, "y", amount.y);
        amount.z = GetFloat(args, "z", amount.z);
        tween.shakeAmount = amount;
        if (tween.speed > 0f) { tween.speed = 0f; tween.time = GetFloat(args, "time", DefaultTime); } // a shake runs for its time only
        tween.Launch();
    }

    static iTween Begin(GameObject target, Hashtable args, string type)
    {
        if (target == null) throw new ArgumentNullException(nameof(target));
        if (args == null) throw new ArgumentNullException(nameof(args));
        foreach (var old in target.GetComponents<iTween>())
        {
            if (old.type == type && !old.finished) old.End();
        }
        var tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.speed = GetFloat(args, "speed", 0f);
        tween.time = tween.speed > 0f ? 0f : GetFloat(args, "time", DefaultTime);
        return tween;
    }

    void AddFadeTarget(Component c)
    {
        if (fadeTargets.Contains(c)) return;
        fadeTargets.Add(c);
        fadeFrom.Add(GetAlpha(c));
    }

    void Launch()
    {
        if (speed <= 0f && time <= 0f)
        {
            Apply(Mode.Instant, 0f);
            End();
        }
    }

    void Update()
    {
        if (finished) return;
        float dt = Time.deltaTime;
        elapsed += dt;
        bool done = speed > 0f ? Apply(Mode.Speed, speed * dt) : Apply(Mode.Progress, Mathf.Clamp01(elapsed / time));
        if (done || (speed <= 0f && elapsed >= time)) End();
    }

    enum Mode { Progress, Speed, Instant }

    // Progress: v is the progress 0..1 of a time-based tween. Speed: v is how far each value may
    // move this frame. Instant: the target values at once. Returns true when all are reached.
    bool Apply(Mode mode, float v)
    {
        if (mode == Mode.Progress && v >= 1f && type != "shake") mode = Mode.Instant;
        switch (type)
        {
            case "fade":
            {
                bool done = true;
                for (int i = 0; i < fadeTargets.Count; i++)
                {
                    var c = fadeTargets[i];
                    if (c == null) continue;
                    float a;
                    if (mode == Mode.Speed) a = Toward(GetAlpha(c), fadeTo, v);
                    else if (mode == Mode.Instant) a = fadeTo;
                    else a = Mathf.Lerp(fadeFrom[i], fadeTo, v);
                    SetAlpha(c, a);
                    if (a != fadeTo) done = false;
                }
                return done;
            }
            case "scale":
            {
                var t = transform;
                Vector3 s;
                if (mode == Mode.Speed) s = Vector3.MoveTowards(t.localScale, scaleTo, v);
                else if (mode == Mode.Instant) s = scaleTo;
                else s = Vector3.Lerp(scaleFrom, scaleTo, v);
                t.localScale = s;
                return s == scaleTo;
            }
            case "shake":
            {
                // The swing shrinks to nothing at the end, so the last frame puts the object back.
                float left = mode == Mode.Progress ? 1f - v : 0f;
                Vector3 offset = new Vector3(
                    UnityEngine.Random.Range(-1f, 1f) * shakeAmount.x * left,
                    UnityEngine.Random.Range(-1f, 1f) * shakeAmount.y * left,
                    UnityEngine.Random.Range(-1f, 1f) * shakeAmount.z * left);
                transform.position = transform.position - shakeOffset + offset;
                shakeOffset = offset;
                return left <= 0f;
            }
        }
        return true;
    }

    void End()
    {
        if (finished) return;
        finished = true;
        if (type == "shake" && shakeOffset != Vector3.zero)
        {
            transform.position = transform.position - shakeOffset;
            shakeOffset = Vector3.zero;
        }
        enabled = false;
        Destroy(this);
    }

    void OnDestroy()
    {
        // A shake taken away early still leaves the object where it began.
        if (!finished && type == "shake" && shakeOffset != Vector3.zero)
        {
            transform.position = transform.position - shakeOffset;
            shakeOffset = Vector3.zero;
        }
        finished = true;
    }

    static float GetAlpha(Component c)
    {
        switch (c)
        {
            case SpriteRenderer sr: return sr.color.a;
            case Graphic g: return g.color.a;
        }
        return 1f;
    }

    static void SetAlpha(Component c, float a)
    {
        switch (c)
        {
            case SpriteRenderer sr: { var col = sr.color; col.a = a; sr.color = col; break; }
            case Graphic g: { var col = g.color; col.a = a; g.color = col; break; }
        }
    }

    static float Toward(float from, float to, float step) =>
        Math.Abs(to - from) <= step ? to : from + Math.Sign(to - from) * step;

    static string Key(object key) => key == null ? "" : key.ToString().ToLowerInvariant();

    static object Get(Hashtable args, string key) => args.ContainsKey(key) ? args[key] : null;

    static float GetFloat(Hashtable args, string key, float fallback)
    {
        var v = Get(args, key);
        if (v == null) return fallback;
        try { return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture); }
        catch (Exception) { return fallback; }
    }
}
