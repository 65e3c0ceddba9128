/*
 * Abstract base for a game page. On Awake it stores itself in a static instance and looks up, by
 * object name, the scene's particle systems, the view controller on "GameView", the UI controller
 * on "Canvas" and the parent holding random big particles. Start begins the base preload, and
 * PreLoadComplete then subscribes to unlock messages and ad events, runs the subclass Init and
 * removes the loading screen. During play it offers throttled praise voice clips, particle bursts
 * at positions, a finger tip hint, scene locks and a level-complete sequence that records unlock
 * progress. OnDestroy drops the subscriptions before base cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class GamePageManager : BasePageManager
{
    [HideInInspector]
    public ParticleSystem levelfinishParticle;
    [HideInInspector]
    public ParticleSystem togetherParticle;
    [HideInInspector]
    public ParticleSystem quanpingParticle;
    [HideInInspector]
    public ParticleSystem quanpingsmallParticle;
    [HideInInspector]
    public ParticleSystem hitParticle;
    [HideInInspector]
    public ParticleSystem quanpingBigParticle;
    [HideInInspector]
    public Transform fingerTip;

    /// <summary>
    /// Set in Awake to the page that woke last; JigsawSecondPopController reaches the view
    /// controller through it.
    /// </summary>
    public static GamePageManager gamePageInstance;//游戏页面全局实例

    [HideInInspector]
    public BaseGameViewController baseGameViewController;

    [HideInInspector]
    public BaseGameUIController baseGameUIController;

    /// <summary>
    /// Read once in Awake from GetLevelIndex, which returns -1 unless overridden; ShowLevelComplete
    /// unlocks index currentLevelIndex + 1.
    /// </summary>
    [HideInInspector]
    public int currentLevelIndex;

    [Header("UIController动态创建IconList列表的名字")]
    public DyIcons.DyIconsConfig[] dyCreateSecondIconConfig;
    
    [HideInInspector]
    public Transform quanpingBigParticleParent;
    
    /// <summary>
    /// Resources paths of the praise clips picked at random; SetSounds replaces the whole array.
    /// </summary>
    protected string[] sounds = { "Vo/welldone", "Vo/great", "Vo/cool", "Vo/awosome", "Vo/amazing", "Vo/goodjob", "Vo/blingbling", "Vo/nice" ,"Vo/surprise"};
    /// <summary>
    /// Index of the last clip played; -1 before any pick, so the first pick is never rejected.
    /// </summary>
    private int m_soundIndex = -1;
    /// <summary>
    /// Throttle period for PlayRandomSound: a clip plays only on the call where the counter wraps
    /// to 0.
    /// </summary>
    protected int randCount = 2;
    /// <summary>
    /// Starts equal to randCount so the very first PlayRandomSound call plays.
    /// </summary>
    private int m_randCount = 2;

    AudioSource m_soundAudio;
    /// <summary>
    /// True from the start of a random clip until AudioManager's completion callback; while set,
    /// both random-sound methods return without touching the counter.
    /// </summary>
    bool m_randomSoundPlaying;
    /// <summary>
    /// Subclass setup hook; the loading screen stays up until it returns.
    /// </summary>
    protected abstract void Init();

    protected virtual void Awake()
    {
        // GameObject.Find only returns active objects; each lookup that finds nothing leaves its
        // field null.
        gamePageInstance = this;
        GameObject levelDone = GameObject.Find("leveldone");
        if (levelDone)
        {
            levelfinishParticle = levelDone.GetComponent<ParticleSystem>();
        }
        GameObject goQuanpingParticle = GameObject.Find("tooldone_fullscreen");
        if (goQuanpingParticle)
        {
            quanpingParticle = goQuanpingParticle.GetComponent<ParticleSystem>();
        }
        GameObject goQuanpingsmallParticle = GameObject.Find("tool_small");
        if (goQuanpingsmallParticle)
        {
            quanpingsmallParticle = goQuanpingsmallParticle.GetComponent<ParticleSystem>();
        }
        GameObject goQuanpingBigParticle = GameObject.Find("tool_big");
        if (goQuanpingBigParticle)
        {
            quanpingBigParticle = goQuanpingBigParticle.GetComponent<ParticleSystem>();
        }
        GameObject goHitParticle = GameObject.Find("hit");
        if (goHitParticle)
        {
            hitParticle = goHitParticle.GetComponent<ParticleSystem>();
        }
        GameObject goBaseGameViewController = GameObject.Find("GameView");
        if (goBaseGameViewController)
        {
            baseGameViewController = goBaseGameViewController.GetComponent<BaseGameViewController>();
        }
        GameObject goBaseGameUIController = GameObject.Find("Canvas");
        if (goBaseGameUIController)
        {
            baseGameUIController = goBaseGameUIController.GetComponent<BaseGameUIController>();
        }
        GameObject goQuanpingBigParticleParent = GameObject.Find("RandomBigParticle");
        if (goQuanpingBigParticleParent)
        {
            quanpingBigParticleParent = goQuanpingBigParticleParent.transform;
        }
        
        // The subclass override runs here during Awake, so it can rely only on state available at
        // that point.
        currentLevelIndex = GetLevelIndex();
    }

    protected virtual void Start()
    {
        // Setup beyond the Awake lookups continues in PreLoadComplete rather than here.
        StartPreLoad();
    }

    /// <summary>
    /// Freezes game time while an ad of type MemoryGame is shown; other ad types are ignored.
    /// </summary>
    void OnAdsShowHandler(AdType at)
    {

        if (at == AdType.MemoryGame)
        {
            Time.timeScale = 0f;
        }
    }
    /// <summary>
    /// Restores timeScale to exactly 1 for the same ad type, replacing whatever scale was in effect
    /// before the ad.
    /// </summary>
    void OnAdsRemoveHandler(AdType at)
    {

        if (at == AdType.MemoryGame)
        {
            Time.timeScale = 1f;
        }
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // Listeners (and the ad handlers) are added only after preload, but OnDestroy removes them
        // regardless; Init runs after they are registered so it may raise these events.
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;

        Init();
        // Removal comes last so the loading screen covers the page until Init has finished.
        RemoveLoading();
    }

    protected override void displayPreLoadTextures()
    {
        base.displayPreLoadTextures();
    }

    /// <summary>
    /// With a loading screen, OnLoadingRemoved waits for its OnRemoved event after Remove; without
    /// one it is called at once, so subclasses get the hook either way.
    /// </summary>
    protected void RemoveLoading()
    {
        if (Loading.current)
        {
            Loading.current.OnRemoved += (loading) => { OnLoadingRemoved(); };
            Loading.current.Remove();
        }
        else
        {
            OnLoadingRemoved();
        }
    }

    protected virtual void OnLoadingRemoved() { }
	
    protected virtual void OnUnlockContents() { }

    protected virtual void OnUnlockLevels() { }

    protected virtual int GetLevelIndex()
    {
        return -1;
    }

    /// <summary>
    /// Lazily adds a non-looping AudioSource to this GameObject on first use; Unity's null check
    /// also recreates it if the component was destroyed.
    /// </summary>
    AudioSource soundAudio
    {
        get
        {
            if (!m_soundAudio)
            {
                m_soundAudio = gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }
    /// <summary>
    /// Keeps m_soundIndex, which is only compared against new picks, never used for a lookup before
    /// a fresh pick.
    /// </summary>
    public void SetSounds(string[] snd)
    {
        sounds = snd;
    }

    /// <summary>
    /// Setting the counter to randCount makes the next PlayRandomSound call play, because its
    /// increment pushes the counter past the threshold and wraps it to 0.
    /// </summary>
    public void ResetSoundRandCount()
    {
        m_randCount = randCount;
    }

    public void PlayRandomSound()
    {
        if (m_randomSoundPlaying)
        {
            return;
        }

        // Example with randCount 2 and counter 2: it becomes 3 and wraps to 0, so the call plays;
        // the next call gives 1 and stays silent; the one after gives 2, wraps to 0 and plays
        // again, so every second call plays.
        m_randCount++;
        if (m_randCount >= randCount)
        {
            m_randCount = 0;

        }
        if (m_randCount == 0)
        {
            // Picks an index different from the last one while there are several sounds; with
            // none Range returns 0 and the lookup throws.
            while (true)
            {
                int index = UnityEngine.Random.Range(0, sounds.Length);
                if (m_soundIndex != index || sounds.Length <= 1)
                {
                    m_soundIndex = index;
                    break;
                }
            }
            // Resources.Load yields null for a missing path; then nothing plays and the busy flag
            // stays clear.
            AudioClip clip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
            if (clip)
            {
                m_randomSoundPlaying = true;
                // Only the completion callback clears the flag, so later random sounds are skipped
                // until this clip ends.
                AudioManager.Instance.PlaySoundEffectWithCallBack(clip, 1f, 0f, () => { m_randomSoundPlaying = false; });
            }
        }
    }

    /// <summary>
    /// Same pick as PlayRandomSound without the throttle: it plays on every call not blocked by a
    /// clip in progress, yet still advances the counter, which shifts when the next throttled call
    /// plays.
    /// </summary>
    public void PlayRandomSoundImmediately()
    {
        if (m_randomSoundPlaying)
        {
            return;
        }

        m_randCount++;
        while (true)
        {
            int index = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != index || sounds.Length <= 1)
            {
                m_soundIndex = index;
                break;
            }
        }
        AudioClip clip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        if (clip)
        {
            m_randomSoundPlaying = true;
            AudioManager.Instance.PlaySoundEffectWithCallBack(clip, 1f, 0f, () => { m_randomSoundPlaying = false; });
        }
    }

    /// <summary>
    /// Plays through this object's own AudioSource rather than AudioManager, so StopSound can cut
    /// it off and the busy flag is untouched; by default it counts as one of the calls between
    /// praises.
    /// </summary>
    public void PlayAudio(string path, bool addRandomCount = true)
    {
        if (addRandomCount)
        {
            m_randCount++;
        }
        AudioClip clip = Resources.Load<AudioClip>(path);
        soundAudio.PlayOneShot(clip);
    }

    /// <summary>
    /// Stops only the local AudioSource; random clips played through AudioManager keep going.
    /// </summary>
    public void StopSound()
    {
        soundAudio.Stop();
    }

    public void ShowFingerTip()
    {
        if (fingerTip == null)
        {
            return;
        }

        fingerTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the tip at a world position; all finger tip methods do nothing while fingerTip is
    /// null.
    /// </summary>
    public void ShowFingerTip(Vector3 worldPos)
    {
        if (fingerTip == null)
        {
            return;
        }

        fingerTip.gameObject.SetActive(true);
        fingerTip.position = worldPos;
    }

    public void HideFingerTip()
    {
        if (fingerTip == null)
        {
            return;
        }

        fingerTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// For a locked role it instantiates the SceneLocked prefab under the object tagged Canvas and
    /// stores the id and callback on its controller; for an unlocked role it calls onLockRemoved
    /// straight away.
    /// </summary>
    public void ShowSceneLock(string roleId, System.Action onLockRemoved)
    {
        if (UnlockManager.instance.GetMapRoleUnlockStatus(roleId) == false)
        {
            Transform trans = Resources.Load<Transform>("SceneLocked");
            Transform lockIns = Instantiate(trans);
            ScenLockedController ctrl = lockIns.GetComponent<ScenLockedController>();
            ctrl.unlockId = roleId;
            ctrl.removed = onLockRemoved;

            Transform canvas = GameObject.FindWithTag("Canvas").transform;
            lockIns.SetParent(canvas);
            // Drawn above the other Canvas children; scale and position are reset afterwards
            // because SetParent keeps the world transform by default.
            lockIns.SetAsLastSibling();
            lockIns.localScale = Vector3.one;
            lockIns.localPosition = Vector3.zero;
        }
        else
        {
            if (onLockRemoved != null)
            {
                onLockRemoved.Invoke();
            }
        }
    }
    protected override void OnDestroy()
    {
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
        
        PluginManager.Instance.OnAdsShowHandler-=  OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler-=  OnAdsRemoveHandler;
        
        // Base cleanup runs last, after this page's subscriptions are gone.
        base.OnDestroy();
    }

    /// <summary>
    /// Virtual so subclasses can add to or replace the completion sequence.
    /// </summary>
    public virtual void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // Progress only moves forward: with currentLevelIndex 2 and a stored index of 1, index 3
        // is saved and shared; with a stored index of 5 nothing changes. The completion count is
        // saved in both cases.
        if (UnlockManager.instance.GetUnlockRoleIndex() < currentLevelIndex + 1)
        {
            sharedData["UnlockedMap"] = currentLevelIndex + 1;
            UnlockManager.instance.SetUnlockRoleIndex(currentLevelIndex + 1);
        }

        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();
        // Input is blocked for the 2 second celebration and released before the next page or popup
        // appears.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove(0f);
        // Goes straight to MapPage when everything is unlocked or all presents are collected;
        // otherwise the present popup is shown first.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage", 0.5f);
        }
        else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup", null);
        }

    }

    /// <summary>
    /// Takes any component and uses its transform position.
    /// </summary>
    public void PlayQuanpingsmallParticleAt<T>(T t, bool newParticle = false) where T : Component
    {
        PlayQuanpingsmallParticleAt(t.transform.position, newParticle);
    }

    /// <summary>
    /// With newParticle false the shared scene particle is moved and replayed, restarting any burst
    /// still running; with true a copy is instantiated and destroyed after its main duration, so
    /// bursts can overlap. Both paths play the shiny sound.
    /// </summary>
    public void PlayQuanpingsmallParticleAt(Vector3 position, bool newParticle = false)
    {
        if (newParticle)
        {
            ParticleSystem particle = Instantiate(quanpingsmallParticle);
            particle.transform.position = position;
            particle.Play();
            StartCoroutine(DelayCallBack(particle.main.duration, () =>
            {
                Destroy(particle.gameObject);
            }));
        }
        else
        {
            quanpingsmallParticle.transform.position = position;
            quanpingsmallParticle.Play();
        }

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
	
    public void PlayQuanpingBigParticleAt<T>(T t, bool newParticle = false) where T : Component
    {
        PlayQuanpingBigParticleAt(t.transform.position, newParticle);
    }

    /// <summary>
    /// Same two modes as the small version, using the big particle.
    /// </summary>
    public void PlayQuanpingBigParticleAt(Vector3 position, bool newParticle = false)
    {
        if (newParticle)
        {
            ParticleSystem particle = Instantiate(quanpingBigParticle);
            particle.transform.position = position;
            particle.Play();
            StartCoroutine(DelayCallBack(particle.main.duration, () =>
            {
                Destroy(particle.gameObject);
            }));
        }
        else
        {
            quanpingBigParticle.transform.position = position;
            quanpingBigParticle.Play();
        }
        
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    public void PlayHitParticleAt<T>(T t, bool newParticle = false) where T : Component
    {
        PlayHitParticleAt(t.transform.position, newParticle);
    }

    /// <summary>
    /// Same two modes again, but no sound is played.
    /// </summary>
    public void PlayHitParticleAt(Vector3 position, bool newParticle = false)
    {
        if (newParticle)
        {
            ParticleSystem particle = Instantiate(hitParticle);
            particle.transform.position = position;
            particle.Play();
            StartCoroutine(DelayCallBack(particle.main.duration, () =>
            {
                Destroy(particle.gameObject);
            }));
        }
        else
        {
            hitParticle.transform.position = position;
            hitParticle.Play();
        }
    }

    /// <summary>
    /// Plays one child of RandomBigParticle chosen at random; Range's upper bound is exclusive, so
    /// every child can be picked. Returns early when that parent was not found in Awake.
    /// </summary>
    public void PlayRandomBigParticle()
    {
        if (quanpingBigParticleParent == null)
        {
            return;
        }
        int rand = UnityEngine.Random.Range(0, quanpingBigParticleParent.childCount);
        ParticleSystem particle = quanpingBigParticleParent.GetChild(rand).GetComponent<ParticleSystem>();
        particle.Play();
		
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so while a MemoryGame ad holds timeScale at 0 the callback
    /// is postponed too.
    /// </summary>
    IEnumerator DelayCallBack(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (callback != null)
        {
            callback();
        }
    }
}
