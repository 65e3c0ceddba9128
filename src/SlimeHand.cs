using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A hand that stretches the slime: pressed, it follows the finger and raises OnDragBegin; let go,
/// it goes back to its original position and raises OnDragEnd.
/// </summary>
public class SlimeHand : MonoBehaviour
{
    public event Action OnDragBegin;
    public event Action OnDragEnd;

    Vector3 m_OriginalPosition;
    bool m_Dragging;

    public void UpdateOriginalPosition()
    {
        m_OriginalPosition = transform.position;
    }

    void OnDown(SpriteLayerInputManager.TouchEvent e)
    {
        m_Dragging = true;
        if (OnDragBegin != null)
        {
            OnDragBegin();
        }
    }

    void OnMove(SpriteLayerInputManager.TouchEvent e)
    {
        if (m_Dragging)
        {
            transform.position = e.position;
        }
    }

    void OnUp(SpriteLayerInputManager.TouchEvent e)
    {
        if (!m_Dragging)
        {
            return;
        }
        m_Dragging = false;
        transform.DOMove(m_OriginalPosition, 0.3f);
        if (OnDragEnd != null)
        {
            OnDragEnd();
        }
    }
}
