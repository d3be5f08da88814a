// Stands in for iTween (the tweening plug-in). A tween is an iTween component on the tweened
// GameObject: it advances in Update, applies its last value exactly, sends oncomplete and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutSine, easeOutCirc }

    private bool scale, started, stopped, ignoreTimeScale;
    private Vector3 from, to; // ValueTo keeps its value in x
    private float time, delay, elapsed;
    private string onUpdate, onComplete;
    private EaseType easeType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args);
        tween.from = new Vector3(ToFloat(args["from"]), 0, 0);
        tween.to = new Vector3(ToFloat(args["to"]), 0, 0);
        tween.onUpdate = args["onupdate"] as string;
        tween.started = true;
    }

    /// <summary>Scales from the scale the object has when the delay ends.</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args);
        tween.scale = true;
        tween.to = (Vector3)args["scale"];
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponentsInChildren<iTween>())
            if (tween.gameObject == target)
                tween.End();
    }

    private static iTween Launch(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        // A missing time gives 0, so the tween jumps to its end value on the first frame after the
        // delay; iTween's default time is one second.
        tween.time = ToFloat(args["time"]);
        tween.delay = ToFloat(args["delay"]);
        tween.onComplete = args["oncomplete"] as string;
        // A missing easetype gives linear here, whereas iTween defaults to easeOutExpo; this stub
        // has only three ease types.
        tween.easeType = args["easetype"] is EaseType ease ? ease : EaseType.linear;
        tween.ignoreTimeScale = args["ignoretimescale"] is bool ignore && ignore;
        return tween;
    }

    private static float ToFloat(object value)
    {
        return value == null ? 0f : Convert.ToSingle(value);
    }

    void Update()
    {
        if (stopped)
            return;
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay)
            return;
        if (!started)
        {
            from = transform.localScale;
            started = true;
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Apply(t < 1f ? Vector3.Lerp(from, to, Ease(t)) : to);
        if (t < 1f)
            return;
        stopped = true;
        if (onComplete != null)
            gameObject.SendMessage(onComplete);
        Destroy(this);
    }

    private float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            default: return t;
        }
    }

    private void Apply(Vector3 value)
    {
        if (scale)
            transform.localScale = value;
        else if (onUpdate != null)
            gameObject.SendMessage(onUpdate, value.x);
    }

    private void End()
    {
        stopped = true;
        Destroy(this);
    }
}
