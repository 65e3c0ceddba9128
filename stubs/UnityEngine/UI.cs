// Stand-in for UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI and
// UnityEngine.SceneManagement: events, pointer routing to the topmost UI object under the
// pointer, the UI graphics and toggle, and scene loading through the host's builders.
// Not Unity itself.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>Routes the pointer to the topmost raycast target under it (highest Canvas
    /// sortingOrder, then last in the hierarchy) and up its parents to the first handler.</summary>
    public class EventSystem
    {
        /// <summary>
        /// This stub always has one shared instance; in Unity, current is the active EventSystem
        /// component of the scene and is null when there is none.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        /// <summary>
        /// Distances here are in the units of Input.mousePosition, unlike Unity's
        /// pixelDragThreshold, which counts screen pixels and defaults to 10.
        /// </summary>
        const float DragThreshold = 0.05f;

        GameObject m_Press, m_Drag;
        bool m_Dragging;
        Vector3 m_PressPosition;

        public bool IsPointerOverGameObject() => Raycast(Input.mousePosition) != null;

        static GameObject Raycast(Vector3 point)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                var graphic = go.GetComponent<UI.Graphic>();
                if (graphic == null || !graphic.enabled || !graphic.raycastTarget) continue;
                if (!(go.transform is RectTransform rect) || !rect.Contains(point)) continue;
                Canvas canvas = go.GetComponentInParent<Canvas>();
                int order = canvas ? canvas.sortingOrder : 0;
                if (order >= bestOrder) { best = go; bestOrder = order; }
            }
            return best;
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
                foreach (T h in t.GetComponents<T>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (!go) return;
            foreach (T h in go.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled) call(h);
        }

        internal void Process()
        {
            Vector3 pos = Input.mousePosition;
            var data = new PointerEventData { position = pos, pressPosition = m_PressPosition };
            if (Input.GetMouseButtonDown(0))
            {
                GameObject hit = Raycast(pos);
                m_PressPosition = pos;
                data.pressPosition = pos;
                m_Press = Handler<IPointerDownHandler>(hit) ?? Handler<IPointerClickHandler>(hit);
                m_Drag = Handler<IDragHandler>(hit);
                m_Dragging = false;
                Send<IPointerDownHandler>(m_Press, h => h.OnPointerDown(data));
            }
            else if (Input.GetMouseButton(0) && m_Drag)
            {
                if (!m_Dragging && Vector3.Distance(pos, m_PressPosition) > DragThreshold)
                {
                    m_Dragging = true;
                    Send<IBeginDragHandler>(m_Drag, h => h.OnBeginDrag(data));
                }
                if (m_Dragging) Send<IDragHandler>(m_Drag, h => h.OnDrag(data));
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Send<IPointerUpHandler>(m_Press, h => h.OnPointerUp(data));
                if (m_Dragging) Send<IEndDragHandler>(m_Drag, h => h.OnEndDrag(data));
                else if (m_Press && Handler<IPointerClickHandler>(Raycast(pos)) == m_Press)
                    Send<IPointerClickHandler>(m_Press, h => h.OnPointerClick(data));
                m_Press = m_Drag = null;
                m_Dragging = false;
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Graphic is abstract and draws through a CanvasRenderer; this one only holds fields
    /// and can be added as it is.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>A tap flips isOn; a change raises onValueChanged.</summary>
    public class Toggle : Behaviour, IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Flips on every click that reaches it; Unity's Toggle ignores clicks that are not the
        /// left button, and clicks while it is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { isOn = !isOn; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
