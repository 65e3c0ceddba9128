/*
 * Drives the shared on-screen UI of a level. Awake collects the drag tools and hides the next-step
 * button, then subscribes to three Messenger events that reset, fill and hide the progress
 * indicator; OnDestroy removes those same handlers. The hand tips loop until they are hidden, and
 * the next-step button holds one pending action at a time.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of a level's UI: its drag tools (each level sets up how they hide), the hand tips,
/// the next-step button, the progress indicator and second popups.
/// </summary>
public class BaseGameUIController : BaseView
{
    [HideInInspector]
    public UGUIDrag[] tools;

    public RectTransform btnHome;
    public Transform handTip;
    public Transform handClickTip;
    public ToolIconButton btnNextStep;
    public Image progressIndicator;

    protected virtual void Awake()
    {
        // Passing true also collects tools under inactive objects, so tools that appear later in
        // the level are included.
        tools = GetComponentsInChildren<UGUIDrag>(true);
        if (btnNextStep)
        {
            // Records the button's rest scale and sets it to zero, so ShowTransform can grow it
            // back to that scale.
            SetupTransform(btnNextStep, false);
        }
        Messenger.AddListener<string>("event_show_progress_indicator", ShowProgressIndicator);
        Messenger.AddListener<string, float>("event_set_progress_indicator_progress", SetProgressIndicator);
        Messenger.AddListener("event_hide_progress_indicator", HideProgressIndicator);
    }

    protected virtual void OnDestroy()
    {
        // Each removal must match the type arguments used in Awake, or the handler stays
        // registered after this object is destroyed.
        Messenger.RemoveListener<string>("event_show_progress_indicator", ShowProgressIndicator);
        Messenger.RemoveListener<string, float>("event_set_progress_indicator_progress", SetProgressIndicator);
        Messenger.RemoveListener("event_hide_progress_indicator", HideProgressIndicator);
    }

    /// <summary>
    /// Slides the home button in after delay seconds.
    /// </summary>
    public IEnumerator ShowUI(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        if (btnHome)
        {
            // The anchored Y moves to -60 over 0.2 seconds, overshooting slightly because of
            // OutBack.
            btnHome.DOAnchorPosY(-60f, 0.2f, false).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
        }
    }

    /// <summary>
    /// Loops the hand from the tool to its first remaining target.
    /// </summary>
    public void ShowCollisionTriggerToolHandTip(Component tool)
    {
        // firstTarget is null once every target has been removed, so no tip is shown then.
        Collider2D target = tool.GetComponent<CollisionTriggerTool>().firstTarget;
        if (target)
        {
            ShowHandTip(tool.transform.position, target.transform.position);
        }
    }

    public void ShowHandTip(Vector3 from, Vector3 to)
    {
        // Passing false stops the running loop without completing it, so the hand does not jump to
        // its old end point.
        handTip.DOKill(false);
        handTip.gameObject.SetActive(true);
        handTip.position = from;
        // A loop count of -1 repeats forever, and every 1.5-second pass starts again from the
        // starting point.
        handTip.DOMove(to, 1.5f).SetLoops(-1, LoopType.Restart);
        Debug.Log("hand tip: " + from + " -> " + to);
    }

    public void HideHandTip()
    {
        handTip.DOKill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandClickTip(Vector3 position)
    {
        // Passing true completes the previous punch, so the scale is back at rest before a new
        // punch starts.
        handClickTip.DOKill(true);
        handClickTip.gameObject.SetActive(true);
        handClickTip.position = position;
        handClickTip.DOPunchScale(Vector3.one * 0.2f, 1f, 1).SetLoops(-1, LoopType.Restart);
        Debug.Log("hand click tip: " + position);
    }

    public void HideHandClickTip()
    {
        handClickTip.DOKill(true);
        handClickTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the next-step button; its press hides it and runs the latest action given.
    /// </summary>
    public void ShowNextStepBtn(Action action)
    {
        // Clearing the listeners first ensures that only the latest action runs.
        btnNextStep.onClickEvent.RemoveAllListeners();
        btnNextStep.onClickEvent.AddListener(() =>
        {
            // Removing the listeners inside the handler means a second press while the button
            // shrinks does not run the action again.
            btnNextStep.onClickEvent.RemoveAllListeners();
            HideTransform(btnNextStep);
            action();
        });
        ShowTransform(btnNextStep);
    }

    public T ShowSecondPopup<T>(string prefabName, Transform sender) where T : BasePopUp
    {
        return BasePopUp.Show<T>(prefabName, sender);
    }

    void ShowProgressIndicator(string indicatorName)
    {
        // fillAmount ranges from 0 to 1, and each show starts the indicator empty.
        progressIndicator.fillAmount = 0f;
        progressIndicator.gameObject.SetActive(true);
        Debug.Log("progress: " + indicatorName);
    }

    void SetProgressIndicator(string indicatorName, float progress)
    {
        progressIndicator.fillAmount = progress;
    }

    void HideProgressIndicator()
    {
        progressIndicator.gameObject.SetActive(false);
        Debug.Log("progress hidden at " + progressIndicator.fillAmount.ToString("0.00"));
    }

    public virtual void UnlockToolsAndDecoras()
    {
        // Buttons under inactive objects are also unlocked.
        foreach (ToolIconButton button in GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock(true);
        }
    }
}
