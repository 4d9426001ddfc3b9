// Stand-in for gmTerminator, the Android bridge: logs each call; keeps the last gmst_keydown handler, as the
// platform does (its debug key is never pressed here).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class gmTerminator
{
    public static readonly gmTerminator gm = new gmTerminator();
    public Action keydownHandler;

    public void gmst_sendMsgToAndroid(string method, string message) =>
        EngineLoop.Log("gmTerminator.gmst_sendMsgToAndroid(" + method + ", " + message + ")");

    public void gmst_keydown(Action onKey)
    {
        if (keydownHandler == null) EngineLoop.Log("gmTerminator.gmst_keydown(handler)");
        keydownHandler = onKey;
    }

    public void gmst_showNowSencen() =>
        EngineLoop.Log("gmTerminator.gmst_showNowSencen() scene " + SceneManager.GetActiveScene().name);

    public void gmst_getGameObjectScript(GameObject go) =>
        EngineLoop.Log("gmTerminator.gmst_getGameObjectScript(" + go.name + ") " + string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name)));
}
