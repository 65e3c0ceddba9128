/*
 * Builds Level5 and Level6, the two scenes that open with a story. Story adds a LevelStoryBase
 * subclass with either a Spine skeleton (Level6) or an armature named role (Level5). It also gives
 * the story a touchable figure two units above it and a three-entry sound timeline. Story types
 * are among those whose public members Host's call and set reach.
 */
using Bone2D;
using Spine.Unity;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A story object with a touchable figure and a few lines of its timeline.</summary>
    public static T Story<T>(string name, Transform parent, bool skeleton) where T : LevelStoryBase
    {
        GameObject go = Obj(name, parent);
        T story = go.AddComponent<T>();
        if (skeleton) story.mainSkAnimation = Obj<SkeletonAnimation>("skeleton", go.transform);
        else story.mainArmature = Armature("role", go.transform);
        Obj<SpriteTouch>("figure", go.transform, 0f, 2f).gameObject.AddComponent<CircleCollider2D>();
        // The three entries last 1.5, 1.5 and 1 seconds, four seconds in all.
        story.timeLine = new[]
        {
            new SoundTimeLinePlayer.TimeLineData { soundName = "Vo/story1", animationName = "talk", duration = 1.5f },
            new SoundTimeLinePlayer.TimeLineData { soundName = "Vo/story2", animationName = "41", duration = 1.5f },
            new SoundTimeLinePlayer.TimeLineData { soundName = "Vo/story3", animationName = "39", duration = 1f },
        };
        return story;
    }

    static void Level5()
    {
        Level5.LevelPageManager page = Obj<Level5.LevelPageManager>("PageManager");
        Level5.GameViewController game = GameView<Level5.GameViewController>();
        GameObject view = game.gameObject;
        game.container = Obj("container", view.transform).transform;
        game.bg = Obj("bg", view.transform).transform;
        game.mainArmature = Armature("mainArmature", game.container);
        game.story = Story<Level5.LevelStartStory>("LevelStartStory", view.transform, false);
        GameObject canvas = LevelCanvas<Level5.GameUIController>();
        // Two tools on the right at y = 1 and y = -1, each with a completion check.
        Prefabs.UI("BrushTool", canvas.transform, 1f, 1f, 6f, 1f).AddComponent<UIToolCompleteCheck>();
        Prefabs.UI("MirrorTool", canvas.transform, 1f, 1f, 6f, -1f).AddComponent<UIToolCompleteCheck>();
        PageParticles();
        page.uiController = canvas.GetComponent<Level5.GameUIController>();
        page.gameViewController = game;
    }

    static void Level6()
    {
        // Here the page manager is only created; no UI controller or game view is assigned to it,
        // and the canvas is built before the view.
        Obj<Level6.FinishPageManager>("PageManager");
        GameObject canvas = LevelCanvas<FinishUIController>();
        FinishGameViewController game = GameView<FinishGameViewController>();
        game.story = Story<Level6.LevelStartStory>("LevelStartStory", game.transform, true);
        // The summary panel, sized 6 by 4, and its skip button start hidden.
        game.nextSummary = Prefabs.UI("summary", canvas.transform, 6f, 4f).AddComponent<SummaryDisplayUI>();
        game.nextSummary.btnSkip = Prefabs.Button("btnSkip", game.nextSummary.transform, 2.5f, -1.5f);
        game.nextSummary.gameObject.SetActive(false);
        PageParticles();
    }
}
