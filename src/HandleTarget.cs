/*
 * Per-object data holder: on Start it finds an optional direct child named Arrow and the
 * Collider2D, and it carries free-form integer, float, bool, string and keyed values that
 * ResetData clears together.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandleTarget : MonoBehaviour
{
    [HideInInspector]
    public GameObject arrow;
    [HideInInspector]
    public Collider2D col;
    [HideInInspector]
    public int userInteger;//可用于记录当前物体的算数值
    [HideInInspector]
    public float userFloat;//可用于记录当前物体的浮点值
    [HideInInspector]
    public bool userBool;//可用于记录当前物体的开关值
    [HideInInspector]
    public string userData = string.Empty;//可用于记录物体附带数据
    public Dictionary<string, float> floatDic = new Dictionary<string, float>();
    public Dictionary<string, string> stringDic = new Dictionary<string, string>();//可用于记录物体附带的字典数据

    /// <summary>
    /// arrow stays null when no child named Arrow exists; transform.Find without a path searches
    /// direct children only.
    /// </summary>
    private void Start()
    {
        Transform arrowTransform = transform.Find("Arrow");
        if (arrowTransform)
        {
            arrow = arrowTransform.gameObject;
        }
        col = GetComponent<Collider2D>();
    }

    public void ResetData()
    {
        userData = string.Empty;
        userInteger = 0;
        userFloat = 0;
        userBool = false;
        floatDic.Clear();
        stringDic.Clear();
    }

    /// <summary>
    /// A missing key yields 0 instead of throwing, so a never-set key reads the same as a stored 0.
    /// </summary>
    public float FloatData(string key)
    {
        if (floatDic.ContainsKey(key))
        {
            return floatDic[key];
        }
        return 0f;
    }
    /// <summary>
    /// A missing key likewise yields an empty string.
    /// </summary>
    public string StringData(string key)
    {
        if (stringDic.ContainsKey(key))
        {
            return stringDic[key];
        }
        return string.Empty;
    }
}
