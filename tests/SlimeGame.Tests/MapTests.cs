/*
 * Checks the MapPage scene: its intro, the saved audio setting and the sound toggle, which slime
 * loads which level and whether an ad comes first, the rate prompt cadence, and the unlock-content
 * event. PlayerPrefs written before Load act as the saved state the page reads when it starts.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    [Fact]
    public void MapOpensWithItsIntroAndTheSavedSoundSetting()
    {
        // With audio saved as 0, the toggle shows on, so isOn marks muted; a tap during the intro
        // logs no muted sound, while one after 1.2 s does.
        PlayerPrefs.SetInt("audio", 0);
        Load("MapPage");
        Assert.True(Logged("anim: mainArmature choose"));
        Tap("fluffySlime");
        Assert.False(Logged("sound: choose (muted)"));
        Engine.Run(1.2f);
        // The standby animation comes before the map's voice line.
        Assert.True(Index("anim: mainArmature choosestandby") < Index("sound: Vo/3"));
        Assert.True(Get<Toggle>("btnSound").isOn);
        Assert.Equal(-60f, Host.Position("btnHome").y, 3);
        Tap("fluffySlime");
        Assert.True(Logged("sound: choose (muted)"));
        NoErrors();
    }

    [Fact]
    public void SoundToggleSavesTheSettingAndARestartShowsIt()
    {
        Load("MapPage");
        Engine.Run(1.2f);
        Tap("btnSound");
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0f, AudioListener.volume);
        // Reload and a fresh Load act as a restart, and the toggle reads the saved 0 as on.
        PlayerPrefs.Reload();
        Load("MapPage");
        Engine.Run(0.5f);
        Assert.True(Get<Toggle>("btnSound").isOn);
    }

    [Fact]
    public void TheSecondSlimeLoadsLevel3AfterAnAd()
    {
        Load("MapPage");
        Engine.Run(1.2f);
        Tap("rainbowSlime");
        // Loading appears between 1.4 and 1.6 s after the tap; the ad and Level3 follow about 1.1
        // s later.
        Engine.Run(1.4f);
        Assert.False(Logged("instantiate: Loading(Clone)"));
        Engine.Run(0.2f);
        Assert.True(Logged("instantiate: Loading(Clone)"));
        Engine.Run(1.1f);
        Assert.True(Logged("ad: ad 2722"));
        Assert.Equal("Level3", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheFirstSlimeLoadsLevel2WithoutAnAd()
    {
        Load("MapPage");
        Engine.Run(1.2f);
        Tap("fluffySlime");
        Engine.Run(3f);
        Assert.False(Logged("ad: ad 2722"));
        Assert.Equal("Level2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RatePromptOnEverySixthCompletionUntilRated()
    {
        // Rows are (completion count, rated, prompt shown): 6 shows it, 7 does not, and 12 does
        // not once rated; each row starts from Engine.Reset.
        foreach (var (count, rated, shown) in new[] { (6, false, true), (7, false, false), (12, true, false) })
        {
            Engine.Reset();
            PlayerPrefs.SetInt("level_complete_count", count);
            if (rated) UnlockManager.instance.SetRateused();
            Load("MapPage");
            Assert.Equal(shown, Logged("instantiate: RateUsPopUp(Clone)"));
        }
        // With the last row rated, 1.5 more seconds still bring no prompt.
        Engine.Run(1.5f);
        Assert.False(Logged("instantiate: RateUsPopUp(Clone)"));
    }

    [Fact]
    public void RatingSetsTheRatedFlag()
    {
        PlayerPrefs.SetInt("level_complete_count", 6);
        Load("MapPage");
        Engine.Run(1.5f);
        Tap("btnRate");
        Engine.Run(0.5f);
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.Null(GameObject.Find("RateUsPopUp(Clone)"));
    }

    [Fact]
    public void UnlockContentUnlocksTheMapButtons()
    {
        Load("MapPage");
        ToolIconButton button = Get<ToolIconButton>("rainbowSlime");
        // The button is locked by hand first so the event's effect can be seen.
        button.locked = true;
        Messenger.DispatchEvent("event_unlock_content");
        Assert.False(button.locked);
    }
}
