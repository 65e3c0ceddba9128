using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A drag tool that watches its target colliders. While dragged over one it sends
/// On{messageName}Hover(tool) every frame and On{messageName}HoverOut(tool) on leaving; drag start
/// and end send OnToolsStart/OnToolsEnd. The messages go to the popup the tool sits in, else to the
/// level's game view. messageName defaults to "Tool" + the object name less "Tool" (GlueTool sends
/// OnToolGlueHover).
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    public string messageName;
    public bool locked;
    public UnityEvent onHoverDropCollisionsEvt = new UnityEvent();

    [HideInInspector]
    public UGUIDrag drager;
    [HideInInspector]
    public Collider2D currentCollider;

    [SerializeField]
    List<Collider2D> m_Targets = new List<Collider2D>();
    [SerializeField]
    int m_TotalColliderCount;
    bool m_Dragging;
    BasePopUp m_Popup;

    public int targetColliderCount { get { return m_Targets.Count; } }
    public int totalColliderCount { get { return m_TotalColliderCount; } }
    public Collider2D firstTarget { get { return m_Targets.Count > 0 ? m_Targets[0] : null; } }

    void Awake()
    {
        drager = GetComponent<UGUIDrag>();
        m_Popup = GetComponentInParent<BasePopUp>();
        if (string.IsNullOrEmpty(messageName))
        {
            messageName = "Tool" + name.Replace("Tool", "");
        }
        drager.OnDragStartAction += OnDragStart;
        drager.OnDragEndAction += (drag) => { OnDragEnd(); };
        if (locked)
        {
            drager.enabled = false;
        }
    }

    public void SetTargets(Collider2D[] targets)
    {
        m_Targets = new List<Collider2D>(targets);
        m_TotalColliderCount = targets.Length;
    }

    GameObject receiver
    {
        get
        {
            return m_Popup ? m_Popup.gameObject : GamePageManager.gamePageInstance.baseGameViewController.gameObject;
        }
    }

    void OnDragStart(UGUIDrag drag)
    {
        m_Dragging = true;
        if (!m_Popup)
        {
            GamePageManager.gamePageInstance.baseGameUIController.HideHandTip();
        }
        receiver.SendMessage("OnToolsStart", this, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// A release over a target raises onHoverDropCollisionsEvt before OnToolsEnd. The end also
    /// comes when the pointer is released after the drag was switched off.
    /// </summary>
    void OnDragEnd()
    {
        if (!m_Dragging)
        {
            return;
        }
        m_Dragging = false;
        if (currentCollider)
        {
            onHoverDropCollisionsEvt.Invoke();
        }
        receiver.SendMessage("OnToolsEnd", this, SendMessageOptions.DontRequireReceiver);
        currentCollider = null;
    }

    void Update()
    {
        if (m_Dragging && !Input.GetMouseButton(0))
        {
            OnDragEnd();
        }
        if (!m_Dragging || !drager || !drager.enabled)
        {
            return;
        }
        Collider2D hit = null;
        foreach (Collider2D target in m_Targets)
        {
            if (target && target.enabled && target.gameObject.activeInHierarchy && target.Overlaps(drager.triggerPos.position, 0f))
            {
                hit = target;
                break;
            }
        }
        if (!hit && currentCollider)
        {
            receiver.SendMessage("On" + messageName + "HoverOut", this, SendMessageOptions.DontRequireReceiver);
        }
        currentCollider = hit;
        if (hit)
        {
            receiver.SendMessage("On" + messageName + "Hover", this);
        }
    }

    /// <summary>
    /// Takes the current target out of the list (and switches its collider off when asked);
    /// onAllRemoved runs when none is left.
    /// </summary>
    public void RemoveCurrentCollider(Action onAllRemoved = null, bool disableCollider = false)
    {
        m_Targets.Remove(currentCollider);
        if (disableCollider)
        {
            currentCollider.enabled = false;
        }
        if (m_Targets.Count == 0 && onAllRemoved != null)
        {
            onAllRemoved();
        }
    }

    public void SetDragEnable(bool enable)
    {
        drager.enabled = enable;
    }

    /// <summary>
    /// A locked tool cannot be dragged until a purchase unlocks it.
    /// </summary>
    public void Unlock()
    {
        if (!locked)
        {
            return;
        }
        locked = false;
        drager.enabled = true;
    }
}
