// Stand-in for iTween, the outside tweening library the game calls (it cannot be had here).
// Written from the game's own calls only: Hash, FadeTo ("alpha" over "time"), ScaleTo ("scale" at
// "speed" units per second) and ShakePosition ("x"/"y" over "time").
// A tween is an iTween component added to the target; it advances in Update by Time.deltaTime
// and removes itself when done. A fade of time 0 applies at once. A new tween of the same kind on
// the same object replaces the running one. Easing is linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    string type; // "fade", "scale" or "shake"
    float time, speed, elapsed;

    // fade: the SpriteRenderers and UI Graphics (Text, Image) of the target and its children, with their start alphas
    readonly List<(Component c, float from)> fadeTargets = new List<(Component, float)>();
    float fadeTo;

    Vector3 scaleTo;

    Vector2 shakeAmount;
    Vector3 shakeOffset;

    /// <summary>Builds the argument table from key/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        var tween = Begin(target, args, "fade");
        tween.fadeTo = Get(args, "alpha");
        foreach (var c in target.GetComponentsInChildren<SpriteRenderer>(true)) tween.fadeTargets.Add((c, c.color.a));
        foreach (var c in target.GetComponentsInChildren<Graphic>(true)) tween.fadeTargets.Add((c, c.color.a));
        if (tween.time <= 0f) tween.Step(0f);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tween = Begin(target, args, "scale");
        tween.scaleTo = (Vector3)args["scale"];
    }

    /// <summary>Shakes the target's position by up to "x"/"y", fading out over "time"; it ends where it began.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        var tween = Begin(target, args, "shake");
        tween.shakeAmount = new Vector2(Get(args, "x"), Get(args, "y"));
    }

    static iTween Begin(GameObject target, Hashtable args, string type)
    {
        foreach (var old in target.GetComponents<iTween>())
            if (old.type == type) old.End();
        var tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.time = Get(args, "time");
        tween.speed = Get(args, "speed");
        return tween;
    }

    void Update() => Step(Time.deltaTime);

    void Step(float dt)
    {
        elapsed += dt;
        float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        bool done = p >= 1f;
        switch (type)
        {
            case "fade":
                foreach (var (c, from) in fadeTargets) SetAlpha(c, done ? fadeTo : Mathf.Lerp(from, fadeTo, p));
                break;
            case "scale":
                transform.localScale = Vector3.MoveTowards(transform.localScale, scaleTo, speed * dt);
                done = transform.localScale == scaleTo;
                break;
            case "shake":
                // The swing shrinks to nothing at the end, so the last frame puts the object back.
                Vector3 offset = new Vector3(
                    UnityEngine.Random.Range(-1f, 1f) * shakeAmount.x * (1f - p),
                    UnityEngine.Random.Range(-1f, 1f) * shakeAmount.y * (1f - p), 0f);
                transform.position = transform.position - shakeOffset + offset;
                shakeOffset = offset;
                break;
        }
        if (done) End();
    }

    void End()
    {
        if (shakeOffset != Vector3.zero) transform.position = transform.position - shakeOffset;
        shakeOffset = Vector3.zero;
        enabled = false;
        Destroy(this);
    }

    static void SetAlpha(Component c, float a)
    {
        switch (c)
        {
            case SpriteRenderer sr: { var col = sr.color; col.a = a; sr.color = col; break; }
            case Graphic g: { var col = g.color; col.a = a; g.color = col; break; }
        }
    }

    static float Get(Hashtable args, string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
}
