/*
 * Picks a display for each slot of the first child Armature from this object's sibling index, also
 * in edit mode. A slot switches to that display only when it has more children than the index.
 */
using UnityEngine;

using Bone2D;
using DG.Tweening;

[ExecuteInEditMode]
public class SlimeFoodColor : UnityEngine.MonoBehaviour
{

    Armature mainArmature;
    [SerializeField]
    int siblingIndex;

    void Awake()
    {
        mainArmature = GetComponentInChildren<Armature>();
        siblingIndex = transform.GetSiblingIndex();

        if (mainArmature)
        {
            foreach (Slot slot in mainArmature.slots)
            {
                // A sibling index of 2 needs at least 3 children in the slot, and slots with fewer
                // keep their current display.
                if (slot.transform.childCount > siblingIndex)
                {
                    slot.displayIndex = siblingIndex;
                }
            }
        }

    }

    void Start()
    {

    }

}
