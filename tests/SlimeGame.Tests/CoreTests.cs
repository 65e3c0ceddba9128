/*
 * Checks the game classes that the levels rest on, each test starting from the fresh engine that
 * GameTest's constructor sets up. The tool test drags a spoon through Host and reads both the
 * messages the tool sends to a Recorder added on GameView and the tool's drop event. The pour,
 * slot and audio tests call singletons directly, with the pour test moving time forward through
 * Run. The Messenger and unlock tests need no scene. Results are read from component state and
 * from Engine.log lines such as "sound: ...".
 */
using System;
using System.Collections.Generic;
using Bone2D;
using Plugins;
using UnityEngine;
using Xunit;

/// <summary>The rules of the game's own classes that the levels rest on.</summary>
public class CoreTests : GameTest
{
    /// <summary>Records the messages a tool sends to the view.</summary>
    class Recorder : MonoBehaviour
    {
        public readonly List<string> messages = new List<string>();
        void OnToolsStart(CollisionTriggerTool t) => messages.Add("start");
        void OnToolsEnd(CollisionTriggerTool t) => messages.Add("end");
        /// <summary>
        /// Hover is recorded once per run of hovers, since a repeat is skipped while the last entry
        /// is already "hover"; this needs "start" to be recorded first, because an empty list has
        /// no last item.
        /// </summary>
        void OnToolStirSpoonHover(CollisionTriggerTool t) { if (messages[^1] != "hover") messages.Add("hover"); }
        void OnToolStirSpoonHoverOut(CollisionTriggerTool t) => messages.Add("out");
    }

    [Fact]
    public void ADraggedToolSendsStartHoverOutAndEndByItsName()
    {
        Load("Level2");
        Run("wait 2");
        Recorder recorder = Host.Find("GameView").AddComponent<Recorder>();
        int drops = 0;
        Get<CollisionTriggerTool>("StirSpoonTool").onHoverDropCollisionsEvt.AddListener(() => drops++);
        Vector3 spoon = Host.Position("StirSpoonTool"), target = Host.Position("SpoonTarget");
        // One continuous drag from the spoon onto its target, held there for 0.2 seconds before
        // release.
        Host.Drag(spoon, target, 0.2f);
        Assert.Equal(new[] { "start", "hover", "end" }, recorder.messages);
        Assert.Equal(1, drops);
        recorder.messages.Clear();
        // A second drag done by hand: press on the spoon, move onto the target, then back onto the
        // spoon and release there, so the tool leaves the target before it is dropped.
        Run("wait 0.5");
        Input.SetPointer(spoon, true);
        Engine.Step();
        Input.SetPointer(target, true);
        Run("wait 0.2");
        Input.SetPointer(spoon, true);
        Run("wait 0.2");
        Input.SetPointer(spoon, false);
        Engine.Step();
        // Moving back off the target adds "out" before "end", and dropping away from the target
        // leaves the drop count at 1.
        Assert.Equal(new[] { "start", "hover", "out", "end" }, recorder.messages);
        Assert.Equal(1, drops);
    }

    [Fact]
    public void APourMovesTheToolFadesTheSlotInAndCallsBackOnceEach()
    {
        Load("Level2");
        Run("wait 1");
        CollisionTriggerTool tool = Get<CollisionTriggerTool>("OilTool");
        // Sets the collider the tool is over directly, so the pour starts without a drag.
        tool.currentCollider = Get<Collider2D>("OilTarget");
        Slot slot = Get<Slot>("oil");
        int started = 0, done = 0;
        var config = new CommonToolLogicManager.PourHandleConfig
        {
            handleMoveOffset = new Vector3(1f, 1f, 0f), fadeSlot = slot, pourAnimTime = 2f, enableHorizontalMove = false,
            pourRotation = 30f, pourLoopSoundName = "pour",
        };
        config.pourStartCallBack += () => started++;
        config.pourDoneCallBack += () => done++;
        CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        // Dragging stays off while the pour runs.
        Assert.False(tool.drager.enabled);
        Run("wait 1");
        // One second in, the start callback has fired but the two-second pour is not yet done, and
        // the tool stands at (1, 1, 0) tilted by the configured 30 degrees.
        Assert.Equal((1, 0), (started, done));
        Assert.Equal(new Vector3(1f, 1f, 0f), tool.transform.position);
        Assert.Equal(30f, tool.transform.localEulerAngles.z, 3);
        Run("wait 3");
        // By four seconds the pour has finished: done has fired once, the slot has faded fully in
        // and the tilt is back to 0.
        Assert.Equal((1, 1), (started, done));
        Assert.Equal(1f, slot.color.a);
        Assert.Equal(0f, tool.transform.localEulerAngles.z, 3);
        // The loop sound named in the config starts before it stops.
        Assert.True(Index("music: pour") < Index("stop: pour"));
    }

