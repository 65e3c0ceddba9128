/*
 * Builds each prefab from code. Register hands Resources a factory per name. Each factory composes
 * the shared helpers: UI for an Image-backed object, Group for an empty container, Button for a 1
 * x 1 ToolIconButton, and Layer for a screen-wide Canvas that carries the controller. It then
 * fills the controller's fields with the objects it made. Positions are local to the parent, so
 * rows of buttons are spaced by index around zero.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts load by name (Resources.Load and BasePopUp.Show), built in their
/// plainest working form with blank art and registered with Resources when the game loads.
/// Screen-wide layers are 100 x 100 units; Canvas sorting puts popups (10) above the block
/// layer (5) and the loading screen (20) above all.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// ModuleInitializer makes the runtime call Register once when this assembly loads, before
    /// other code in it runs.
    /// </summary>
    [ModuleInitializer]
    internal static void Register()
    {
        // Each entry is a factory that builds the object, not an object built in advance.
        Resources.Register("Loading", () => Layer<Loading>("Loading", 20).gameObject);
        Resources.Register("BlockLayer", () => Layer<BlockLayer>("BlockLayer", 5).gameObject);
        Resources.Register("BlockLayer2", () => Layer<BlockLayer>("BlockLayer2", 5).gameObject);
        Resources.Register("SceneLocked", SceneLocked);
        Resources.Register("PresentPopup", PresentPopup);
        Resources.Register("RateUsPopUp", RateUsPopUp);
        Resources.Register("SlimeInteractionFluffyChoosePopup", () => InteractionPopup("SlimeInteractionFluffyChoosePopup"));
        Resources.Register("SlimeInteractionRainbowChoosePopup", () => InteractionPopup("SlimeInteractionRainbowChoosePopup"));
        Resources.Register("ChooseColorPopup", ChooseColorPopup);
        Resources.Register("JigsawSecondPopup", JigsawSecondPopup);
    }

    /// <summary>
    /// A UI object with an Image of the given size at a local position.
    /// </summary>
    public static GameObject UI(string name, Transform parent, float width, float height, float x = 0f, float y = 0f)
    {
        // Passing RectTransform to the constructor makes it the object's transform, which lets the
        // cast below succeed.
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image));
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        // With worldPositionStays false, size and position stay local values under the new parent;
        // a null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// An empty UI object that groups others, at a local position.
    /// </summary>
    static RectTransform Group(string name, Transform parent, float x = 0f, float y = 0f)
    {
        var group = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        group.SetParent(parent, false);
        group.localPosition = new Vector3(x, y, 0f);
        return group;
    }

    public static ToolIconButton Button(string name, Transform parent, float x = 0f, float y = 0f)
    {
        return UI(name, parent, 1f, 1f, x, y).AddComponent<ToolIconButton>();
    }

    static T Layer<T>(string name, int sortingOrder) where T : Component
    {
        // The object has no parent, so each layer is its own root with its own Canvas.
        GameObject go = UI(name, null, 100f, 100f);
        go.AddComponent<Canvas>().sortingOrder = sortingOrder;
        return go.AddComponent<T>();
    }

    static GameObject SceneLocked()
    {
        GameObject go = UI("SceneLocked", null, 100f, 100f);
        go.AddComponent<ScenLockedController>();
        UI("lock", go.transform, 2f, 2f);
        return go;
    }

    static GameObject PresentPopup()
    {
        PresentPopupController popup = Layer<PresentPopupController>("PresentPopup", 10);
        popup.presentsParent = Group("presents", popup.transform);
        for (int i = 0; i < 3; i++)
        {
            // x = (i - 1) * 2 gives -2, 0 and 2; PresentPopupController uses each present's
            // sibling index as its save key.
            Button("present" + i, popup.presentsParent, (i - 1) * 2f);
        }
        popup.btnClose = Button("btnClose", popup.transform, 4f, 3f);
        return popup.gameObject;
    }

    static GameObject RateUsPopUp()
    {
        RateUsPopUp popup = Layer<RateUsPopUp>("RateUsPopUp", 10);
        popup.btnRate = Button("btnRate", popup.transform, -1f, -1f);
        popup.btnClose = Button("btnClose", popup.transform, 1f, -1f);
        return popup.gameObject;
    }

    static GameObject InteractionPopup(string name)
    {
        ChooseSlimeInteractionPopupConrtoller popup = Layer<ChooseSlimeInteractionPopupConrtoller>(name, 10);
        popup.btnsParent = Group("btnsParent", popup.transform);
        for (int i = 1; i <= 7; i++)
        {
            // The buttons are named after the enum values: i = 1 gives Jiggle1 at (1 - 4) * 1.5 =
            // -4.5, up to Bubble7 at 4.5.
            Button(((RoleManager.SlimeInteraction)i).ToString(), popup.btnsParent, (i - 4) * 1.5f);
        }
        return popup.gameObject;
    }

    /// <summary>
    /// Six colours; the last two are locked until a purchase unlocks them.
    /// </summary>
    static GameObject ChooseColorPopup()
    {
        ChooseColorPopupConrtoller popup = Layer<ChooseColorPopupConrtoller>("ChooseColorPopup", 10);
        popup.btnsParent = Group("btnsParent", popup.transform);
        for (int i = 0; i < 6; i++)
        {
            // Centring on i - 2.5 puts the six buttons at -3.75, -2.25, -0.75, 0.75, 2.25 and
            // 3.75.
            ToolIconButton color = Button("color" + i, popup.btnsParent, (i - 2.5f) * 1.5f);
            if (i >= 4)
            {
                // The child is named "lock" so that ToolIconButton.Unlock can find and hide it.
                color.locked = true;
                // The lock icon takes no raycasts itself.
                UI("lock", color.transform, 0.5f, 0.5f).GetComponent<Image>().raycastTarget = false;
            }
        }
        popup.btnClose = Button("btnClose", popup.transform, 4f, 3f);
        return popup.gameObject;
    }

    /// <summary>
    /// Three pieces start together in the top area, fly to their places there, and are dragged
    /// onto the bottom points of the same name.
    /// </summary>
    static GameObject JigsawSecondPopup()
    {
        JigsawSecondPopController popup = Layer<JigsawSecondPopController>("JigsawSecondPopup", 10);
        Transform root = popup.transform;
        // topParts sits at the same offset as topPartsPoints, so a point's local position means
        // the same place in both groups, and pieces left at local zero all start at the middle of
        // the top row.
        popup.topPartsPoints = Group("topPartsPoints", root, 0f, 2f);
        popup.bottomPartsPoints = Group("bottomPartsPoints", root, 0f, -2f);
        popup.topParts = Group("topParts", root, 0f, 2f);
        for (int i = 1; i <= 3; i++)
        {
            // For i = 1, 2 and 3 this gives -2, 0 and 2 for both the top point and the bottom
            // slot.
            float x = (i - 2) * 2f;
            Group("point" + i, popup.topPartsPoints, x);
            // The slot has a CircleCollider2D but no Image, and it shares its name with its piece,
            // e.g. both are "2".
            GameObject slot = new GameObject(i.ToString(), typeof(RectTransform), typeof(CircleCollider2D));
            slot.transform.SetParent(popup.bottomPartsPoints, false);
            slot.transform.localPosition = new Vector3(x, 0f, 0f);
            GameObject piece = UI(i.ToString(), popup.topParts, 1f, 1f);
            piece.AddComponent<UGUIDrag>();
            CollisionTriggerTool tool = piece.AddComponent<CollisionTriggerTool>();
            tool.messageName = "Part";
            // Each piece gets only its own slot's collider as a target.
            tool.SetTargets(new Collider2D[] { slot.GetComponent<Collider2D>() });
        }
        popup.maskLight = UI("maskLight", root, 8f, 2f, 0f, -2f).GetComponent<Image>();
        popup.maskLight.raycastTarget = false;
        popup.maskLights = new Image[] { popup.maskLight };
        GameObject handTip = UI("handTip", root, 1f, 1f);
        handTip.GetComponent<Image>().raycastTarget = false;
        // The hand tip starts inactive.
        handTip.SetActive(false);
        popup.handTip = (RectTransform)handTip.transform;
        popup.currentText = new GameObject("currentText", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        popup.currentText.transform.SetParent(root, false);
        popup.totalText = new GameObject("totalText", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        popup.totalText.transform.SetParent(root, false);
        popup.doneImage = UI("doneImage", root, 6f, 2f, 0f, -2f).GetComponent<Image>();
        // A clear colour keeps the done image invisible at first.
        popup.doneImage.color = Color.clear;
        popup.doneImage.raycastTarget = false;
        popup.doneParticle = new GameObject("doneParticle").AddComponent<ParticleSystem>();
        popup.doneParticle.transform.SetParent(root, false);
        return popup.gameObject;
    }
}
