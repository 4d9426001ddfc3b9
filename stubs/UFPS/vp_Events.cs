// Stand-in for UFPS (vp_*): global events, pause, activation helper and the player event types.
using System;
using System.Collections.Generic;
using UnityEngine;

static class vp_GlobalEventTable
{
    public static readonly Dictionary<string, Delegate> Callbacks = new Dictionary<string, Delegate>();
    public static void Add(string name, Delegate d) { Callbacks.TryGetValue(name, out var old); Callbacks[name] = Delegate.Combine(old, d); }
    public static void Remove(string name, Delegate d)
    {
        if (!Callbacks.TryGetValue(name, out var old)) return;
        var n = Delegate.Remove(old, d);
        if (n == null) Callbacks.Remove(name); else Callbacks[name] = n;
    }
    public static T Get<T>(string name) where T : Delegate { Callbacks.TryGetValue(name, out var d); return d as T; }
}

public static class vp_GlobalEvent
{
    public static void Send(string name) { vp_GlobalEventTable.Get<Action>(name)?.Invoke(); }
}

public static class vp_GlobalEvent<T>
{
    public static void Register(string name, Action<T> callback) { vp_GlobalEventTable.Add(name, callback); }
    public static void Unregister(string name, Action<T> callback) { vp_GlobalEventTable.Remove(name, callback); }
    public static void Send(string name, T a) { vp_GlobalEventTable.Get<Action<T>>(name)?.Invoke(a); }
}

public static class vp_GlobalEventReturn<R>
{
    public static void Register(string name, Func<R> callback) { vp_GlobalEventTable.Add(name, callback); }
    public static void Unregister(string name, Func<R> callback) { vp_GlobalEventTable.Remove(name, callback); }
    public static R Send(string name) { var f = vp_GlobalEventTable.Get<Func<R>>(name); return f == null ? default(R) : f(); }
}

public static class vp_TimeUtility
{
    static bool m_Paused;
    static float m_TimeScaleOnPause = 1;
    public static bool Paused
    {
        get { return m_Paused; }
        set
        {
            if (value == m_Paused) return;
            m_Paused = value;
            if (value) { m_TimeScaleOnPause = Time.timeScale; Time.timeScale = 0; }
            else { Time.timeScale = m_TimeScaleOnPause; m_TimeScaleOnPause = 1; }
        }
    }
}

public static class vp_Utility
{
    public static void Activate(GameObject obj, bool activate = true) { obj.SetActive(activate); }
}

public class vp_Activity
{
    public bool Active { get; private set; }
    public float NextAllowedStartTime;
    public Func<bool> StartConditions;
    public Action StartCallbacks;

    public bool TryStart()
    {
        if (Active || Time.time < NextAllowedStartTime) return false;
        if (StartConditions != null) foreach (Func<bool> c in StartConditions.GetInvocationList()) if (!c()) return false;
        Start();
        return true;
    }
    public void Start() { if (Active) return; Active = true; StartCallbacks?.Invoke(); }
    public void Stop(float timeUntilNextStart = 0)
    {
        if (!Active) return;
        Active = false;
        NextAllowedStartTime = Time.time + timeUntilNextStart;
    }
}

public class vp_Value<T> { public Func<T> Get; }

public class vp_Attempt<T> { public Func<T, bool> Try; }

public class vp_AttemptArgs
{
    public Func<object[], bool> Callback;
    public bool Try(params object[] args) { return Callback != null && Callback(args); }
}
