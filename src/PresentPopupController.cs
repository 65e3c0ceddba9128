using UnityEngine;

/// <summary>
/// The reward after a level: the presents not yet got are shown; tapping one gets it (saved),
/// closing goes to the map. AllPresentGot is true once every present has been got.
/// </summary>
public class PresentPopupController : BasePopUp
{
    public Transform presentsParent;

    public static bool AllPresentGot
    {
        get { return PlayerPrefs.GetInt("present_all_got", 0) == 1; }
    }

    protected override void OnStart()
    {
        base.OnStart();
        foreach (ToolIconButton present in presentsParent.GetComponentsInChildren<ToolIconButton>(true))
        {
            int index = present.transform.GetSiblingIndex();
            present.gameObject.SetActive(PlayerPrefs.GetInt("present_" + index, 0) == 0);
            present.onClickEvent.AddListener(() =>
            {
                OnPresentClick(index);
            });
        }
    }

    void OnPresentClick(int index)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        PlayerPrefs.SetInt("present_" + index, 1);
        bool allGot = true;
        for (int i = 0; i < presentsParent.childCount; i++)
        {
            allGot &= PlayerPrefs.GetInt("present_" + i, 0) == 1;
        }
        if (allGot)
        {
            PlayerPrefs.SetInt("present_all_got", 1);
        }
        PlayerPrefs.Save();
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        Loading.Create("MapPage", 0.5f);
    }
}
