/*
 * Checks Level6's finale, locked and unlocked, and each level's story class on its own. Story
 * registers a small scene, a GameView with an input manager plus one story of type T, loads it,
 * and returns the story so tests drive it with StartStory, Skip and SkipAll. The last theory calls
 * Story by reflection for each type and checks frozen poses and whether the story object is
 * destroyed when it ends.
 */
using System;
using System.Collections.Generic;
using Plugins;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    [Fact]
    public void WhileUnpaidTheFinaleWaitsBehindTheSceneLockWithItsPoseFrozen()
    {
        Load("Level6");
        Run("wait 3");
        Assert.True(Logged("spine: skeleton 115"));
        // While locked, the skeleton holds pose 115 with timeScale 0.
        Assert.Equal(0f, Get<SkeletonAnimation>("skeleton").timeScale);
        Assert.True(Logged("instantiate: SceneLocked(Clone)"));
        Assert.False(Logged("sound: Vo/story1"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PastTheLockTheFinaleTellsItsStoryShowsTheSummaryAndEndsOnTheMap(bool skip)
    {
        AppStore.SetPurchased("Level6");
        Load("Level6");
        Run("wait 1");
        // After purchase the skeleton runs at timeScale 1 and the figure answers taps.
        Assert.Equal(1f, Get<SkeletonAnimation>("skeleton").timeScale);
        Run("tap figure");
        Assert.True(Logged("story touch: figure"));
        Run("wait 4");
        Assert.True(Index("spine: skeleton talk") < Index("spine: skeleton 39"));
        Assert.True(Host.Find("summary").activeSelf);
        // Completion is counted only after the summary, when skip is tapped or three seconds pass;
        // btnHome's -60 is checked only on the waiting path.
        Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
        Run(skip ? "tap btnSkip" : "wait 3");
        if (!skip) Assert.Equal(-60f, Host.Position("btnHome").y, 2);
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Assert.NotNull(GameObject.Find("BlockLayer2(Clone)"));
        Run("wait 1.5");
        Assert.Equal("MapPage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        NoErrors();
    }

    /// <summary>Loads a scene of one story of type T (with a skeleton or an armature).</summary>
    static T Story<T>(bool skeleton) where T : LevelStoryBase
    {
        Engine.RegisterScene("Story", () =>
        {
            // GameView's input manager lets taps reach the story, and the object is named story so
            // Get and the destroyed check can find it.
            Scenes.Obj("GameView").AddComponent<SpriteLayerInputManager>();
            Scenes.Story<T>("story", null, skeleton);
        });
        Load("Story");
        return Get<T>("story");
    }

    [Fact]
    public void AStoryPlaysItsLinesInOrderAndATouchReachesIt()
    {
        var story = Story<Level4.LevelFinishStory>(false);
        var played = new List<string>();
        // The callback reports role and animation for each line, expected in the order talk, 41,
        // 39.
        story.OnPlayAnimationCallBack += (role, anim) => played.Add(role.name + " " + anim);
        int ended = 0;
        story.OnStoryEnd += () => ended++;
        story.StartStory();
        Run("wait 1", "tap figure", "wait 4");
        Assert.True(Index("sound: Vo/story1") < Index("anim: role talk"));
        Assert.True(Index("anim: role 41") < Index("sound: Vo/story3"));
        Assert.Equal(new[] { "role talk", "role 41", "role 39" }, played);
        Assert.True(Logged("story touch: figure"));
        Assert.Equal(1, ended);
        // Level4's finish story ends once and leaves its object in the scene.
        Assert.NotNull(GameObject.Find("story"));
    }

    [Fact]
    public void SkipEndsTheLineAndSkipAllEndsTheStoryOnce()
    {
        var story = Story<Level2.LevelFinishStory>(false);
        // The hearts and flowers particle systems are created and assigned before the story
        // starts.
        story.heartParticle = Scenes.Obj<ParticleSystem>("hearts");
        story.flowerParticle = Scenes.Obj<ParticleSystem>("flowers");
        int ended = 0;
        story.OnStoryEnd += () => ended++;
        story.StartStory();
        Run("wait 0.3");
        // Skip at 0.3 s ends the first line, so story2 plays and the hearts fire before story3.
        story.Skip();
        Run("wait 0.1");
        Assert.True(Logged("sound: Vo/story2"));
        Assert.True(Logged("particle: hearts play at (0, 0, 0)"));
        Assert.False(Logged("sound: Vo/story3"));
        // A repeated SkipAll still ends the story once, and neither story3 nor the flowers play.
        story.SkipAll();
        story.SkipAll();
        Run("wait 3");
        Assert.Equal(1, ended);
        Assert.False(Logged("sound: Vo/story3"));
        Assert.False(Logged("particle: flowers play at (0, 0, 0)"));
    }

    [Fact]
    public void TheLevel2FinishStoryPlaysHeartsOn41AndFlowersOn39()
    {
        var story = Story<Level2.LevelFinishStory>(false);
        story.heartParticle = Scenes.Obj<ParticleSystem>("hearts");
        story.flowerParticle = Scenes.Obj<ParticleSystem>("flowers");
        story.StartStory();
        Run("wait 1");
        // Hearts fire once between 1 and 2.5 s, and flowers once between 2.5 and 4 s.
        Assert.False(Logged("particle: hearts play at (0, 0, 0)"));
        Run("wait 1.5");
        Assert.Equal(1, Count("particle: hearts play at (0, 0, 0)"));
        Assert.False(Logged("particle: flowers play at (0, 0, 0)"));
        Run("wait 1.5");
        Assert.Equal(1, Count("particle: flowers play at (0, 0, 0)"));
    }

    /// <summary>
    /// Rows give the story type, whether it uses a skeleton, the pose it holds before starting, and
    /// whether its object is gone five seconds after starting.
    /// </summary>
    [Theory]
    [InlineData(typeof(Level2.LevelStartStory), false, null, true)]
    [InlineData(typeof(Level3.LevelStartStory), true, "45", true)]
    [InlineData(typeof(Level3.LevelFinishStory), false, null, true)]
    [InlineData(typeof(Level4.LevelStartStory), false, null, false)]
    [InlineData(typeof(Level5.LevelFinishStory), false, null, true)]
    [InlineData(typeof(Level6.LevelStartStory), true, "115", true)]
    public void EachLevelsStoryKeepsItsDifference(Type type, bool skeleton, string frozenPose, bool destroyed)
    {
        // Story is private and generic, so it is found with NonPublic and Static and closed over
        // the row's type before invoking.
        var story = (LevelStoryBase)typeof(StoryTests).GetMethod(nameof(Story), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .MakeGenericMethod(type).Invoke(null, new object[] { skeleton });
        if (frozenPose != null)
        {
            Assert.True(Logged("spine: skeleton " + frozenPose));
            // A frozen pose is logged at load, with mainSkAnimation's timeScale at 0 until the
            // story starts.
            Assert.Equal(0f, story.mainSkAnimation.timeScale);
        }
        story.StartStory();
        Run("wait 5");
        Assert.Equal(destroyed, GameObject.Find("story") == null);
        // Level4's start story ends on the role's 1standby animation as the last log entry.
        if (type == typeof(Level4.LevelStartStory)) Assert.Equal("anim: role 1standby", Engine.log[Engine.log.Count - 1]);
    }
}
