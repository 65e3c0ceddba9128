// The scene builders: each makes only the objects, names, tags, components and links that the
// scripts of that scene look up, with blank placeholder art.
using System;
using System.Collections.Generic;
using Bone2D;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>
    {
        { "MapPage", MapPage },
        { "Level2", Level2 },
        { "Level3", Level3 },
        { "Level4", Level4 },
        { "Level5", Level5 },
        { "Level6", Level6 },
        { "Editor", Editor },
    };

    public static void RegisterAll()
    {
        foreach (var pair in s_Builders) Engine.RegisterScene(pair.Key, pair.Value);
    }

    public static bool Has(string name) => s_Builders.ContainsKey(name);

    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static T Obj<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>A blank sprite display.</summary>
    public static SpriteRenderer Sprite(string name, Transform parent, float x = 0f, float y = 0f)
    {
        SpriteRenderer r = Obj<SpriteRenderer>(name, parent, x, y);
        r.sprite = new Sprite { name = name };
        return r;
    }

    public static CircleCollider2D Collider(string name, Transform parent, float x = 0f, float y = 0f, float radius = 0.5f)
    {
        CircleCollider2D c = Obj<CircleCollider2D>(name, parent, x, y);
        c.radius = radius;
        return c;
    }

    /// <summary>An armature with its animator and, for each slot name, a slot with one display.</summary>
    public static Armature Armature(string name, Transform parent, float x = 0f, float y = 0f, params string[] slots)
    {
        Armature armature = Obj<Armature>(name, parent, x, y);
        armature.gameObject.AddComponent<Animator>();
        foreach (string slot in slots) Slot(armature, slot, 1);
        return armature;
    }

    /// <summary>A slot under the armature's "slots" with the given number of displays.</summary>
    public static Slot Slot(Armature armature, string name, int displays, float x = 0f, float y = 0f)
    {
        Transform slots = armature.transform.Find("slots") ?? Obj("slots", armature.transform).transform;
        Slot slot = Obj<Slot>(name, slots, x, y);
        for (int i = 0; i < displays; i++) Sprite(name + "_" + i, slot.transform);
        slot.displayIndex = 0;
        return slot;
    }

    /// <summary>The level's game view with the input manager that routes world touches.</summary>
    static T GameView<T>() where T : Component
    {
        GameObject view = Obj("GameView");
        view.AddComponent<SpriteLayerInputManager>();
        return view.AddComponent<T>();
    }

    public static GameObject Canvas(int sortingOrder = 0)
    {
        var go = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)) { tag = "Canvas" };
        go.GetComponent<Canvas>().sortingOrder = sortingOrder;
        return go;
    }

    /// <summary>The particles GamePageManager finds by name.</summary>
    public static void PageParticles()
    {
        foreach (string name in new[] { "leveldone", "tooldone_fullscreen", "tool_small", "tool_big", "hit" })
            Obj<ParticleSystem>(name, null);
        GameObject random = Obj("RandomBigParticle");
        for (int i = 0; i < 3; i++) Obj<ParticleSystem>("big" + i, random.transform);
    }
}
