/*
 * Plays Level3 through Host commands and checks kneading, the lid and the chain up to the rainbow
 * popup. ToKneading builds the state up to the bowls and only then starts recording progress
 * events into m_Progress through Messenger, so the earlier steps are left out. ToLid kneads every
 * bowl, pours into the box and clears the record, so later asserts see only the lid's events.
 */
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using Xunit;

public class Level3Tests : GameTest
{
    /// <summary>
    /// Each (name, progress) pair sent on the progress indicator event, filled by OnProgress.
    /// </summary>
    readonly List<(string name, float progress)> m_Progress = new List<(string, float)>();

    void OnProgress(string name, float progress) => m_Progress.Add((name, progress));

    /// <summary>Glue, water, stir, activator, stir, then the small slime into every bowl and a
    /// colour into each: the bowls wait to be kneaded.</summary>
    void ToKneading()
    {
        Load("Level3");
        Run("wait 2", "drag ClearGlueTool GlueTarget", "wait 8", "drag WaterTool WaterTarget", "wait 8",
            "drag StirSpoon1Tool Mix1Target 7", "wait 2", "drag ActivatorTool ActivatorTarget", "wait 8",
            "drag StirSpoon2Tool Mix2Target 7", "wait 6");
        // Each bowl's target sits under its slot path, so one drag is made per bowl.
        for (int i = 1; i <= 6; i++) Run($"drag SmallSlimeTool bowl{i}/slots/bowl2_white/SmallSlimeTarget", "wait 0.5");
        Run("wait 4");
        for (int i = 1; i <= 6; i++) Run($"drag {i}PourColorTool bowl{i}/slots/bowl2_color/colorPoint/PourColorTarget", "wait 0.5");
        Run("wait 3");
        // Registered last, so only events after the bowls are coloured are recorded.
        Messenger.AddListener<string, float>("event_set_progress_indicator_progress", OnProgress);
    }

    /// <summary>Kneads every bowl four times, then pours the four colours into the box.</summary>
    void ToLid()
    {
        ToKneading();
        for (int i = 1; i <= 6; i++)
            for (int k = 0; k < 4; k++) Run($"tap bowlTouch{i}", "wait 0.2");
        Run("wait 4");
        for (int k = 0; k < 4; k++) Run("drag ColorSlimeTool BoxClickTarget", "wait 4");
        Run("wait 1");
        // Cleared so that the lid test sees only the lid's own progress.
        m_Progress.Clear();
    }

    [Fact]
    public void TheChainRunsFromTheClearGlueToTheInteractionPopup()
    {
        ToLid();
        // Five taps open the lid and then, after a pause, eight more work the colour.
        for (int k = 0; k < 5; k++) Run("tap boxLid", "wait 0.6");
        Run("wait 1");
        for (int k = 0; k < 8; k++) Run("tap boxLid", "wait 0.6");
        Run("wait 2");
        string[] steps = { "music: add_glue", "sound: pour_soap", "progress: StirSpoon1Tool", "progress: StirSpoon2Tool", "ad: Interstitial",
            "progress: SmallBowlTouch", "sound: Vo/10", "progress: boxLid", "progress: boxLidBoxColor",
            "instantiate: SlimeInteractionRainbowChoosePopup(Clone)", "sound: Vo/11" };
        int[] order = steps.Select(Index).ToArray();
        Assert.DoesNotContain(-1, order);
        Assert.Equal(order.OrderBy(i => i), order);
        Assert.Equal(7, RoleManager.Instance.currentShapeIndex);
        // By the end, secondView has moved to x = 0.
        Assert.Equal(0f, Host.Position("secondView").x, 3);
        NoErrors();
    }

    [Fact]
    public void EachBowlTakesFourKneadsAndTheProgressCountsBowls()
    {
        ToKneading();
        Armature bowl = Get<Armature>("bowl3");
        Assert.Equal(2, bowl.GetSlot("bowl2_color").displayIndex);
        // Five taps give five knead sounds, but only one progress event of 1/6 and one particle at
        // the bowl.
        for (int k = 0; k < 5; k++) Run("tap bowlTouch3", "wait 0.2");
        Assert.Equal(5, Count("sound: knead"));
        Assert.Equal(new[] { ("SmallBowlTouch", 1 / 6f) }, m_Progress);
        Assert.Equal(1, Count("particle: hit2Particle play at (-0.75, -1, 0)"));
        for (int i = 1; i <= 6; i++)
            for (int k = 0; k < 4 && i != 3; k++) Run($"tap bowlTouch{i}", "wait 0.2");
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, m_Progress.Select(p => (int)System.Math.Round(p.progress * 6)));
        Run("wait 3");
        // Three seconds after the last bowl, bowl1 has been scaled to zero and the progress bar is
        // hidden at full.
        Assert.Equal(Vector3.zero, Host.Find("bowl1").transform.localScale);
        Assert.True(Logged("progress hidden at 1.00"));
    }

    [Fact]
    public void TheLidTakesFiveTapsThenTheColourEightWithAFramePerTwoTaps()
    {
        ToLid();
        Assert.Equal(3, Get<Armature>("ColorSlimeToolArmature").GetSlot("bow2l_color").displayIndex);
        // Two plays of add_glue come before the box, so the four box drags in ToLid each play it
        // once.
        Assert.Equal(4, Count("music: add_glue") - 2);
        for (int k = 0; k < 5; k++) Run("tap boxLid", "wait 0.6");
        // Each of the five lid taps adds 0.2.
        Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f }, m_Progress.Select(p => p.progress));
        Run("wait 1");
        Transform lid = Host.Find("boxLid").transform;
        // After the pause the lid belongs to secondView.
        Assert.Equal("secondView", lid.parent.name);
        var frames = new List<string>();
        for (int k = 0; k < 8; k++)
        {
            Run("tap boxLid", "wait 0.6");
            // Builds a four-character frame string, one character per child of the lid: "1" where
            // its alpha is above 0.5, so "0100" means only the second child shows.
            frames.Add(string.Concat(Enumerable.Range(0, 4).Select(i => lid.GetChild(i).GetComponent<SpriteRenderer>().color.a > 0.5f ? "1" : "0")));
        }
        // The first frame lasts three taps, and the visible child then moves on after taps 4, 6
        // and 8.
        Assert.Equal(new[] { "1000", "1000", "1000", "0100", "0100", "0010", "0010", "0001" }, frames);
        // Kneading gave 24 knead sounds (six bowls × four taps), so the eight lid taps add three
        // more.
        Assert.Equal(3, Count("sound: knead") - 24);
    }
}
