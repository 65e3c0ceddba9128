using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The closing summary: it shows for showTime seconds and raises OnFinished, or OnSkiped when its
/// skip button is pressed first. Only one of the two is raised.
/// </summary>
public class SummaryDisplayUI : MonoBehaviour
{
    public event Action OnFinished;
    public event Action OnSkiped;

    public ToolIconButton btnSkip;
    public float showTime = 3f;

    bool m_Ended;

    public void Show()
    {
        m_Ended = false;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        btnSkip.onClickEvent.AddListener(() =>
        {
            End(OnSkiped);
        });
        StartCoroutine(ShowTime());
    }

    IEnumerator ShowTime()
    {
        yield return new WaitForSeconds(showTime);
        End(OnFinished);
    }

    void End(Action endEvent)
    {
        if (m_Ended)
        {
            return;
        }
        m_Ended = true;
        StopAllCoroutines();
        btnSkip.onClickEvent.RemoveAllListeners();
        if (endEvent != null)
        {
            endEvent();
        }
    }
}
