/*
 * Drives Level5 from its scene lock through the opening story, the two tools and completion, to
 * the presents popup and the map. An AppStore purchase decides whether the level runs: without
 * one, the SceneLocked popup stays and no story voice plays. Further tests check that a replay
 * keeps a higher unlock index, how GamePageManager spaces its praise voices, and that a MemoryGame
 * ad pauses time.
 */
using System.Linq;
using Plugins;
using UnityEngine;
using Xunit;

public class Level5Tests : GameTest
{
    /// <summary>
    /// Reads the isComplete flag of the named tool's UIToolCompleteCheck.
    /// </summary>
    static bool Complete(string tool) => Get<UIToolCompleteCheck>(tool).isComplete;

    [Fact]
    public void WhileUnpaidTheLevelWaitsBehindTheSceneLock()
    {
        Load("Level5");
        Run("wait 3", "tap BrushTool", "wait 1");
        Assert.True(Logged("instantiate: SceneLocked(Clone)"));
        Assert.False(Logged("sound: Vo/story1"));
        Assert.False(Complete("BrushTool"));
        // The unlock event alone, with no purchase, leaves the lock popup in place.
        Messenger.DispatchEvent("event_unlock_content");
        Assert.NotNull(GameObject.Find("SceneLocked(Clone)"));
    }

    [Fact]
    public void PastTheLockTheStoryToolsAndCompletionLeadToThePresents()
    {
        Load("Level5");
        Run("wait 1");
        // A purchase made after load is enough; a tenth of a second later the lock is gone.
        AppStore.SetPurchased("Level5");
        Run("wait 0.1");
        Assert.Null(GameObject.Find("SceneLocked(Clone)"));
        Run("wait 5.2");
        Assert.True(Index("sound: Vo/story1") < Index("anim: role talk"));
        Assert.True(Index("sound: Vo/story2") < Index("sound: Vo/story3"));
        Assert.Null(GameObject.Find("LevelStartStory"));
        // btnHome's y of -60 is checked after the start story has been removed.
        Assert.Equal(-60f, Host.Position("btnHome").y, 2);
        Run("tap BrushTool", "wait 1");
        // The all-done sound waits for both tools, and comes between 0.6 and 0.8 s after the
        // mirror tap.
        Assert.False(Logged("sound: UI/all_done"));
        Run("tap MirrorTool", "wait 0.6");
        Assert.False(Logged("sound: UI/all_done"));
        Run("wait 0.2");
        Assert.True(Logged("sound: UI/all_done"));
        Assert.True(Logged("particle: leveldone play at (0, 0, 0)"));
        // Finishing raises the unlock index to 6 and stores 6 as UnlockedMap in the shared data.
        Assert.Equal(6, UnlockManager.instance.GetUnlockRoleIndex());
        Assert.Equal(6, BasePageManager.sharedData["UnlockedMap"]);
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        // BlockLayer2 holds input during the completion sequence and is gone two seconds later,
        // when the presents popup appears.
        Assert.NotNull(GameObject.Find("BlockLayer2(Clone)"));
        Run("wait 2");
        Assert.Null(GameObject.Find("BlockLayer2(Clone)"));
        Assert.True(Logged("instantiate: PresentPopup(Clone)"));
        Run("wait 0.5", "tap present1", "wait 1.5");
        Assert.Equal(1, PlayerPrefs.GetInt("present_1"));
        // One collected present is saved as present_1 = 1 and leaves AllPresentGot false.
        Assert.False(PresentPopupController.AllPresentGot);
        Assert.Equal("MapPage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void AReplayNeverLowersTheUnlockIndexAndSkipsThePresentsOnceAllAreGot()
    {
        // Starts above the 6 that Level5 grants and with every present flagged as got; the shared
        // data is cleared so the UnlockedMap check sees only this run.
        UnlockManager.instance.SetUnlockRoleIndex(7);
        PlayerPrefs.SetInt("present_all_got", 1);
        BasePageManager.sharedData.Clear();
        AppStore.SetPurchased("full_version");
        Load("Level5");
        Run("wait 5", "tap BrushTool", "tap MirrorTool", "wait 4");
        Assert.Equal(7, UnlockManager.instance.GetUnlockRoleIndex());
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
        Assert.False(Logged("instantiate: PresentPopup(Clone)"));
        Assert.Equal("MapPage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PraiseVoicesPlayEveryOtherCallWithoutOverlapAndSpokenLinesCount()
    {
        Load("Level5");
        GamePageManager page = GamePageManager.gamePageInstance;
        // Trace: the first call plays (1) and the second is skipped (1); after 1.1 s the third is
        // skipped and the fourth plays (2).
        page.PlayRandomSound();
        page.PlayRandomSound();
        Assert.Equal(1, Engine.log.Count(l => l.StartsWith("sound: Vo/")));
        Run("wait 1.1");
        page.PlayRandomSound();
        Assert.Equal(1, Engine.log.Count(l => l.StartsWith("sound: Vo/")));
        page.PlayRandomSound();
        Assert.Equal(2, Engine.log.Count(l => l.StartsWith("sound: Vo/")));
        Run("wait 1.1");
        page.PlayAudio("story");
        page.PlayRandomSound();
        Assert.Equal(3, Engine.log.Count(l => l.StartsWith("sound: Vo/")));
        // SetSounds narrows the pool to one clip; each PlayRandomSoundImmediately, 1.1 s apart,
        // adds one voice, taking the count from 3 to 5.
        page.SetSounds(new[] { "Vo/nice" });
        Run("wait 1.1");
        page.PlayRandomSoundImmediately();
        Run("wait 1.1");
        page.PlayRandomSoundImmediately();
        Assert.Equal(5, Engine.log.Count(l => l.StartsWith("sound: Vo/")));
    }

    [Fact]
    public void AMemoryGameAdPausesTheGameUntilItIsRemoved()
    {
        Load("Level5");
        // An Interstitial ad leaves timeScale at 1; a MemoryGame ad sets it to 0, and one step
        // later time runs again.
        PluginManager.Instance.adsPlugin.Show("Interstitial");
        Assert.Equal(1f, Time.timeScale);
        PluginManager.Instance.adsPlugin.Show("MemoryGame");
        Assert.Equal(0f, Time.timeScale);
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
    }
}