    [Fact]
    public void DisplayAndEraseSlotCallBackOnceAtFullAndAtEmpty()
    {
        Load("Level2");
        Slot slot = Get<Slot>("mix");
        int full = 0, empty = 0;
        // With a step of 0.01, the alpha reaches 1 after about 100 calls; the 50 extra calls check
        // that the alpha stays at 1 and that the full callback does not fire again.
        for (int i = 0; i < 150; i++) CommonToolLogicManager.Instance.HandleDisplaySlot(slot, () => full++, 0.01f);
        Assert.Equal((1, 1f), (full, slot.color.a));
        // With a step of 0.02, about 50 calls empty the slot; the rest must neither go below 0 nor
        // call back a second time.
        for (int i = 0; i < 150; i++) CommonToolLogicManager.Instance.HandleEraseSlot(slot, () => empty++, 0.02f);
        Assert.Equal((1, 0f), (empty, slot.color.a));
        // The erase also reaches the renderer of the slot's display child mix_0.
        Assert.Equal(0f, Host.Find("mix_0").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void MessengerReachesTheListenersOfAnEventWithTheSameArguments()
    {
        var got = new List<string>();
        Action none = () => got.Add("none");
        Action<string> one = a => got.Add(a);
        Action<string, float> two = (a, b) => got.Add(a + b);
        Messenger.AddListener("e", none);
        Messenger.AddListener("e1", one);
        Messenger.AddListener("e2", two);
        Messenger.DispatchEvent("e");
        Messenger.DispatchEvent("e1", "x");
        Messenger.DispatchEvent("e2", "y", 0.5f);
        // Dispatching "e1" with an int reaches no listener, because its only listener takes a
        // string; nothing is added for it in the expected list.
        Messenger.DispatchEvent("e1", 3);
        Messenger.RemoveListener("e", none);
        Messenger.RemoveListener("e1", one);
        // Once removed, the listeners of "e" and "e1" get nothing more.
        Messenger.DispatchEvent("e");
        Messenger.DispatchEvent("e1", "z");
        Messenger.RemoveListener("e2", two);
        Assert.Equal(new[] { "none", "x", "y0.5" }, got);
    }

    [Fact]
    public void ARoleStaysLockedWhileUnpaid()
    {
        Assert.False(UnlockManager.instance.GetMapRoleUnlockStatus("Level5"));
        AppStore.SetPurchased("Level6");
        // Buying Level6 unlocks only Level6, not Level5, and does not count as removing ads;
        // "all_content" then unlocks Level5 too.
        Assert.False(UnlockManager.instance.GetMapRoleUnlockStatus("Level5"));
        Assert.True(UnlockManager.instance.GetMapRoleUnlockStatus("Level6"));
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
        AppStore.SetPurchased("all_content");
        Assert.True(UnlockManager.instance.GetMapRoleUnlockStatus("Level5"));
    }

    [Fact]
    public void TheSavedAudioSettingMutesSound()
    {
        // A saved audio value of 0 makes the next sound set the listener volume to 0 and log the
        // sound as muted.
        PlayerPrefs.SetInt("audio", 0);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Logged("sound: UI/shiny (muted)"));
    }
}
