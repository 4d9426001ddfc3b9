// Stand-in support for the tween packages (DOTween, LeanTween): one interpolator, stepped in EngineLoop's tween phase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StandInTween
{
    static int lastId;
    public static readonly Dictionary<int, StandInTween> running = new Dictionary<int, StandInTween>();
    public int id = ++lastId;
    public float duration, elapsed;
    public int loops = 1, loopsDone;
    public bool yoyo, begun;
    public Func<float, float> ease = p => p;
    public Action begin, complete;
    public Action<float> apply;
    UnityEngine.Object target;
    bool hasTarget;
    int gen;

    public StandInTween Run(UnityEngine.Object target)
    {
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        running[id] = this;
        int g = ++gen;
        EngineLoop.AddUpdater(() => Step(g));
        return this;
    }

    public void Stop() => running.Remove(id);

    public void Restart(bool recapture)
    {
        elapsed = 0;
        loopsDone = 0;
        if (recapture) begun = false; else if (begun) apply?.Invoke(ease(0));
        if (!running.ContainsKey(id)) Run(target);
    }

    bool Step(int g)
    {
        if (g != gen) return false;
        if (!running.ContainsKey(id) || hasTarget && target == null) { Stop(); return false; }
        float dt = Time.deltaTime;
        if (!begun) { begun = true; begin?.Invoke(); }
        elapsed += dt;
        while (elapsed >= duration)
        {
            loopsDone++;
            if (loops >= 0 && loopsDone >= loops || duration <= 0)
            {
                apply?.Invoke(ease(yoyo && loopsDone % 2 == 0 ? 0 : 1));
                Stop();
                complete?.Invoke();
                return false;
            }
            elapsed -= duration;
        }
        float p = elapsed / duration;
        apply?.Invoke(ease(yoyo && loopsDone % 2 == 1 ? 1 - p : p));
        return true;
    }
}
