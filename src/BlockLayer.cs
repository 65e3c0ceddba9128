using UnityEngine;

/// <summary>
/// A full-screen layer that takes every touch while it is shown. Only one is shown at a time.
/// </summary>
public class BlockLayer : MonoBehaviour
{
    static BlockLayer m_Current;

    public static void Show(string prefabName = "BlockLayer")
    {
        if (m_Current)
        {
            return;
        }
        m_Current = Instantiate(Resources.Load<BlockLayer>(prefabName));
    }

    /// <summary>
    /// The layer goes after delay seconds; a Show in between puts up a new one.
    /// </summary>
    public static void Remove(float delay = 0f)
    {
        if (!m_Current)
        {
            return;
        }
        Destroy(m_Current.gameObject, delay);
        m_Current = null;
        Debug.Log("block: removed" + (delay > 0f ? " in " + delay + " s" : ""));
    }
}
