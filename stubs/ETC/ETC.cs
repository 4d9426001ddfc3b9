// Stand-in for Easy Touch Controls (ETC*): named axes the host feeds, the touch pad's pointer and move events, the joystick.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class ETCInput
{
    static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

    public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0; }
    public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
    /// <summary>
    /// Does nothing here; Easy Touch Controls sets the named control's swipe-out option.
    /// </summary>
    public static void SetControlSwipeOut(string ctrlName, bool value) { }
}

/// <summary>
/// Empty here: it reads no touches and drives no axis, unlike the Easy Touch Controls joystick.
/// </summary>
public class ETCJoystick : MonoBehaviour { }

public class ETCTouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Serializable] public class OnMoveStartHandler : UnityEvent { }
    [Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }
    [Serializable] public class OnMoveEndHandler : UnityEvent { }

    public string axisX = "Mouse X", axisY = "Mouse Y";
    public OnMoveStartHandler onMoveStart { get; } = new OnMoveStartHandler();
    public OnMoveHandler onMove { get; } = new OnMoveHandler();
    public OnMoveEndHandler onMoveEnd { get; } = new OnMoveEndHandler();
    public event Action<PointerEventData> OnPointerDownCallBack, OnPointerUpCallBack, OnPointerExitCallBack;
    bool m_Moving;

    public void OnPointerDown(PointerEventData eventData) { OnPointerDownCallBack?.Invoke(eventData); }
    public void OnPointerUp(PointerEventData eventData) { OnPointerUpCallBack?.Invoke(eventData); }

    void Update()
    {
        var v = new Vector2(ETCInput.GetAxis(axisX), ETCInput.GetAxis(axisY));
        if (v != Vector2.zero)
        {
            if (!m_Moving) { m_Moving = true; onMoveStart.Invoke(); }
            onMove.Invoke(v);
        }
        else if (m_Moving) { m_Moving = false; onMoveEnd.Invoke(); }
    }
}
