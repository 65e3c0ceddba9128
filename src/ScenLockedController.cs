using System;
using UnityEngine;

/// <summary>
/// Covers a locked level. When a purchase unlocks its role it calls removed and goes away.
/// </summary>
public class ScenLockedController : MonoBehaviour
{
    [HideInInspector]
    public string unlockId;
    public Action removed;

    void OnEnable()
    {
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
    }

    void OnUnlockContents()
    {
        if (!UnlockManager.instance.GetMapRoleUnlockStatus(unlockId))
        {
            return;
        }
        Destroy(gameObject);
        if (removed != null)
        {
            removed();
        }
    }
}
