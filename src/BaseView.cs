using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the views and UI controllers: preload with its OnPreloaded event, and the shared show,
/// hide, jump and shake animations. Setup records a transform's rest scale and position; a hidden
/// plain transform is scaled to zero, a hidden jump transform waits below the screen and rises
/// to its rest place when shown.
/// </summary>
public class BaseView : MonoBehaviour
{
    public event Action OnPreloaded;

    [HideInInspector]
    public bool isPreloaded;

    const float OffScreen = 10f;
    static readonly Dictionary<Transform, Vector3> m_RestScales = new Dictionary<Transform, Vector3>();
    static readonly Dictionary<Transform, Vector3> m_RestPositions = new Dictionary<Transform, Vector3>();

    public void StartPreLoad()
    {
        PreLoadComplete();
    }

    protected virtual void PreLoadComplete()
    {
        isPreloaded = true;
        if (OnPreloaded != null)
        {
            OnPreloaded();
        }
    }

    protected IEnumerator DelayCallBack(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (callback != null)
        {
            callback();
        }
    }

    static Vector3 RestScale(Transform t)
    {
        return m_RestScales.TryGetValue(t, out Vector3 scale) ? scale : Vector3.one;
    }

    /// <summary>
    /// The rest scale, recorded from the current scale the first time.
    /// </summary>
    static Vector3 RecordRestScale(Transform t)
    {
        if (!m_RestScales.ContainsKey(t))
        {
            m_RestScales[t] = t.localScale;
        }
        return m_RestScales[t];
    }

    static Vector3 RestPosition(Transform t)
    {
        if (!m_RestPositions.TryGetValue(t, out Vector3 position))
        {
            position = m_RestPositions[t] = t.localPosition;
        }
        return position;
    }

    /// <summary>
    /// The first setup of a transform records its rest scale; hidden means scale zero.
    /// </summary>
    public static void SetupTransform<T>(T target, bool show = false) where T : Component
    {
        Transform t = target.transform;
        Vector3 rest = RecordRestScale(t);
        t.localScale = show ? rest : Vector3.zero;
    }

    /// <summary>
    /// The first setup records the rest position; hidden means waiting below the screen.
    /// </summary>
    public static void SetupJumpTransform<T>(T target, bool show = false) where T : Component
    {
        Transform t = target.transform;
        RecordRestScale(t);
        Vector3 rest = RestPosition(t);
        t.localPosition = show ? rest : rest + Vector3.down * OffScreen;
    }

    static Tween Done(Tween tween, Action callback)
    {
        return tween.OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    public static Tween ShowTransform<T>(T target, Action callback = null, bool sound = false) where T : Component
    {
        Transform t = target.transform;
        t.gameObject.SetActive(true);
        if (sound)
        {
            AudioManager.Instance.PlaySoundEffect("UI/show");
        }
        return Done(t.DOScale(RestScale(t), 0.4f).SetEase(Ease.OutBack), callback);
    }

    /// <summary>
    /// Scales the target to zero; deactivate also switches it off at the end.
    /// </summary>
    public static Tween HideTransform<T>(T target, Action callback = null, bool sound = false, bool deactivate = false) where T : Component
    {
        Transform t = target.transform;
        RecordRestScale(t);
        if (sound)
        {
            AudioManager.Instance.PlaySoundEffect("UI/hide");
        }
        return Done(t.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack), () =>
        {
            if (deactivate)
            {
                t.gameObject.SetActive(false);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Rises from below the screen to the rest position at the rest scale.
    /// </summary>
    public static Tween ShowJumpTransform<T>(T target, Action callback = null, bool sound = false) where T : Component
    {
        Transform t = target.transform;
        t.gameObject.SetActive(true);
        Vector3 rest = RestPosition(t);
        t.DOKill(false);
        t.localPosition = rest + Vector3.down * OffScreen;
        t.localScale = RestScale(t);
        if (sound)
        {
            AudioManager.Instance.PlaySoundEffect("UI/show");
        }
        return Done(t.DOLocalMove(rest, 0.6f).SetEase(Ease.OutBack), callback);
    }

    public static Tween HideJumpTransform<T>(T target, Action callback = null, bool sound = false) where T : Component
    {
        Transform t = target.transform;
        Vector3 rest = RestPosition(t);
        if (sound)
        {
            AudioManager.Instance.PlaySoundEffect("UI/hide");
        }
        return Done(t.DOLocalMove(rest + Vector3.down * OffScreen, 0.5f).SetEase(Ease.InBack), callback);
    }

    public static Tween PlayShakeAnimation(Transform t)
    {
        t.DOKill(true);
        return t.DOShakeScale(0.5f, new Vector3(0.1f, 0.1f, 0f));
    }

    public static Tween PlayScaleUpAndDownAnimation(Transform t)
    {
        t.DOKill(true);
        return t.DOPunchScale(Vector3.one * 0.1f, 0.5f, 1);
    }

    public static Tween PlayJumpAnimation(Transform t, float height)
    {
        return t.DOPunchPosition(Vector3.up * height, 0.5f, 1);
    }
}
