// Replacement of the public toolkit's object pool, plus plain stand-ins of DynamicAsset (loads a
// texture file onto a material; here it records the url and logs the load) and
// Native2DLayerScaler (marks the root of the 2D layer), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static readonly Dictionary<Object, Stack<Component>> s_Pools = new Dictionary<Object, Stack<Component>>();
    static readonly Dictionary<Component, Object> s_Owner = new Dictionary<Component, Object>();

    static ObjectPool() { Engine.reset += () => { s_Pools.Clear(); s_Owner.Clear(); }; }

    /// <summary>Makes count inactive copies of the prefab ready to spawn.</summary>
    public static void CreatePool<T>(T prefab, int count) where T : Component
    {
        if (!s_Pools.TryGetValue(prefab, out Stack<Component> pool)) s_Pools[prefab] = pool = new Stack<Component>();
        for (int i = 0; i < count; i++) pool.Push(Make(prefab));
    }

    static T Make<T>(T prefab) where T : Component
    {
        T copy = Object.Instantiate(prefab);
        copy.gameObject.SetActive(false);
        s_Owner[copy] = prefab;
        return copy;
    }

    /// <summary>Takes a pooled copy (or makes one when none is free), puts it under parent and shows it.</summary>
    public static T Spawn<T>(T prefab, Transform parent) where T : Component
    {
        if (!s_Pools.TryGetValue(prefab, out Stack<Component> pool)) s_Pools[prefab] = pool = new Stack<Component>();
        T item = null;
        while (pool.Count > 0 && !item) item = (T)pool.Pop();
        if (!item) item = Make(prefab);
        item.transform.SetParent(parent, false);
        item.gameObject.SetActive(true);
        return item;
    }

    public static void Recycle<T>(T item) where T : Component
    {
        item.gameObject.SetActive(false);
        s_Pools[s_Owner[item]].Push(item);
    }
}

public class DynamicAsset : MonoBehaviour
{
    public string url;
    public Material material;
    public bool replaceMatTexture;
    public bool autoLoad;

    void Start()
    {
        if (autoLoad) Load();
    }

    /// <summary>Puts the texture at url on the material (a blank placeholder here).</summary>
    public void Load()
    {
        if (replaceMatTexture && material) material.mainTexture = new Texture { name = System.IO.Path.GetFileNameWithoutExtension(url) };
        Debug.Log("load texture: " + url);
    }
}

public class Native2DLayerScaler : MonoBehaviour { }
