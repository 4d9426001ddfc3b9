// Stand-in for NGUI's tweens: UITweener, TweenScale.Begin and EventDelegate, advanced in the component's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    public Callback callback;
    public EventDelegate(Callback call) { callback = call; }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseInOut = 3 }
    public Method method = Method.Linear;
    public bool ignoreTimeScale = true;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;

    protected abstract void OnUpdate(float factor);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.factor = 0;
        comp.enabled = true;
        return comp;
    }

    protected void Sample(float f)
    {
        if (method == Method.EaseInOut) f -= Mathf.Sin(f * 2 * Mathf.PI) / (2 * Mathf.PI);
        OnUpdate(f);
    }

    void Update()
    {
        factor += duration > 0 ? (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration : 1;
        if (factor < 1) { Sample(factor); return; }
        Sample(1);
        enabled = false;
        var done = onFinished;
        onFinished = new List<EventDelegate>();
        foreach (var d in done) d.callback();
        foreach (var d in done) if (!onFinished.Exists(e => e.callback == d.callback)) onFinished.Add(d);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float f) => transform.localScale = from * (1 - f) + to * f;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        if (duration <= 0) { comp.Sample(1); comp.enabled = false; }
        return comp;
    }
}
