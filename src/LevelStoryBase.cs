/*
 * Runs a story as a coroutine over timeLine that waits frame by frame, and shares two flags with
 * the public calls. m_SkipLine cuts short the wait of the current line. m_Finished stops the loop
 * and makes OnStoryFinish run once, whether the end comes from running out of lines or from
 * SkipAll. StartStory clears both flags through ReadData. Start wires each child SpriteTouch,
 * inactive ones included, to OnInteraction.
 */
using System;
using System.Collections;
using Bone2D;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of the level stories: StartStory plays the timeline's lines in order, each with its voice
/// and role animation (raising OnPlayAnimationCallBack), then OnStoryFinish raises OnStoryEnd.
/// Skip ends the current line, SkipAll the whole story; the story ends once. A touch on a
/// SpriteTouch of the story reaches OnInteraction.
/// </summary>
public class LevelStoryBase : MonoBehaviour
{
    public Armature mainArmature;
    public SkeletonAnimation mainSkAnimation;
    public SoundTimeLinePlayer.TimeLineData[] timeLine = new SoundTimeLinePlayer.TimeLineData[0];

    public event Action<GameObject, string> OnPlayAnimationCallBack;
    public event Action OnStoryEnd;

    bool m_SkipLine;
    bool m_Finished;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        foreach (SpriteTouch touch in GetComponentsInChildren<SpriteTouch>(true))
        {
            // The lambda captures the loop variable; in a C# foreach each iteration has its own
            // variable, so each listener passes its own touch.
            touch.onDown.AddListener(() =>
            {
                OnInteraction(touch);
            });
        }
    }

    /// <summary>
    /// Unfreezes the skeleton posed before the start.
    /// </summary>
    public virtual void StartStory()
    {
        ReadData();
        if (mainSkAnimation)
        {
            mainSkAnimation.timeScale = 1f;
        }
    }

    protected virtual void ReadData()
    {
        m_Finished = false;
        m_SkipLine = false;
    }

    protected virtual void OnInteraction(SpriteTouch touch)
    {
        Debug.Log("story touch: " + touch.name);
    }

    protected IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    protected virtual IEnumerator StartDialogue()
    {
        foreach (SoundTimeLinePlayer.TimeLineData data in timeLine)
        {
            if (m_Finished)
            {
                yield break;
            }
            if (!string.IsNullOrEmpty(data.soundName))
            {
                AudioManager.Instance.PlaySoundEffect(data.soundName);
            }
            CheckRoleAnimation(data);
            // Cleared for each line so one Skip ends only the line it was pressed during.
            m_SkipLine = false;
            // A line with duration 1 that starts at Time.time 5 waits until 6, checking once per
            // frame; a duration of 0 or less fails the loop test at once and waits no frame.
            float end = Time.time + data.duration;
            while (Time.time < end && !m_SkipLine && !m_Finished)
            {
                yield return null;
            }
        }
        if (!m_Finished)
        {
            m_Finished = true;
            OnStoryFinish();
        }
    }

    protected virtual void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        if (string.IsNullOrEmpty(data.animationName))
        {
            return;
        }
        // A role set on the line wins; otherwise the story's Armature is used, then its
        // SkeletonAnimation.
        GameObject role = data.role ? data.role : (mainArmature ? mainArmature.gameObject : mainSkAnimation.gameObject);
        Armature armature = role.GetComponent<Armature>();
        if (armature)
        {
            armature.PlayAnimation(data.animationName);
        }
        else
        {
            role.GetComponent<SkeletonAnimation>().state.SetAnimation(0, data.animationName, data.loop);
        }
        if (OnPlayAnimationCallBack != null)
        {
            OnPlayAnimationCallBack(role, data.animationName);
        }
    }

    public virtual void Skip()
    {
        m_SkipLine = true;
    }

    public virtual void SkipAll()
    {
        if (m_Finished)
        {
            return;
        }
        // Set before OnStoryFinish so the running coroutine sees it on its next check and stops
        // without raising the end a second time.
        m_Finished = true;
        OnStoryFinish();
    }

    protected virtual void OnStoryFinish()
    {
        if (OnStoryEnd != null)
        {
            OnStoryEnd();
        }
    }
}
