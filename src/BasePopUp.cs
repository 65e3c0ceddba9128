using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the popups: Show instantiates a prefab by name; Start waits until checkViewLoaded (when
/// set) has preloaded, then OnStart and OnShow run. Close runs OnClose, shrinks the popup away,
/// then raises onCloseEvent. A purchase (event_unlock_content) reaches OnUnlockContents.
/// </summary>
public class BasePopUp : MonoBehaviour
{
    public ToolIconButton btnClose;
    public UnityEvent onCloseEvent = new UnityEvent();

    protected BaseView checkViewLoaded;
    bool m_Closing;

    public static T Show<T>(string prefabName, Transform parent) where T : BasePopUp
    {
        return Instantiate(Resources.Load<T>(prefabName), parent);
    }

    protected virtual IEnumerator Start()
    {
        while (checkViewLoaded && !checkViewLoaded.isPreloaded)
        {
            yield return null;
        }
        OnStart();
        OnShow();
    }

    protected virtual void OnStart()
    {
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        if (btnClose)
        {
            btnClose.onClickEvent.AddListener(Close);
        }
    }

    protected virtual void OnShow()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    protected virtual void OnClose()
    {
    }

    public void Close()
    {
        if (m_Closing)
        {
            return;
        }
        m_Closing = true;
        OnClose();
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            onCloseEvent.Invoke();
            Destroy(gameObject);
        });
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected void UnlockToolIcons(Transform parent)
    {
        foreach (ToolIconButton button in parent.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock(true);
        }
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
    }
}
