/*
 * Delivers pointer and UI events to callbacks in two ways. As a component, it implements the
 * EventSystems pointer interfaces and forwards each event, with its own GameObject and pos field,
 * to an assigned delegate. Its static helpers wrap callbacks in closures and register them on a
 * Button, a Toggle or an EventTrigger entry, fixing any extra arguments at registration time. Get
 * and GetEventTrigger reuse a component already on the object before adding one, so repeated calls
 * share a single instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Forwards pointer events to delegates, passing this object and its pos so one handler can serve
/// many items.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public delegate void DelegateClick(GameObject go, int pos);
    public delegate void DelegateOnPointerEnter(GameObject go, int pos);
    public delegate void DelegateOnPointDown(GameObject go, int pos);
    public delegate void DelegateOnPointerExit(GameObject go, int pos);
    public delegate void DelegateOnPointerUp(GameObject go, int pos);

    /// <summary>
    /// Passed unchanged to every delegate, so one shared handler can tell items apart, e.g. list
    /// rows given pos 0, 1 and 2.
    /// </summary>
    public int pos = 0;
    public DelegateClick onClick;
    public DelegateOnPointerEnter onEnter;
    public DelegateOnPointDown onPointDown;
    public DelegateOnPointerExit onExit;
    public DelegateOnPointerUp onUp;

    /// <summary>
    /// Calling this twice on one object returns the same component, so assigning onClick with =
    /// replaces the earlier handler while += combines them.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    /// <summary>
    /// Each pointer handler ignores eventData and does nothing while its delegate is null.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject, pos);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(gameObject, pos);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointDown != null)
        {
            onPointDown(gameObject, pos);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject, pos);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject, pos);
        }
    }
    private static EventTrigger GetEventTrigger(GameObject go)
    {
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<EventTrigger>();
        }
        return trigger;
    }


    public static void OnToggleValueChangedListener(Toggle toggle, Action<bool> listener,bool isNeedClickAudio = true)
    {
        if (toggle == null)
        {
            return;
        }
        // Returns early on a null toggle; otherwise the wrapper receives the new isOn value and
        // passes it to listener.
        toggle.onValueChanged.AddListener((value) =>
        {
            if (isNeedClickAudio)
            {
            }
            listener(value);
        });
    }

    //按钮事件封装, 注册
    public static void OnClickAddListener(Button button, Action listener,bool isNeedClickAudio = true)
    {
        if (button == null)
        {
            return;
        }
		Debug.Log(button.gameObject.name+"=button==="+listener.Method.Name);
        button.onClick.AddListener(() =>
        {
			
            // The button sound plays before the listener runs, and only when isNeedClickAudio is
            // true.
            if (isNeedClickAudio)
            {
                AudioManager.instance.PlayEffect(SoundType.Sound_Button);
            }
            listener();
        });
    }

    //按钮事件封装, 注册, 带参数
    public static void OnClickAddListener<T>(Button button, Action<T> listener, T p1)
    {
        if (button == null)
        {
            return;
        }
        // p1 is captured once here, so every click passes the value it had at registration, not a
        // later one.
        button.onClick.AddListener(() =>
        {
            listener(p1);
        });
    }


    //按钮事件封装, 注册, 带两个参数
    public static void OnClickAddListener<T, U>(Button button, Action<T, U> listener, T p1, U p2)
    {
        if (button == null)
        {
            return;
        }
        // Both arguments are fixed at registration, as in the one-argument overload.
        button.onClick.AddListener(() =>
        {
            listener(p1, p2);
        });
    }

    //按钮事件封装, 注册, 带三个参数
    public static void OnClickAddListener<T, U,K>(Button button, Action<T, U, K> listener, T p1, U p2,K p3)
    {
        if (button == null)
        {
            return;
        }
        button.onClick.AddListener(() =>
        {
            listener(p1, p2, p3);
        });
    }

    //事件监听封装
    public static void AddEventListener(EventTriggerType type, GameObject go, Action listener)
    {
        // Every call appends a new Entry, even for a type already registered, so registering twice
        // makes the listener run twice per event.
        EventTrigger trigger = GetEventTrigger(go);

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The event's BaseEventData is discarded; the listener sees only the arguments given at
        // registration.
        entry.callback.AddListener((eventData) => { listener(); });
        trigger.triggers.Add(entry);
    }
    //事件监听封装,带参数的事件监听
    public static void AddEventListener<T>(EventTriggerType type, GameObject go, Action<T> listener, T p1)
    {
        EventTrigger trigger = GetEventTrigger(go);

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The same entry pattern as above, with p1 captured when the entry is added.
        entry.callback.AddListener((eventData) => { listener(p1); });
        trigger.triggers.Add(entry);
    }

    //事件监听封装,带两个参数的事件监听
    public static void AddEventListener<T, U>(EventTriggerType type, GameObject go, Action<T, U> listener, T p1, U p2)
    {
        EventTrigger trigger = GetEventTrigger(go);

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener((eventData) => { listener(p1, p2); });
        trigger.triggers.Add(entry);
    }

    //事件监听封装,带三个参数的事件监听
    public static void AddEventListener<T, U, K>(EventTriggerType type, GameObject go, Action<T, U, K> listener, T p1, U p2, K p3)
    {
        EventTrigger trigger = GetEventTrigger(go);

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // Each overload ends by adding its entry to the trigger's list, which is what makes the
        // listener fire for that event type.
        entry.callback.AddListener((eventData) => { listener(p1, p2, p3); });
        trigger.triggers.Add(entry);
    }
}
