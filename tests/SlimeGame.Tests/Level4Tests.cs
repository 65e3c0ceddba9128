/*
 * Plays each Level4 slime interaction through scripted touches and checks the engine's log of
 * meshes, music, sounds, animations and instantiated popups. Play writes the interaction and shape
 * into RoleManager's singleton before loading, so the level reads them as it starts. The theory
 * runs one row per interaction to the next-choice popup. The facts then check single cases: the
 * next-step button, dent pooling, roll locking, bone following, and the sticky, squish and press
 * handlers once a caller routes input to them.
 */
using Bone2D;
using UnityEngine;
using Xunit;

public class Level4Tests : GameTest
{
    /// <summary>
    /// Order matters: both values must be set before Load, and the 1.5-second wait lets the opening
    /// settle before any touch is sent.
    /// </summary>
    static void Play(RoleManager.SlimeInteraction interaction, int shape)
    {
        RoleManager.Instance.currentInteraction = interaction;
        RoleManager.Instance.currentShapeIndex = shape;
        Load("Level4");
        Run("wait 1.5");
    }

    /// <summary>
    /// Reads only the x scale; the tests treat 1 as shown and 0 as hidden for the next-step button.
    /// </summary>
    static float Scale(string name) => Host.Find(name).transform.localScale.x;

    /// <summary>
    /// Each row gives the interaction, the shape index, the slime sprite number the mesh shows, the
    /// touch that triggers it, and the log entry that touch must produce.
    /// </summary>
    [Theory]
    [InlineData(RoleManager.SlimeInteraction.Jiggle1, 3, 3, "drag shape3 1,1", "sound: press1")]
    [InlineData(RoleManager.SlimeInteraction.Click2, 5, 13, "tap 0.2,0.2", "sound: poke")]
    [InlineData(RoleManager.SlimeInteraction.Rollup3, 2, 10, "tap 0.2,0.2", "anim: rollupSlime 2_work")]
    [InlineData(RoleManager.SlimeInteraction.Slice4, 0, 8, "tap 0.2,0.2", "sound: press2")]
    [InlineData(RoleManager.SlimeInteraction.Lolipop5, 4, 20, "tap 0.2,0.2", "sound: poke1")]
    [InlineData(RoleManager.SlimeInteraction.Needle6, 6, 14, "tap 0.2,0.2", "anim: needleSlime 2_work")]
    [InlineData(RoleManager.SlimeInteraction.Bubble7, 7, 15, "tap 0.2,0.2", "anim: bubbleArmature 2_work")]
    public void EachInteractionPlaysAndTheFirstTouchLeadsToTheNextChoice(RoleManager.SlimeInteraction interaction, int shape, int sprite, string touch, string played)
    {
        Play(interaction, shape);
        Assert.True(Logged("mesh: z shows slime_" + sprite));
        // The music track is named by the interaction's numeric enum value.
        Assert.True(Logged("music: bgm_a" + (int)interaction));
        // Background frame 1 is expected only when the shape is a multiple of 7, so in these rows
        // shapes 0 and 7 give 1 and shapes 2 to 6 give 0.
        Assert.Equal(shape % 7 == 0 ? 1 : 0, Get<DisplaySpriteFrames>("bg").displayIndex);
        Assert.True(Host.Find("shape" + sprite).activeSelf);
        Run(touch, "wait 1.5");
        Assert.True(Logged(played));
        // A scale of 1, to two decimals, means the first touch revealed the next-step button.
        Assert.Equal(1f, Scale("btnNextStep"), 2);
        Run("tap btnNextStep", "wait 0.5");
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        // Only shape 7 leads to the rainbow choice popup; every other shape leads to the fluffy
        // one.
        Assert.True(Logged("instantiate: " + (shape == 7 ? "SlimeInteractionRainbowChoosePopup" : "SlimeInteractionFluffyChoosePopup") + "(Clone)"));
        NoErrors();
    }

    [Fact]
    public void OnlyTheFirstTouchShowsTheNextStepButton()
    {
        Play(RoleManager.SlimeInteraction.Needle6, 1);
        Run("tap 0.2,0.2", "wait 1.5", "tap btnNextStep", "wait 0.5");
        // Closing the popup returns the level to play so a second touch can be tried.
        Host.Find("SlimeInteractionFluffyChoosePopup(Clone)").GetComponent<BasePopUp>().Close();
        Run("wait 0.5", "tap 0.2,0.2", "wait 1.5");
        // The second touch still plays the needle animation, two entries in all, but the button
        // stays at scale 0.
        Assert.Equal(2, Count("anim: needleSlime 2_work"));
        Assert.Equal(0f, Scale("btnNextStep"));
    }

    [Fact]
    public void AClickDentGoesBackToThePoolAfterAboutFiveSeconds()
    {
        Play(RoleManager.SlimeInteraction.Click2, 1);
        Run("tap 0.5,0.5", "wait 0.5");
        // Child 1 of SlimeClick is the dent placed by the tap.
        Transform hole = Host.Find("SlimeClick").transform.GetChild(1);
        Assert.True(hole.gameObject.activeSelf);
        // The dent sits 0.1 below the tap: a tap at (0.5, 0.5) places it at (0.5, 0.4).
        Assert.Equal(new Vector3(0.5f, 0.4f, 0f), hole.localPosition);
        Run("wait 5");
        Assert.False(hole.gameObject.activeSelf);
    }

