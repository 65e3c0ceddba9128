/*
 * Plays Level2 through Host commands and checks the log, the role state and the switch to Level4.
 * ToColours is the shared opening that runs the first steps up to the colour choice. Order is
 * checked by taking the first log line that starts with each step's text and requiring the indexes
 * to rise.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using Xunit;

public class Level2Tests : GameTest
{
    /// <summary>Glue, foam, close and run the machine: the colours have jumped in.</summary>
    static void ToColours()
    {
        Load("Level2");
        // Each wait gives the previous step's animation time to finish, so the next tool or button
        // is ready when it is used.
        Run("wait 2", "drag GlueTool GlueTarget", "wait 8", "drag ShaveFoamTool CreamTarget", "wait 7",
            "tap closeMachineBtn", "wait 1.5", "tap startworkMachineBtn", "wait 4");
    }

    [Fact]
    public void TheChainRunsFromTheGlueToTheInteractionPopupAndLevel4()
    {
        ToColours();
        Run("tap 3ColorTool", "wait 0.5", "tap btnNextStep", "wait 1.5", "drag 3ColorTool ColorTarget", "wait 5",
            "tap startworkMachineBtn", "wait 2.5", "drag EyeWaterTool EyeWaterTarget", "wait 6", "drag OilTool OilTarget", "wait 7",
            "drag 6,-0.5 PowderTarget", "wait 8", "drag WaterTool BowlWaterTarget", "wait 8",
            "drag StirSpoonTool SpoonTarget 8", "wait 3", "drag BowlPourTool MixLastTarget", "wait 5", "tap startworkMachineBtn", "wait 3");
        string[] steps = { "anim: GlueToolArmature 3_glue_in", "anim: ShaveFoamToolArmature 3_foam_p", "anim: mainArmature 2_cloes",
            "anim: mainArmature 3_mix1", "anim: 3ColorToolArmature 3_pour", "anim: mainArmature 4_mix1",
            "sound: add_powder", "sound: pour_soap", "music: stir", "progress hidden at 1.00", "sound: pour_paste",
            "anim: mainArmature 5_mix1", "ad: Interstitial", "instantiate: SlimeInteractionFluffyChoosePopup(Clone)" };
        // Index returns -1 for a line never logged; for example, indexes of 3, 10 and 7 would be
        // found but out of order, and the sorted comparison would fail.
        int[] order = steps.Select(Index).ToArray();
        Assert.DoesNotContain(-1, order);
        Assert.Equal(order.OrderBy(i => i), order);
        Assert.Equal(3, Count("music: add_color"));
        // Choosing 3ColorTool gives shape index 2, and 5ColorTool gives 4 in the next test.
        Assert.Equal(2, RoleManager.Instance.currentShapeIndex);
        Assert.Null(GameObject.Find("BlockLayer2(Clone)"));
        Run("tap Click2", "wait 1");
        // Tapping Click2 on the popup switches the active scene to Level4 and records that
        // interaction.
        Assert.Equal("Level4", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(RoleManager.SlimeInteraction.Click2, RoleManager.Instance.currentInteraction);
        NoErrors();
    }

    [Fact]
    public void TheChosenColoursSiblingIndexReachesEveryColourSlot()
    {
        ToColours();
        // The last colour tapped wins: it is scaled up to 1.1 and the one chosen before drops to
        // 0.9.
        Run("tap 2ColorTool", "wait 0.5", "tap 5ColorTool", "wait 0.5");
        Assert.Equal(4, RoleManager.Instance.currentShapeIndex);
        Assert.Equal(1.1f, Host.Find("color5").transform.localScale.x, 3);
        Assert.Equal(0.9f, Host.Find("color2").transform.localScale.x, 3);
        Run("tap btnNextStep", "wait 1.5");
        Armature main = Get<Armature>("mainArmature");
        foreach (string slot in new[] { "mix2_colors1", "mix2_colors2", "mix2_colors3", "mix3_colors1", "mix3_colors2", "mix3_colors3", "colors_in" })
            Assert.Equal("_4", main.GetSlot(slot).currentDisplay.name.Substring(slot.Length));
        // After the next step the colour tools that were not chosen are scaled to zero.
        Assert.Equal(Vector3.zero, Host.Find("2ColorTool").transform.localScale);
    }

    [Fact]
    public void AHoverOutWithoutAStirDoesNothing()
    {
        Load("Level2");
        Run("wait 1");
        var view = Get<Level2.GameViewController>("GameView");
        // Calls the hover-out handler directly, with no stir in progress, so nothing should be
        // stopped.
        view.OnToolStirSpoonHoverOut(Get<CollisionTriggerTool>("StirSpoonTool"));
        Assert.False(Logged("stop: stir"));
        Assert.False(Logged("particle: stirParticle stop"));
    }

    [Fact]
    public void MachineButtonsWorkOnlyWhenArmedAndOncePerStep()
    {
        Load("Level2");
        // The two taps before the glue come before the buttons are armed; the second close tap
        // after the foam comes once the step is already done, so each sound is logged once.
        Run("wait 2", "tap closeMachineBtn", "tap startworkMachineBtn", "drag GlueTool GlueTarget", "wait 8",
            "drag ShaveFoamTool CreamTarget", "wait 7", "tap closeMachineBtn", "wait 1.5", "tap closeMachineBtn", "wait 1.5");
        Assert.Equal(1, Count("sound: machine"));
        Assert.Equal(1, Count("sound: Vo/6"));
        // A second start tap in the same step runs the mix animation and the machine sound no more
        // than once.
        Run("tap startworkMachineBtn", "wait 1.5", "tap startworkMachineBtn", "wait 1.5");
        Assert.Equal(1, Count("anim: mainArmature 3_mix1"));
        Assert.Equal(1, Count("sound: machine_work"));
    }
}
