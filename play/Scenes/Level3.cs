/*
 * Builds Level3 in two views. The first holds the main armature with target slots for glue, water,
 * activator and two mixes. The second is placed 7.68 to the right and holds a pour bowl, six small
 * bowls and a colour box with a lid. ParticleGroup and SmallBowl are helpers, and s_BoxColors sets
 * the order of the box slots, the lid sprites and the colour-slime sprites alike. The canvas adds
 * seven tools, six pour-colour tools under their own parent and a hidden colour chooser, and then
 * the page manager gets its UI controller and view.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Index i places box slot box_{colour} at x = (i - 1.5) * 0.5, so red is at -0.75 and blue at
    /// 0.75.
    /// </summary>
    static readonly string[] s_BoxColors = { "red", "yellow", "green", "blue" };

    static Transform ParticleGroup(string name, Transform parent)
    {
        Transform group = Obj(name, parent).transform;
        // Each group gets two particle systems named after it, for example boxHit0 and boxHit1.
        for (int i = 0; i < 2; i++) Obj<ParticleSystem>(name + i, group);
        return group;
    }

    /// <summary>A small bowl: slot bowl2_white with the small slime target, slot bowl2_color with
    /// six colour displays and, under a point, the pour target (with its colour display) and the
    /// bowl's touch.</summary>
    static void SmallBowl(Transform parent, int index)
    {
        // Index runs 1 to 6 and x = (index - 3.5) * 1.5, so bowl1 is at -3.75 and bowl6 at 3.75,
        // the same spacing as the pour-colour tools.
        Armature bowl = Armature("bowl" + index, parent, (index - 3.5f) * 1.5f, 0f);
        TargetSlot(bowl, "bowl2_white", "SmallSlimeTarget", 0f, 0f).color = Color.clear;
        Transform point = Obj("colorPoint", Slot(bowl, "bowl2_color", 6).transform).transform;
        // The pour target's colour display is transparent and starts with six empty sprite
        // entries, one per display of bowl2_color.
        DisplaySpriteFrames display = Obj<DisplaySpriteFrames>("smallColor", Collider("PourColorTarget", point).transform);
        display.gameObject.AddComponent<SpriteRenderer>().color = Color.clear;
        display.displaySpriteList = new Sprite[6];
        // Each touch carries its bowl's index in its name, so a tap on bowlTouch3 finds one
        // object; its Arrow starts inactive.
        SpriteTouch touch = Obj<SpriteTouch>("bowlTouch" + index, point);
        touch.gameObject.AddComponent<SpriteRenderer>();
        touch.gameObject.AddComponent<CircleCollider2D>();
        Obj("Arrow", touch.transform).SetActive(false);
    }

    static void Level3()
    {
        Level3.LevelPageManager page = Obj<Level3.LevelPageManager>("PageManager");
        Level3.GameViewController game = GameView<Level3.GameViewController>();
        GameObject view = game.gameObject;
        game.bg = Obj("bg", view.transform).transform;
        game.firstView = Obj("firstView", view.transform).transform;
        Armature main = game.mainArmature = Armature("mainArmature", game.firstView);
        Obj<ParticleSystem>("mixParticle", main.transform);
        TargetSlot(main, "glue_in", "GlueTarget", 0f, 0f);
        TargetSlot(main, "water", "WaterTarget", 0f, 0f);
        // The two mix slots get three displays each and, like the slime slot, are made
        // transparent.
        TargetSlot(main, "mix1", "Mix1Target", 0f, 0f, 3).color = Color.clear;
        TargetSlot(main, "activator_in", "ActivatorTarget", 0f, 0f);
        TargetSlot(main, "mix2", "Mix2Target", 0f, 0f, 3).color = Color.clear;
        Slot(main, "slime", 1).color = Color.clear;

        // The second view sits 7.68 units to the right of the first.
        game.secondView = Obj("secondView", view.transform, 7.68f, 0f).transform;
        Obj("white", Obj("PourBowl", game.secondView, 5f, 2f).transform);
        game.smallBowlsParent = Obj("smallBowls", game.secondView, 0f, -1f).transform;
        for (int i = 1; i <= 6; i++) SmallBowl(game.smallBowlsParent, i);
        Armature box = Armature("box", game.secondView, 0f, -3f);
        TargetSlot(box, "box_base", "BoxClickTarget", 0f, 0f);
        for (int i = 0; i < s_BoxColors.Length; i++) Slot(box, "box_" + s_BoxColors[i], 1, (i - 1.5f) * 0.5f, 0f).color = Color.clear;
        Slot lid = Slot(box, "box_lid", 1);
        lid.color = Color.clear;
        SpriteTouch lidTouch = Obj<SpriteTouch>("boxLid", lid.transform);
        lidTouch.gameObject.AddComponent<CircleCollider2D>();
        // Lid sprites lid_red to lid_blue sit under the lid touch and start transparent.
        foreach (string color in s_BoxColors) Sprite("lid_" + color, lidTouch.transform).color = Color.clear;

        game.pourWaveMat = new Material { name = "pourWave" };
        game.hitParticle = Obj<ParticleSystem>("hitParticle", view.transform);
        game.hit2Particle = Obj<ParticleSystem>("hit2Particle", view.transform);
        game.randomBoxHitParticleParent = ParticleGroup("boxHit", view.transform);
        game.randomSmallbowlHitParticleParent = ParticleGroup("smallBowlHit", view.transform);

        GameObject canvas = LevelCanvas<Level3.GameUIController>();
        Level3.GameUIController ui = canvas.GetComponent<Level3.GameUIController>();
        Transform tools = Obj("tools", canvas.transform, 6f, 0f).transform;
        string[] names = { "ClearGlueTool", "WaterTool", "StirSpoon1Tool", "ActivatorTool", "StirSpoon2Tool", "SmallSlimeTool", "ColorSlimeTool" };
        for (int i = 0; i < names.Length; i++) Tool(names[i], tools, 0f, 3f - i);
        foreach (string spoon in new[] { "StirSpoon1Tool", "StirSpoon2Tool" })
        {
            DisplaySpriteFrames frames = Obj<DisplaySpriteFrames>("spoon", tools.Find(spoon));
            frames.gameObject.AddComponent<SpriteRenderer>();
            frames.displaySpriteList = new[] { new Sprite { name = "spoon" }, new Sprite { name = "spoon_stir" } };
        }
        // This is the armature that Tool created for ColorSlimeTool.
        Armature colorSlime = tools.Find("ColorSlimeTool").GetComponentInChildren<Armature>();
        // The slot is created with no displays, then gets the sprites x_red to x_blue under it,
        // and displayIndex is set to 0 only after they exist.
        Slot colorSlot = Slot(colorSlime, "bow2l_color", 0);
        foreach (string color in s_BoxColors) Sprite("x_" + color, colorSlot.transform);
        colorSlot.displayIndex = 0;
        // pourColors is a bare RectTransform object; SetParent with false keeps its local values,
        // and it is then placed at y = 3.5.
        ui.pourColorsParent = (RectTransform)new GameObject("pourColors", typeof(RectTransform)).transform;
        ui.pourColorsParent.SetParent(canvas.transform, false);
        ui.pourColorsParent.localPosition = new Vector3(0f, 3.5f, 0f);
        for (int i = 1; i <= 6; i++)
        {
            // Pour tools 1PourColorTool to 6PourColorTool share the small bowls' x spacing, and
            // their pour particles stay active, unlike those in Level2.
            GameObject tool = Tool(i + "PourColorTool", Obj("pourColor" + i, ui.pourColorsParent, (i - 3.5f) * 1.5f).transform, 0f, 0f);
            Obj<ParticleSystem>("pour", tool.transform);
        }
        ui.chooseColorUI = (RectTransform)new GameObject("chooseColorUI", typeof(RectTransform)).transform;
        ui.chooseColorUI.SetParent(canvas.transform, false);
        // The chooser holds a 100 by 100 BG and starts inactive.
        Prefabs.UI("BG", ui.chooseColorUI, 100f, 100f);
        ui.chooseColorUI.gameObject.SetActive(false);
        PageParticles();
        page.uiController = ui;
        page.gameViewController = game;
    }
}
