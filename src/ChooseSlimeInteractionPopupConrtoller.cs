using System;
using UnityEngine;

/// <summary>
/// Offers the ways to play with the slime; each button is named after its interaction. The choice
/// goes to RoleManager and the play level loads.
/// </summary>
public class ChooseSlimeInteractionPopupConrtoller : BasePopUp
{
    public Transform btnsParent;

    protected override void OnStart()
    {
        base.OnStart();
        foreach (ToolIconButton btn in btnsParent.GetComponentsInChildren<ToolIconButton>())
        {
            btn.onClickEvent.AddListener(() =>
            {
                OnInteractionClick(btn);
            });
        }
    }

    void OnInteractionClick(ToolIconButton btn)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RoleManager.Instance.currentInteraction = (RoleManager.SlimeInteraction)Enum.Parse(typeof(RoleManager.SlimeInteraction), btn.name);
        Close();
        Loading.Create("Level4", 0.5f);
    }
}
