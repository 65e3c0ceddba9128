using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// An icon button: a tap raises onClickEvent unless it is locked. Unlock hides its "lock" child.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public bool locked;
    public UnityEvent onClickEvent = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (locked)
        {
            Debug.Log(name + " is locked");
            return;
        }
        onClickEvent.Invoke();
    }

    public void Unlock(bool showEffect = false)
    {
        locked = false;
        Transform lockIcon = transform.Find("lock");
        if (lockIcon)
        {
            lockIcon.gameObject.SetActive(false);
        }
        if (showEffect)
        {
            transform.DOKill(true);
            transform.DOPunchScale(Vector3.one * 0.2f, 0.5f, 2);
        }
    }
}
