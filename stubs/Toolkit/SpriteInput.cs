// Replacement of the public 2D touch toolkit's world-sprite input, written from the game's calls:
// SpriteLayerInputManager turns the pointer into OnDown/OnMove/OnUp/OnClick messages, SpriteTouch
// raises onDown, SpriteTouchScale squeezes on press, SpriteDrag drags and tweens back.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public Vector3 position;
    }

    /// <summary>Gets the messages; when null they go to the pressed object itself.</summary>
    public GameObject messageReceiver;
    TouchEvent m_Touch;

    void Update()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject()) return;
            Collider2D hit = Physics2D.OverlapPoint(pos);
            m_Touch = new TouchEvent { pressObject = hit ? hit.gameObject : null, position = pos };
            Send("OnDown");
        }
        else if (m_Touch != null && Input.GetMouseButton(0))
        {
            m_Touch.position = pos;
            Send("OnMove");
        }
        else if (m_Touch != null && Input.GetMouseButtonUp(0))
        {
            m_Touch.position = pos;
            Send("OnUp");
            Collider2D hit = Physics2D.OverlapPoint(pos);
            if (hit && hit.gameObject == m_Touch.pressObject) Send("OnClick");
            m_Touch = null;
        }
    }

    void Send(string message)
    {
        GameObject receiver = messageReceiver ? messageReceiver : m_Touch.pressObject;
        if (receiver) receiver.SendMessage(message, m_Touch, SendMessageOptions.DontRequireReceiver);
    }
}

public class SpriteTouch : MonoBehaviour
{
    public bool touchEnable = true;
    public UnityEvent onDown = new UnityEvent();

    void OnDown(SpriteLayerInputManager.TouchEvent e)
    {
        if (touchEnable) onDown.Invoke();
    }
}

public class SpriteTouchScale : MonoBehaviour
{
    Vector3 m_Scale;

    void OnDown(SpriteLayerInputManager.TouchEvent e)
    {
        transform.DOKill(true);
        m_Scale = transform.localScale;
        transform.DOScale(m_Scale * 0.9f, 0.1f);
    }

    void OnUp(SpriteLayerInputManager.TouchEvent e) { transform.DOScale(m_Scale, 0.1f); }
}

public class SpriteDrag : MonoBehaviour
{
    /// <summary>Raised on a press, just before the drag starts.</summary>
    public event Action<SpriteDrag> OnPrevBeginDragAction;
    public float backDuring = 0.2f;
    Vector3 m_Start, m_Offset;
    bool m_Dragging;

    void OnDown(SpriteLayerInputManager.TouchEvent e)
    {
        if (!enabled) return;
        OnPrevBeginDragAction?.Invoke(this);
        transform.DOKill(true);
        m_Start = transform.position;
        m_Offset = m_Start - e.position;
        m_Dragging = true;
    }

    void OnMove(SpriteLayerInputManager.TouchEvent e)
    {
        if (m_Dragging) transform.position = e.position + m_Offset;
    }

    void OnUp(SpriteLayerInputManager.TouchEvent e)
    {
        if (!m_Dragging) return;
        m_Dragging = false;
        transform.DOMove(m_Start, backDuring);
    }
}
