// Replacement of the public toolkit's UI drag component, written from the game's calls: it
// drags a UI tool through the EventSystem, raises start/move/end actions, and BackPosition
// returns the tool to where the drag began, then fires OnTweenOverActionOnce once.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum DragBackEffect { TweenPosition, TweenScale }

    /// <summary>The point that is tested against targets; the tool itself when not set.</summary>
    public Transform triggerPos;
    public bool releaseAutoBack = true;
    public event Action<UGUIDrag> OnDragStartAction, OnDragMoveAction, OnDragEndAction;
    /// <summary>Fires after the next back tween ends, then forgets its listeners.</summary>
    public event Action<UGUIDrag> OnTweenOverActionOnce;

    Vector3 m_BackPosition, m_Offset;

    void Awake()
    {
        if (triggerPos == null) triggerPos = transform;
        m_BackPosition = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        transform.DOKill(true);
        m_BackPosition = transform.position;
        m_Offset = transform.position - (Vector3)eventData.pressPosition;
        OnDragStartAction?.Invoke(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = (Vector3)eventData.position + m_Offset;
        OnDragMoveAction?.Invoke(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnDragEndAction?.Invoke(this);
        if (releaseAutoBack && this && enabled) BackPosition();
    }

    public void BackPosition(DragBackEffect effect = DragBackEffect.TweenPosition, float duration = 0.3f)
    {
        transform.DOKill(false);
        Tween tween;
        if (effect == DragBackEffect.TweenScale)
        {
            Vector3 scale = transform.localScale == Vector3.zero ? Vector3.one : transform.localScale;
            transform.position = m_BackPosition;
            transform.localScale = Vector3.zero;
            tween = transform.DOScale(scale, duration).SetEase(Ease.OutBack);
        }
        else tween = transform.DOMove(m_BackPosition, duration);
        tween.OnComplete(() =>
        {
            Action<UGUIDrag> once = OnTweenOverActionOnce;
            OnTweenOverActionOnce = null;
            once?.Invoke(this);
        });
    }
}
