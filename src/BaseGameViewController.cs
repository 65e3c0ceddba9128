using System;
using System.Collections.Generic;
using Bone2D;
using UnityEngine;

/// <summary>
/// Base of a level's game view: the main armature and background, the drag tools by name with
/// their target colliders, and the end of the level.
/// </summary>
public class BaseGameViewController : BaseView
{
    public Armature mainArmature;
    public Transform bg;
    public Transform container;

    [HideInInspector]
    public Dictionary<string, UGUIDrag> allToolsDic = new Dictionary<string, UGUIDrag>();

    bool m_AllToolsDone;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Pairs toolNames[i] with the colliders under this view named targetNames[i]: each tool is
    /// looked up among the UI's tools, listed in allToolsDic and given those targets.
    /// </summary>
    protected void SetupCollisionTriggerToolTarget(string[] toolNames, string[] targetNames)
    {
        UGUIDrag[] tools = GamePageManager.gamePageInstance.baseGameUIController.tools;
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
        for (int i = 0; i < toolNames.Length; i++)
        {
            string toolName = toolNames[i];
            string targetName = targetNames[i];
            UGUIDrag drag = Array.Find(tools, (t) => t.name == toolName);
            allToolsDic[toolName] = drag;
            CollisionTriggerTool tool = drag.GetComponent<CollisionTriggerTool>();
            if (!tool)
            {
                tool = drag.gameObject.AddComponent<CollisionTriggerTool>();
            }
            tool.SetTargets(Array.FindAll(colliders, (c) => c.name == targetName));
        }
    }

    /// <summary>
    /// Called when a UIToolCompleteCheck is used: once every one of the level's UI reports
    /// complete, OnAllToolsDone runs (once).
    /// </summary>
    public void CheckAllToolsDone()
    {
        if (m_AllToolsDone)
        {
            return;
        }
        foreach (UIToolCompleteCheck check in GamePageManager.gamePageInstance.baseGameUIController.GetComponentsInChildren<UIToolCompleteCheck>(true))
        {
            if (!check.isComplete)
            {
                return;
            }
        }
        m_AllToolsDone = true;
        OnAllToolsDone();
    }

    protected virtual void OnAllToolsDone()
    {
    }

    protected virtual void OnGameDone()
    {
        GamePageManager.gamePageInstance.SetLevelComplete();
    }
}
