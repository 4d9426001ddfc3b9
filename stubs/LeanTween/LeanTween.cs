// Stand-in for LeanTween: moveX, delayedCall, cancel, the event bus (LTEvent) and LeanAudio.play, run by StandInTween.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr : StandInTween { }

public class LTEvent
{
    public object data;
}

public static class LeanTween
{
    static readonly Dictionary<int, List<Action<LTEvent>>> listeners = new Dictionary<int, List<Action<LTEvent>>>();

    static List<Action<LTEvent>> For(int id)
    {
        if (!listeners.TryGetValue(id, out var l)) listeners[id] = l = new List<Action<LTEvent>>();
        return l;
    }

    public static void addListener(int eventId, Action<LTEvent> callback)
    {
        if (!For(eventId).Contains(callback)) For(eventId).Add(callback);
    }

    public static bool removeListener(int eventId, Action<LTEvent> callback) => For(eventId).Remove(callback);

    public static void dispatchEvent(int eventId)
    {
        foreach (var cb in For(eventId).ToArray()) cb(new LTEvent());
    }

    public static LTDescr moveX(RectTransform rect, float to, float time)
    {
        var d = new LTDescr { duration = time };
        float from = 0;
        d.begin = () => from = rect.anchoredPosition.x;
        d.apply = p => { Vector2 v = rect.anchoredPosition; v.x = Mathf.LerpUnclamped(from, to, p); rect.anchoredPosition = v; };
        d.Run(rect);
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        var d = new LTDescr { duration = delayTime, complete = callback };
        d.Run(null);
        return d;
    }

    public static void cancel(int uniqueId)
    {
        if (StandInTween.running.TryGetValue(uniqueId, out var t)) t.Stop();
    }
}

public static class LeanAudio
{
    public static AudioSource play(AudioClip clip)
    {
        var go = new GameObject("TEMP_Audio");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        // Destroyed at this frame's end, so the sound stops almost at once; LeanTween's LeanAudio
        // keeps its object until the clip has played.
        UnityEngine.Object.Destroy(go);
        return source;
    }
}
