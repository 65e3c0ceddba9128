/*
 * Provides the builders the level scenes share (drag tools, slots with target colliders, and the
 * level canvas) and builds Level2 with them. Level2 gives a LevelPageManager a game view whose
 * main armature holds six colour slots and a target slot for each ingredient. The view also has a
 * second mix armature and three machine buttons. The canvas carries eight tools in a column and
 * seven colour tools in a row. The page manager gets its UI controller and game view at the end,
 * once both are built.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A UI drag tool with its own armature.</summary>
    public static GameObject Tool(string name, Transform parent, float x, float y)
    {
        // Each tool is a 1 by 1 UI object at (x, y) with a drag and a trigger component and its
        // own armature named after it, so GlueTool gets GlueToolArmature.
        GameObject tool = Prefabs.UI(name, parent, 1f, 1f, x, y);
        tool.AddComponent<UGUIDrag>();
        tool.AddComponent<CollisionTriggerTool>();
        Armature(name + "Armature", tool.transform);
        return tool;
    }

    /// <summary>A slot with displays and, after them, a target collider (with an arrow).</summary>
    public static Slot TargetSlot(Armature armature, string slot, string target, float x, float y, int displays = 1)
    {
        // The collider goes under the slot after its displays and gets an Arrow child: glue with
        // GlueTarget gives glue/GlueTarget/Arrow.
        Slot s = Slot(armature, slot, displays, x, y);
        Obj("Arrow", Collider(target, s.transform).transform);
        return s;
    }

    /// <summary>The level's UI: the hand tips, next-step button and progress indicator.</summary>
    public static GameObject LevelCanvas<T>() where T : BaseGameUIController
    {
        GameObject canvas = Canvas();
        T ui = canvas.AddComponent<T>();
        // btnHome is cast to RectTransform, so Prefabs.UI has to return an object with a transform
        // of that type.
        ui.btnHome = (RectTransform)Prefabs.UI("btnHome", canvas.transform, 1f, 1f, -6f, 4f).transform;
        ui.handTip = Obj("handTip", canvas.transform).transform;
        // The hand tips, the click tip's circle and the progress indicator all start inactive.
        ui.handTip.gameObject.SetActive(false);
        ui.handClickTip = Obj("handClickTip", canvas.transform).transform;
        Obj("circle", ui.handClickTip).SetActive(false);
        ui.handClickTip.gameObject.SetActive(false);
        ui.btnNextStep = Prefabs.Button("btnNextStep", canvas.transform, 6f, -4f);
        ui.progressIndicator = Prefabs.UI("progressIndicator", canvas.transform, 3f, 0.3f, 0f, 4.5f).GetComponent<Image>();
        // With raycastTarget off, the indicator does not take pointer raycasts from the UI event
        // system.
        ui.progressIndicator.raycastTarget = false;
        ui.progressIndicator.gameObject.SetActive(false);
        return canvas;
    }

    static void Level2()
    {
        Level2.LevelPageManager page = Obj<Level2.LevelPageManager>("PageManager");
        Level2.GameViewController game = GameView<Level2.GameViewController>();
        GameObject view = game.gameObject;
        Armature main = game.mainArmature = Armature("mainArmature", view.transform, 0f, 0f, "glue_in");
        // The bowl front is nested as mainArmature/root/bone/bowl_front.
        Obj("bowl_front", Obj("bone", Obj("root", main.transform).transform).transform);
        Obj<ParticleSystem>("machineParticle", main.transform);
        // Three mix2 and three mix3 colour slots, each with seven displays, one per colour tool
        // built below.
        foreach (string slot in new[] { "mix2_colors1", "mix2_colors2", "mix2_colors3", "mix3_colors1", "mix3_colors2", "mix3_colors3" })
            Slot(main, slot, 7);
        TargetSlot(main, "glue", "GlueTarget", 0f, 0f);
        TargetSlot(main, "cream", "CreamTarget", 0f, 0f);
        TargetSlot(main, "colors_in", "ColorTarget", 0f, 0f, 7);
        TargetSlot(main, "eye_water", "EyeWaterTarget", 0f, 0f);
        TargetSlot(main, "oil", "OilTarget", 0f, 0f);
        TargetSlot(main, "mix_last", "MixLastTarget", 0f, 0f);
        Armature second = game.secondMixArmature = Armature("secondMixArmature", view.transform, -3f, 0f);
        Obj<ParticleSystem>("stirParticle", second.transform);
        TargetSlot(second, "borax_in", "PowderTarget", 0f, 0f);
        TargetSlot(second, "water_in", "BowlWaterTarget", 0f, 0f);
        // The spoon target's slot is made fully transparent.
        TargetSlot(second, "mix", "SpoonTarget", 0f, 0f).color = Color.clear;
        game.closeMachineBtn = Obj<SpriteTouch>("closeMachineBtn", view.transform, 3f, -2f);
        game.openMachineBtn = Obj<SpriteTouch>("openMachineBtn", view.transform, 3f, -3f);
        game.startworkMachineBtn = Obj<SpriteTouch>("startworkMachineBtn", view.transform, 3f, -4f);
        // This runs after the three machine buttons exist, so each of them gets a circle collider.
        foreach (SpriteTouch button in view.GetComponentsInChildren<SpriteTouch>()) button.gameObject.AddComponent<CircleCollider2D>();

        GameObject canvas = LevelCanvas<Level2.GameUIController>();
        Transform tools = Obj("tools", canvas.transform, 6f, 0f).transform;
        string[] names = { "GlueTool", "ShaveFoamTool", "EyeWaterTool", "OilTool", "PowderTool", "WaterTool", "StirSpoonTool", "BowlPourTool" };
        // Tools stack down from y = 3.5, one unit apart: GlueTool at 3.5 and BowlPourTool, index
        // 7, at -3.5.
        for (int i = 0; i < names.Length; i++) Tool(names[i], tools, 0f, 3.5f - i);
        DisplaySpriteFrames spoon = Obj<DisplaySpriteFrames>("spoon", tools.Find("StirSpoonTool"));
        spoon.gameObject.AddComponent<SpriteRenderer>();
        // The spoon has two frames, spoon and spoon_stir.
        spoon.displaySpriteList = new[] { new Sprite { name = "spoon" }, new Sprite { name = "spoon_stir" } };
        Transform colors = Obj("colors", canvas.transform, 0f, -4f).transform;
        for (int i = 1; i <= 7; i++)
        {
            // Colour tool i sits in holder color{i} at x = (i - 4) * 1.2, so color1 is at -3.6,
            // color4 at 0 and color7 at 3.6. The tools are named 1ColorTool to 7ColorTool.
            GameObject color = Tool(i + "ColorTool", Obj("color" + i, colors, (i - 4) * 1.2f).transform, 0f, 0f);
            color.AddComponent<UIToolCompleteCheck>();
            // Each colour tool's pour particle starts inactive.
            Obj<ParticleSystem>("pour", color.transform).gameObject.SetActive(false);
        }
        PageParticles();
        page.uiController = canvas.GetComponent<Level2.GameUIController>();
        page.gameViewController = game;
    }
}
