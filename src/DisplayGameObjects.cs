using UnityEngine;

/// <summary>
/// Shows one child at a time: the one at displayIndex.
/// </summary>
public class DisplayGameObjects : MonoBehaviour
{
    [SerializeField]
    int m_DisplayIndex;

    public int displayIndex
    {
        get { return m_DisplayIndex; }
        set
        {
            m_DisplayIndex = value;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == value);
            }
        }
    }
}
