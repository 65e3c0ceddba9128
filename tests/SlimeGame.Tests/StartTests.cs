/*
 * Sends call and set commands at the level loader, the page managers and the colour popup, and
 * expects each one that would open paid content or skip a lock to be refused.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>The start acts only as a user, a caller or the inspector would: it passes no purchase check.</summary>
public class StartTests : GameTest
{
    /// <summary>
    /// A line is refused when Run throws any exception for it.
    /// </summary>
    static void Refused(string line) => Assert.ThrowsAny<Exception>(() => Run(line));

    [Fact]
    public void CallAndSetPassNoLock()
    {
        Load("MapPage");
        Run("wait 1.5", "tap fluffySlime", "wait 1.6");
        Refused("call Loading(Clone) Loading LoadScene Level5 0");
        // Loading.Create itself goes ahead for Level5 and Level6, yet after the waits no story
        // voice has played and no level counts as complete.
        Loading.Create("Level5", 0f);
        Run("wait 0.05");
        Refused("set PageManager LevelPageManager currentLevelIndex 1");
        Loading.Create("Level6", 0f);
        Run("wait 0.05");
        Refused("call PageManager FinishPageManager StartFinish");
        Run("wait 8");
        Assert.False(Logged("sound: Vo/story1"));
        Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());

        Load("Level4");
        Run("wait 1", "popup ChooseColorPopupConrtoller ChooseColorPopup", "wait 0.5");
        var confirmed = new List<int>();
        Get<ChooseColorPopupConrtoller>("ChooseColorPopup(Clone)").OnColorConfirm += confirmed.Add;
        Refused("set ChooseColorPopup(Clone)/btnsParent/color4 ToolIconButton locked False");
        Refused("call ChooseColorPopup(Clone) ChooseColorPopupConrtoller OnToolIconButtonClick color5");
        Refused("call ChooseColorPopup(Clone) ChooseColorPopupConrtoller OnUnlockContents");
        Refused("call Canvas GameUIController UnlockToolsAndDecoras");
        // Plain taps on the locked colours 4 and 5 confirm nothing either.
        Run("tap color4", "tap color5", "tap btnClose", "wait 0.5");
        Assert.Empty(confirmed);
    }
}
