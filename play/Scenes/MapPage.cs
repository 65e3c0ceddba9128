/*
 * Builds the map scene that Program loads when no scene is named: a page manager holding the map's
 * view controller and its UI controller, with the UI buttons created on the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The map: its page, view (armature, blur material, click particle) and UI with the
    /// sound toggle and the two slime buttons (Level2 first, Level3 second).</summary>
    static void MapPage()
    {
        MapPageManager page = Obj<MapPageManager>("PageManager");
        MapPageViewController view = Obj<MapPageViewController>("GameView");
        // The view object serves as its own container.
        view.container = view.transform;
        view.mainArmature = Armature("mainArmature", view.transform);
        view.blurMat = new Material { name = "blur" };
        view.clickParticle = Obj<ParticleSystem>("clickParticle", view.transform);
        GameObject canvas = Canvas();
        MapUIController ui = canvas.AddComponent<MapUIController>();
        ui.btnHome = (RectTransform)Prefabs.UI("btnHome", canvas.transform, 1f, 1f, -4f, 4f).transform;
        ui.btnStore = (RectTransform)Prefabs.UI("btnStore", canvas.transform, 1f, 1f, 4f, 4f).transform;
        ui.btnSound = Prefabs.UI("btnSound", canvas.transform, 1f, 1f, 2.5f, 4f).AddComponent<Toggle>();
        ui.chooseBtnParent = Obj("chooseBtnParent", canvas.transform).transform;
        // The two slime buttons sit under chooseBtnParent at x = -2 and x = 2.
        Prefabs.Button("fluffySlime", ui.chooseBtnParent, -2f);
        Prefabs.Button("rainbowSlime", ui.chooseBtnParent, 2f);
        page.viewController = view;
        page.uiController = ui;
    }
}
