using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, looping music and the background music. It lives across scenes and
/// takes the saved "audio" setting (0 mutes) when it is created.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager m_Instance;

    public static AudioManager Instance
    {
        get
        {
            if (!m_Instance)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AudioManager>();
            }
            return m_Instance;
        }
    }

    AudioSource m_EffectSource;
    AudioSource m_BgSource;
    readonly Dictionary<string, AudioSource> m_MusicSources = new Dictionary<string, AudioSource>();

    void Awake()
    {
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        m_EffectSource = gameObject.AddComponent<AudioSource>();
        m_BgSource = gameObject.AddComponent<AudioSource>();
        m_BgSource.loop = true;
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffectWithCallBack(clip, volume, delay, null);
    }

    /// <summary>
    /// The callback runs when the clip has played to its end.
    /// </summary>
    public void PlaySoundEffectWithCallBack(AudioClip clip, float volume, float delay, Action callBack)
    {
        if (delay <= 0f && callBack == null)
        {
            m_EffectSource.PlayOneShot(clip, volume);
            return;
        }
        StartCoroutine(PlayLater(clip, volume, delay, callBack));
    }

    IEnumerator PlayLater(AudioClip clip, float volume, float delay, Action callBack)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        m_EffectSource.PlayOneShot(clip, volume);
        if (callBack != null)
        {
            yield return new WaitForSeconds(clip.length);
            callBack();
        }
    }

    /// <summary>
    /// Music is kept by path so StopMusicByPath can end it; a path already playing goes on
    /// unless restart is set.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = true, bool restart = false)
    {
        if (!m_MusicSources.TryGetValue(path, out AudioSource source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            m_MusicSources[path] = source;
        }
        if (source.isPlaying && !restart)
        {
            return;
        }
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        if (m_MusicSources.TryGetValue(path, out AudioSource source) && source.isPlaying)
        {
            source.Stop();
        }
    }

    public void PlayBgMusic(string path, bool loop = true)
    {
        m_BgSource.clip = Resources.Load<AudioClip>(path);
        m_BgSource.loop = loop;
        m_BgSource.Play();
    }
}
