// Stand-in for UnityEngine.EventSystems: handler interfaces, event data, EventTrigger, and the
// EventSystem that routes the host's pointer presses, releases and clicks to their handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public partial class BaseEventData { }

    public partial struct RaycastResult
    {
        public GameObject gameObject;
    }

    public partial class PointerEventData : BaseEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    /// <summary>
    /// Unity's EventTrigger also forwards enter, exit, drag, scroll, select and other events, while
    /// this one implements only the press, release and click handlers.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ??= new List<Entry>(); } set { m_Delegates = value; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id) e.callback.Invoke(eventData);
        }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }

    public class EventSystem : UIBehaviour
    {
        static Selectable selected;

        internal static void SetSelected(Selectable s)
        {
            if (selected == s) return;
            Selectable old = selected;
            selected = s;
            // Only the old selection is sent OnDeselect, and the new one gets no OnSelect, unlike
            // Unity's EventSystem, which notifies both when the selection changes.
            if (old != null) old.OnDeselect(new BaseEventData());
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var found = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) found.Add(h);
            return found;
        }

        static void Route<T>(GameObject go, Action<T> send) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> hs = Handlers<T>(t.gameObject);
                if (hs.Count == 0) continue;
                foreach (T h in hs)
                {
                    try { send(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return;
            }
        }

        static PointerEventData Data(GameObject go)
        {
            var d = new PointerEventData();
            d.pointerCurrentRaycast.gameObject = go;
            return d;
        }

        public static void Press(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            Selectable s = null;
            for (Transform t = go.transform; t != null && s == null; t = t.parent)
                foreach (Selectable x in Handlers<Selectable>(t.gameObject)) { s = x; break; }
            if (s != selected) SetSelected(null);
            PointerEventData d = Data(go);
            Route<IPointerDownHandler>(go, h => h.OnPointerDown(d));
        }

        public static void Release(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            PointerEventData d = Data(go);
            Route<IPointerUpHandler>(go, h => h.OnPointerUp(d));
        }

        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            Press(go);
            Release(go);
            if (!go.activeInHierarchy) return;
            PointerEventData d = Data(go);
            Route<IPointerClickHandler>(go, h => h.OnPointerClick(d));
        }
    }
}