    [Fact]
    public void TheLolipopDentShowsTheCurrentShape()
    {
        Play(RoleManager.SlimeInteraction.Lolipop5, 5);
        Run("tap 0.5,0.5", "wait 0.5");
        Armature dent = Host.Find("SlimeLolipopClick").transform.GetChild(1).GetComponentInChildren<Armature>();
        // The dent armature's cavern_1 slot shows the frame equal to the current shape index, 5
        // here.
        Assert.Equal(5, dent.GetSlot("cavern_1").displayIndex);
    }

    [Fact]
    public void RollingTurnsTouchOffUntilTheRollEnds()
    {
        Play(RoleManager.SlimeInteraction.Rollup3, 4);
        Run("tap 0.2,0.2");
        SlimeRollup rollup = Get<SlimeRollup>("SlimeRollup");
        // Touch is off as soon as the roll starts, so the next tap is ignored and the roll
        // animation is logged once.
        Assert.False(rollup.touchEnable);
        Run("tap 0.2,0.2");
        Assert.Equal(1, Count("anim: rollupSlime 2_work"));
        Run("wait 1");
        Assert.True(rollup.touchEnable);
        // The slime slot shows shape 4, the index chosen in Play.
        Assert.Equal(4, Get<Slot>("rollupSlime/slots/slime").displayIndex);
    }

    [Fact]
    public void SliceBonesFollowTheFingerAndSpringBack()
    {
        Play(RoleManager.SlimeInteraction.Slice4, 2);
        // Pressed at x 0.8, then held and moved to x 2: after 0.6 s bone0 is at the finger and
        // bone1 at x -1; releasing lets bone0 return to x 1 within 0.4 s.
        Input.SetPointer(new Vector3(0.8f, 0f, 0f), true);
        Engine.Step();
        Input.SetPointer(new Vector3(2f, 0f, 0f), true);
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(2f, 0f, 0f), Host.Position("bone0"));
        Assert.Equal(new Vector3(-1f, 0f, 0f), Host.Position("bone1"));
        Input.SetPointer(new Vector3(2f, 0f, 0f), false);
        Run("wait 0.4");
        Assert.Equal(new Vector3(1f, 0f, 0f), Host.Position("bone0"));
    }

    [Fact]
    public void StickyKeepsOnlyTheLastClickMadeDuringItsAnimation()
    {
        Play(RoleManager.SlimeInteraction.Jiggle1, 1);
        // Points the input manager's message receiver at SlimeSticky so the taps reach it.
        Host.Set("GameView", "SpriteLayerInputManager", "messageReceiver", "SlimeSticky");
        SlimeSticky sticky = Get<SlimeSticky>("SlimeSticky");
        int clicks = 0;
        sticky.OnClick += () => clicks++;
        foreach (string point in new[] { "0.1,0", "0.2,0", "0.3,0" })
        {
            // touchEnable is forced on before each tap so all three taps land, even while the
            // sticky animation runs.
            sticky.touchEnable = true;
            Run("tap " + point);
        }
        Run("wait 8");
        Assert.Equal(4, clicks);
        Assert.Equal(2, Count("anim: stickyHand 4exit"));
        // The hand ends at the last tapped point, and touch is on again after the animations.
        Assert.Equal(new Vector3(0.3f, 0f, 0f), sticky.transform.position);
        Assert.True(sticky.touchEnable);
    }

    [Fact]
    public void SquishAndPressWorkWhenACallerSwitchesThemOn()
    {
        Play(RoleManager.SlimeInteraction.Jiggle1, 1);
        // The set commands route input to SlimeSquish and switch its touch on as a caller would;
        // the hand's in animation must come before the pinch.
        Run("set GameView SpriteLayerInputManager messageReceiver SlimeSquish", "set SlimeSquish SlimeSquish touchEnable true", "tap 0.2,0.2", "wait 4");
        Assert.True(Index("anim: squishHand 2in") < Index("anim: squishHand 3pinch"));
        Assert.True(Get<SlimeSquish>("SlimeSquish").touchEnable);
        SlimePress press = Get<SlimePress>("SlimePress");
        int presses = 0;
        press.OnPress += () => presses++;
        // Same pattern for SlimePress: one tap raises OnPress once, plays the hit particle at the
        // tapped point, and moves bone0 off x 1.
        Run("set GameView SpriteLayerInputManager messageReceiver SlimePress", "set SlimePress SlimePress touchEnable true", "tap 0.5,0", "wait 0.3");
        Assert.Equal(1, presses);
        Assert.True(Logged("particle: hitParticle3 play at (0.5, 0, 0)"));
        Assert.NotEqual(new Vector3(1f, 0f, 0f), Host.Position("bone0"));
        NoErrors();
    }
}
