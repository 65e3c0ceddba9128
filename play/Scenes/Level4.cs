/*
 * Builds Level4. The game view's main armature has a 24-display slime slot and four bones around a
 * centre. The view also gets seven hit particles, two indicators, and one object per slime
 * interaction under interactions, each wired to the armature, hand and hole it uses. Interaction
 * adds each component and, when given a reach, a disabled circle collider of that radius;
 * ShapeArmature supplies the eight-shape armatures of rollup, needle and bubble. Program sets
 * RoleManager's interaction and shape from the arguments after the scene name before the scene
 * loads. SlimeSquish, SlimePress and SlimeSticky are the interaction types whose members Host's
 * call and set reach.
 */
using Bone2D;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>An armature whose slot "slime" has eight shape displays.</summary>
    static Armature ShapeArmature(string name, Transform parent, float x = 0f, float y = 0f)
    {
        Armature armature = Armature(name, parent, x, y);
        Slot(armature, "slime", 8);
        return armature;
    }

    /// <summary>An interaction object; its own collider only gives the reach, so it is off.</summary>
    static T Interaction<T>(string name, Transform parent, float reach = 0f) where T : Component
    {
        T interaction = Obj<T>(name, parent);
        // With the default reach of 0 no collider is added; only SlimePress and SlimeSlice pass a
        // reach, 1.2.
        if (reach > 0f)
        {
            CircleCollider2D collider = interaction.gameObject.AddComponent<CircleCollider2D>();
            collider.radius = reach;
            collider.enabled = false;
        }
        return interaction;
    }

    static void Level4()
    {
        Level4.LevelPageManager page = Obj<Level4.LevelPageManager>("PageManager");
        Level4.GameViewController game = GameView<Level4.GameViewController>();
        GameObject view = game.gameObject;
        DisplaySpriteFrames bg = Obj<DisplaySpriteFrames>("bg", view.transform);
        bg.gameObject.AddComponent<SpriteRenderer>();
        bg.displaySpriteList = new[] { new Sprite { name = "bg0" }, new Sprite { name = "bg1" } };
        game.bg = bg.transform;
        Armature main = game.mainArmature = Armature("mainArmature", view.transform);
        // The slot has 24 displays, one per shape built under slimeShapes below.
        Slot(main, "slime", 24);
        Sprite("z", main.transform);
        Transform root = Obj("root", main.transform).transform;
        // Rows are (x, y): bone0 at (1, 0), bone1 at (-1, 0), bone2 at (0, 1) and bone3 at (0,
        // -1), each given a collider with 0.3, a body and a spring joint.
        float[,] bones = { { 1f, 0f }, { -1f, 0f }, { 0f, 1f }, { 0f, -1f } };
        for (int i = 0; i < 4; i++)
        {
            GameObject bone = Collider("bone" + i, root, bones[i, 0], bones[i, 1], 0.3f).gameObject;
            bone.AddComponent<Rigidbody2D>();
            bone.AddComponent<SpringJoint2D>();
        }
        Obj<DistanceJoint2D>("root_center", root).gameObject.AddComponent<Rigidbody2D>();
        // The seven particles are set by name through reflection, so the controller needs public
        // fields hitParticle1 to hitParticle7.
        for (int i = 1; i <= 7; i++)
            typeof(Level4.GameViewController).GetField("hitParticle" + i).SetValue(game, Obj<ParticleSystem>("hitParticle" + i, view.transform));
        game.handIndicator = Obj("handIndicator", view.transform);
        game.rollIndicator = Obj("rollIndicator", view.transform);
        game.handIndicator.SetActive(false);
        game.rollIndicator.SetActive(false);

        Transform hands = Obj("interactions", view.transform).transform;
        GameObject hole = Obj("hole", hands);
        Slot(Armature("holeArmature", hole.transform), "cavern_1", 8);
        // The hole is built with an eight-display cavern_1 slot and then deactivated; click,
        // lolipop and needle all take it as holePrefab.
        hole.SetActive(false);
        SlimeClick click = game.slimeInteraction1Click = Interaction<SlimeClick>("SlimeClick", hands);
        click.slimeArmature = main;
        // The click hand is given x = 7.68 + 3 = 10.68, where the other click hands get 3.
        click.clickHand = Obj("clickHand", click.transform, 7.68f + 3f, 0f).transform;
        click.holePrefab = hole.transform;
        SlimeRollup rollup = game.slimeInteraction3Rollup = Interaction<SlimeRollup>("SlimeRollup", hands);
        // Rollup and needle animate their own eight-shape armatures instead of the main one.
        rollup.slimeArmature = ShapeArmature("rollupSlime", rollup.transform);
        rollup.rollupHand = Armature("rollupHand", rollup.transform);
        SlimeSquish squish = game.slimeInteraction3Squish = Interaction<SlimeSquish>("SlimeSquish", hands);
        squish.slimeArmature = main;
        squish.squishHand = Armature("squishHand", squish.transform);
        SlimeLolipopClick lolipop = game.slimeInteraction5LolipopClick = Interaction<SlimeLolipopClick>("SlimeLolipopClick", hands);
        lolipop.slimeArmature = main;
        lolipop.clickHand = Obj("lolipopHand", lolipop.transform, 3f, 0f).transform;
        DisplaySpriteFrames frames = Obj<DisplaySpriteFrames>("frames", lolipop.clickHand);
        frames.gameObject.AddComponent<SpriteRenderer>();
        frames.displaySpriteList = new[] { new Sprite { name = "lolipop0" }, new Sprite { name = "lolipop1" }, new Sprite { name = "lolipop2" } };
        lolipop.holePrefab = hole.transform;
        SlimePress press = game.slimeInteraction4Press = Interaction<SlimePress>("SlimePress", hands, 1.2f);
        press.slimeArmature = main;
        press.moveParticle = Obj<ParticleSystem>("moveParticle", press.transform);
        game.slimeInteraction5StretchLeftHand = Obj<SlimeHand>("leftHand", hands, -3f, 0f);
        game.slimeInteraction5StretchRightHand = Obj<SlimeHand>("rightHand", hands, 3f, 0f);
        SlimeNeedleClick needle = game.slimeInteraction6NeedleClick = Interaction<SlimeNeedleClick>("SlimeNeedleClick", hands);
        needle.slimeArmature = ShapeArmature("needleSlime", needle.transform);
        needle.clickHand = Obj("needleHand", needle.transform, 3f, 0f).transform;
        needle.holePrefab = hole.transform;
        SlimeBubbleClick bubble = game.slimeInteraction7BubbleClick = Interaction<SlimeBubbleClick>("SlimeBubbleClick", hands);
        bubble.slimeArmature = main;
        bubble.bubbleTransform = Obj("bubble", bubble.transform).transform;
        ShapeArmature("bubbleArmature", bubble.bubbleTransform);
        bubble.clickHand = Obj("bubbleHand", bubble.transform, 3f, 0f).transform;
        SlimeSticky sticky = game.slimeInteraction6Sticky = Interaction<SlimeSticky>("SlimeSticky", hands);
        sticky.slimeArmature = main;
        sticky.stickyHand = Armature("stickyHand", sticky.transform);
        SlimeSlice slice = game.slimeInteraction7Slice = Interaction<SlimeSlice>("SlimeSlice", hands, 1.2f);
        // SlimeSlice alone also gets its own Rigidbody2D.
        slice.gameObject.AddComponent<Rigidbody2D>();
        slice.slimeArmature = main;
        // The stretch hands are plain SlimeHand objects, not made by Interaction, so their circle
        // colliders stay enabled.
        foreach (SlimeHand hand in new[] { game.slimeInteraction5StretchLeftHand, game.slimeInteraction5StretchRightHand })
            hand.gameObject.AddComponent<CircleCollider2D>();

        game.slimeShapes = Obj<DisplayGameObjects>("slimeShapes", view.transform);
        // 24 draggable shapes all start at the origin of slimeShapes, each with a collider given
        // 1.5, a body and SpriteDrag.
        for (int i = 0; i < 24; i++)
        {
            GameObject shape = Collider("shape" + i, game.slimeShapes.transform, 0f, 0f, 1.5f).gameObject;
            shape.AddComponent<Rigidbody2D>();
            shape.AddComponent<SpriteDrag>();
        }

        GameObject canvas = LevelCanvas<Level4.GameUIController>();
        PageParticles();
        page.uiController = canvas.GetComponent<Level4.GameUIController>();
        page.gameViewController = game;
    }
}
