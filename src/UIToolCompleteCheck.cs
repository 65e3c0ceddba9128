using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A UI tool of the level. As a click tool a tap sends OnTool{Name}Click(check) to the game view
/// (Name is the object name less "Tool"); a tool that is only clicked is used by that tap and
/// reports complete, and the view ends the level when all have. While it is a click tool or
/// touch is off, it cannot be dragged.
/// </summary>
public class UIToolCompleteCheck : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    bool m_ClickTool = true;
    [SerializeField]
    bool m_TouchEnable = true;

    [HideInInspector]
    public bool isComplete;

    public bool clickTool
    {
        get { return m_ClickTool; }
        set { m_ClickTool = value; UpdateDrag(); }
    }

    public bool touchEnable
    {
        get { return m_TouchEnable; }
        set { m_TouchEnable = value; UpdateDrag(); }
    }

    void Awake()
    {
        UpdateDrag();
    }

    void UpdateDrag()
    {
        UGUIDrag drag = GetComponent<UGUIDrag>();
        if (drag)
        {
            drag.enabled = m_TouchEnable && !m_ClickTool;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_TouchEnable || !m_ClickTool)
        {
            return;
        }
        BaseGameViewController view = GamePageManager.gamePageInstance.baseGameViewController;
        view.SendMessage("OnTool" + name.Replace("Tool", "") + "Click", this, SendMessageOptions.DontRequireReceiver);
        if (!GetComponent<UGUIDrag>())
        {
            isComplete = true;
            view.CheckAllToolsDone();
        }
    }
}
