/*
 * Setting displayIndex picks a sprite from displaySpriteList and puts it on whichever of a
 * SpriteRenderer and an Image this object has, or on both when both are present.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one sprite of displaySpriteList at a time on this object's SpriteRenderer or Image.
/// </summary>
public class DisplaySpriteFrames : MonoBehaviour
{
    public Sprite[] displaySpriteList = new Sprite[0];

    [SerializeField]
    int m_DisplayIndex;

    public int displayIndex
    {
        get { return m_DisplayIndex; }
        set
        {
            m_DisplayIndex = value;
            // An index outside the list, such as -1 or Length, gives null and so clears the shown
            // sprite.
            Sprite sprite = value >= 0 && value < displaySpriteList.Length ? displaySpriteList[value] : null;
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer)
            {
                spriteRenderer.sprite = sprite;
            }
            Image image = GetComponent<Image>();
            if (image)
            {
                image.sprite = sprite;
            }
        }
    }
}
