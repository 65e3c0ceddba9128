/*
 * Colour picker pop-up whose colour indices are the positions of its tool-icon buttons among their
 * siblings. A click records that index, raises OnColorClick and shows the block layer. Closing the
 * pop-up raises OnColorConfirm with the last clicked index and then removes the block layer.
 * Unlocking walks each direct child of btnsParent.
 */
using UnityEngine;
using System.Collections;


using Bone2D;
using Random = UnityEngine.Random;
using System;
using DG.Tweening;
using DG.Tweening.Core;
public class ChooseColorPopupConrtoller : BasePopUp
{
    public event Action<int> OnColorClick;
    public event Action<int> OnColorConfirm;

    [Space]
    public RectTransform btnsParent;

    Slot bungeeSlot;
    DisplaySpriteFrames closeBtn;

    /// <summary>
    /// Stays -1 until a button is clicked, and OnClose only confirms values of 0 or more.
    /// </summary>
    int nowClickIndex = -1;

    void Awake()
    {
        // Without the include-inactive flag, only buttons on active objects at wake time are found
        // and get a listener.
        var toolIconBtns = btnsParent.GetComponentsInChildren<ToolIconButton>();

        foreach (var btn in toolIconBtns)
        {
            // Since C# 5, foreach gives each pass its own btn variable, so each listener passes
            // its own button.
            btn.onClickEvent.AddListener(() =>
            {
                OnToolIconButtonClick(btn);
            });
        }
    }

    public void OnToolIconButtonClick(ToolIconButton btn)
    {
        Debug.Log(btn.name);
        // Counts from 0 among the button's parent's children, so the third child yields 2.
        int index = btn.transform.GetSiblingIndex();
        nowClickIndex = index;
        if (OnColorClick != null)
            OnColorClick(index);

        // The block layer stays up until OnClose removes it.
        BlockLayer.Show("BlockLayer2");

    }


    protected override void OnUnlockContents()
    {
        foreach (RectTransform child in btnsParent)
        {
            UnlockToolIcons(child);
        }
    }

    protected override IEnumerator Start()
    {
        // Set before the base Start coroutine is returned, so the base code sees this view
        // controller.
        checkViewLoaded = GamePageManager.gamePageInstance.baseGameViewController;
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnClose()
    {
        base.OnClose();

        // A clicked colour (index 0 or more) is confirmed; closing with the initial -1 sends no
        // event.
        if (nowClickIndex >= 0)
        {
            if (OnColorConfirm != null)
                OnColorConfirm(nowClickIndex);
        }

        BlockLayer.Remove(0f);
    }

}
