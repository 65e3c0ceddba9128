/*
 * Builds the edit-mode scene: a map with three armatures whose materials and texture names differ,
 * an ImageLoadSetting set to auto-load, two SlimeTransfer components that share one fully built
 * source rig, and three food objects. Rig is the shared helper. It creates an armature with a row
 * of bones, can fit each bone with a renderer, body, collider and two joints whose values grow
 * with the bone index, and names the sprites of its slime slot's displays. ImageLoadSetting and
 * SlimeTransfer are among the types whose public members Host's call and set reach.
 */
using Bone2D;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A slime rig: root bones with renderer, body, collider and joints, and slots/slime.</summary>
    static Armature Rig(string name, int bones, bool withParts)
    {
        Armature rig = Armature(name, null);
        Transform root = Obj("root", rig.transform).transform;
        for (int i = 0; i < bones; i++)
        {
            // Bone i is placed at x = i, so b0, b1 and b2 sit one unit apart under root.
            GameObject bone = Obj("b" + i, root, i, 0f);
            if (!withParts) continue;
            // Values rise with the index: bone 2 gets sorting order 2, mass 4, collider radius 0.4
            // and spring distance 2.5, while every distance joint keeps 0.25.
            SpriteRenderer r = bone.AddComponent<SpriteRenderer>();
            r.sprite = new Sprite { name = name + "_bone" + i };
            r.sortingOrder = i;
            bone.AddComponent<Rigidbody2D>().mass = 2f + i;
            bone.AddComponent<CircleCollider2D>().radius = 0.2f + i * 0.1f;
            bone.AddComponent<SpringJoint2D>().distance = 0.5f + i;
            bone.AddComponent<DistanceJoint2D>().distance = 0.25f;
        }
        foreach (SpriteRenderer display in Slot(rig, "slime", 2).GetComponentsInChildren<SpriteRenderer>(true))
            display.sprite = new Sprite { name = name + "_" + display.name };
        return rig;
    }

    static void Editor()
    {
        GameObject map = Obj("map");
        map.AddComponent<Native2DLayerScaler>();
        for (int i = 0; i < 3; i++)
        {
            Armature armature = Armature("armature" + i, map.transform);
            // Only armature2 gets two materials, and both are named mat2 with texture atlas2;
            // armature1's texture name alone ends in .png.
            int materials = i == 2 ? 2 : 1;
            armature.textureFrames.materials = new Material[materials];
            for (int m = 0; m < materials; m++)
                armature.textureFrames.materials[m] = new Material { name = "mat" + i, mainTexture = new Texture { name = i == 1 ? "atlas1.png" : "atlas" + i } };
        }
        map.transform.Find("armature0").gameObject.AddComponent<DynamicAsset>().url = "old";
        Obj<ImageLoadSetting>("ImageLoadSetting").autoLoad = true;

        SlimeTransfer transfer = Obj<SlimeTransfer>("SlimeTransfer");
        transfer.source = Rig("sourceRig", 3, true);
        transfer.target = Rig("targetRig", 3, false);
        // The odd transfer reuses the first transfer's three-bone source but targets a two-bone
        // rig, so its source and target bone counts differ.
        SlimeTransfer odd = Obj<SlimeTransfer>("SlimeTransferOdd");
        odd.source = transfer.source;
        odd.target = Rig("oddRig", 2, false);

        Transform foods = Obj("foods").transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject food = Obj("food" + i, foods);
            // All three food armatures share one name, so only a path such as
            // foods/food1/foodArmature picks out a single one through Host.Find.
            Armature armature = Armature("foodArmature", food.transform);
            Slot(armature, "color", 3);
            Slot(armature, "topping", 2);
            food.AddComponent<SlimeFoodColor>();
        }
    }
}
