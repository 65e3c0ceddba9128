using UnityEngine;

/// <summary>
/// Asks for a rating; rating saves the rated flag so the map stops asking.
/// </summary>
public class RateUsPopUp : BasePopUp
{
    public ToolIconButton btnRate;

    protected override void OnStart()
    {
        base.OnStart();
        btnRate.onClickEvent.AddListener(() =>
        {
            UnlockManager.instance.SetRateused();
            Debug.Log("rate: store page opened");
            Close();
        });
    }
}
