using System;
using Bone2D;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The tool moves the levels share: pouring a tool into its target, moving a tool onto its
/// target, and raising or lowering a slot's alpha step by step.
/// </summary>
public class CommonToolLogicManager
{
    public static readonly CommonToolLogicManager Instance = new CommonToolLogicManager();

    /// <summary>
    /// How a pour goes: where the tool stops (target + handleMoveOffset), its tilt, the swing
    /// between startOffset and endOffset, how long it pours, what fades in and what sounds.
    /// </summary>
    public class PourHandleConfig
    {
        public Vector3 handleMoveOffset;
        public Vector2 startOffset;
        public Vector2 endOffset;
        public Slot fadeSlot;
        public bool enableHorizontalMove = true;
        public int horizontalMoveLoopCount = 4;
        public float pourRotation;
        public float pourAnimTime = 3f;
        public bool enableScaleSlot;
        public Vector2 slotStartPosition;
        public Vector2 slotStartScale;
        public string pourSoundName;
        public string pourLoopSoundName;
        public Action pourStartCallBack;
        public Action pourDoneCallBack;
    }

    /// <summary>
    /// Moves the tool over its current target and tilts it, then pours for pourAnimTime: the
    /// fade slot fades in (and grows from slotStartScale at slotStartPosition when enabled) while
    /// the tool swings; then the tool tilts back. pourStartCallBack and pourDoneCallBack run once.
    /// </summary>
    public void HandleMoveToTargetAndPour(CollisionTriggerTool tool, PourHandleConfig config)
    {
        tool.SetDragEnable(false);
        Transform t = tool.transform;
        Vector3 target = tool.currentCollider.transform.position + config.handleMoveOffset;
        t.DOKill(false);
        t.DOMove(target, 0.5f).OnComplete(() =>
        {
            t.DOLocalRotate(new Vector3(0f, 0f, config.pourRotation), 0.3f).OnComplete(() =>
            {
                Pour(t, config, target);
            });
        });
    }

    void Pour(Transform t, PourHandleConfig config, Vector3 target)
    {
        if (config.pourStartCallBack != null)
        {
            config.pourStartCallBack();
        }
        if (!string.IsNullOrEmpty(config.pourSoundName))
        {
            AudioManager.Instance.PlaySoundEffect(config.pourSoundName);
        }
        if (!string.IsNullOrEmpty(config.pourLoopSoundName))
        {
            AudioManager.Instance.PlayMusic(config.pourLoopSoundName, 1f, true, true);
        }
        if (config.enableHorizontalMove)
        {
            int loops = Math.Max(1, config.horizontalMoveLoopCount);
            t.position = target + (Vector3)config.startOffset;
            t.DOMove(target + (Vector3)config.endOffset, config.pourAnimTime / loops).SetEase(Ease.Linear).SetLoops(loops, LoopType.Yoyo);
        }
        Slot slot = config.fadeSlot;
        Tween pour;
        if (slot)
        {
            Color color = slot.color;
            slot.color = new Color(color.r, color.g, color.b, 0f);
            if (config.enableScaleSlot)
            {
                Transform display = slot.currentDisplay.transform;
                Vector3 restPosition = display.localPosition;
                Vector3 restScale = display.localScale;
                display.localPosition = restPosition + (Vector3)config.slotStartPosition;
                display.localScale = new Vector3(config.slotStartScale.x, config.slotStartScale.y, 1f);
                display.DOLocalMove(restPosition, config.pourAnimTime);
                display.DOScale(restScale, config.pourAnimTime);
            }
            pour = DOFadeSlot(slot, new Color(color.r, color.g, color.b, 1f), config.pourAnimTime, Ease.Linear);
        }
        else
        {
            pour = DOTween.To(() => 0f, (v) => { }, 1f, config.pourAnimTime);
        }
        pour.OnComplete(() =>
        {
            if (!string.IsNullOrEmpty(config.pourLoopSoundName))
            {
                AudioManager.Instance.StopMusicByPath(config.pourLoopSoundName);
            }
            t.DOLocalRotate(Vector3.zero, 0.3f).OnComplete(() =>
            {
                if (config.pourDoneCallBack != null)
                {
                    config.pourDoneCallBack();
                }
            });
        });
    }

    /// <summary>
    /// Moves the tool onto its current target in duration seconds, then calls back.
    /// </summary>
    public void HandleMoveToTarget(CollisionTriggerTool tool, Action callBack, float duration)
    {
        tool.SetDragEnable(false);
        tool.transform.DOMove(tool.currentCollider.transform.position, duration).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// Raises the slot's alpha by step; onFull runs once, on the call that reaches full.
    /// </summary>
    public void HandleDisplaySlot(Slot slot, Action onFull, float step)
    {
        Color color = slot.color;
        if (color.a >= 1f)
        {
            return;
        }
        color.a = Math.Min(1f, (float)Math.Round(color.a + step, 4));
        slot.color = color;
        if (color.a >= 1f && onFull != null)
        {
            onFull();
        }
    }

    /// <summary>
    /// Lowers the slot's alpha by step; onEmpty runs once, on the call that reaches zero.
    /// </summary>
    public void HandleEraseSlot(Slot slot, Action onEmpty, float step)
    {
        Color color = slot.color;
        if (color.a <= 0f)
        {
            return;
        }
        color.a = Math.Max(0f, (float)Math.Round(color.a - step, 4));
        slot.color = color;
        if (color.a <= 0f && onEmpty != null)
        {
            onEmpty();
        }
    }

    public static Tween DOFadeSlot(Slot slot, Color color, float duration, Ease ease)
    {
        return DOTween.To(() => slot.color, (c) => slot.color = c, color, duration).SetEase(ease);
    }
}
