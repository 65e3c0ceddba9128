// What the start does for a user: finds scene objects by name or path, taps and drags the
// pointer, calls methods and sets fields on the scene components a caller or the inspector
// would reach, shows a popup, prints the tree. It reaches scene objects only.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>Runs one command of the start (see Program). While a level waits behind its scene
    /// lock, only the pointer, wait and tree commands run, so nothing but a purchase passes it.</summary>
    public static void Command(params string[] w)
    {
        if ((w[0] == "call" || w[0] == "set" || w[0] == "popup") && UnityEngine.Object.FindObjectOfType<ScenLockedController>())
            throw new InvalidOperationException("the level is locked");
        switch (w[0])
        {
            case "wait": Engine.Run(float.Parse(w[1])); break;
            case "tap": Tap(Position(w[1])); break;
            case "drag": Drag(Position(w[1]), Position(w[2]), w.Length > 3 ? float.Parse(w[3]) : 0f); break;
            case "call":
                object result = Call(w[1], w[2], w[3], w.Skip(4).ToArray());
                if (result != null) Console.WriteLine("=> " + result);
                break;
            case "set": Set(w[1], w[2], w[3], w[4]); break;
            case "popup": Popup(w[1], w[2]); break;
            case "tree": Tree(w.Length > 1 ? Find(w[1]).transform : null); break;
            default: Console.WriteLine("error: unknown command " + w[0]); break;
        }
    }

    /// <summary>An object by name or path, active ones first.</summary>
    public static GameObject Find(string nameOrPath)
    {
        GameObject found = GameObject.Find(nameOrPath);
        if (found) return found;
        string[] parts = nameOrPath.Split('/');
        found = Engine.SceneObjects().FirstOrDefault(go => go.name == parts[parts.Length - 1] && PathMatches(go.transform, parts));
        if (!found) throw new ArgumentException("no object named " + nameOrPath);
        return found;
    }

    static bool PathMatches(Transform t, string[] parts)
    {
        for (int i = parts.Length - 2; i >= 0; i--)
        {
            t = t.parent;
            if (t == null || t.name != parts[i]) return false;
        }
        return true;
    }

    /// <summary>Where an object (name or path) is, or the point "x,y" itself.</summary>
    public static Vector3 Position(string nameOrPath)
    {
        string[] xy = nameOrPath.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y)) return new Vector3(x, y, 0f);
        return Find(nameOrPath).transform.position;
    }

    public static void Tap(Vector3 position)
    {
        Input.SetPointer(position, true);
        Engine.Step();
        Input.SetPointer(position, false);
        Engine.Step();
    }

    /// <summary>Presses at from, moves to to over ten frames, holds there hold seconds, releases.</summary>
    public static void Drag(Vector3 from, Vector3 to, float hold = 0f)
    {
        Input.SetPointer(from, true);
        Engine.Step();
        for (int i = 1; i <= 10; i++)
        {
            Input.SetPointer(Vector3.LerpUnclamped(from, to, i / 10f), true);
            Engine.Step();
        }
        Engine.Run(hold);
        Input.SetPointer(to, false);
        Engine.Step();
    }

    static Component Component(string objectName, string typeName)
    {
        Component c = Find(objectName).GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == typeName || x.GetType().FullName == typeName);
        if (!c) throw new ArgumentException(objectName + " has no " + typeName);
        return c;
    }

    static object Convert(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(GameObject)) return Find(text);
        if (typeof(Component).IsAssignableFrom(type)) return Find(text).GetComponent(type);
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The components whose own public members call and set reach, as their callers or
    /// the editor's inspector would: Level4's interaction hands and input manager, the edit-mode
    /// helpers, the stories and the ad network. Property reads reach any component.</summary>
    static readonly Type[] s_Reachable =
    {
        typeof(SlimeSquish), typeof(SlimePress), typeof(SlimeSticky), typeof(SpriteLayerInputManager),
        typeof(ImageLoadSetting), typeof(SlimeTransfer), typeof(LevelStoryBase), typeof(Plugins.AdsPlugin),
    };

    static void Reach(MemberInfo member)
    {
        bool read = member is MethodInfo m && m.IsSpecialName && m.Name.StartsWith("get_");
        if (!read && !s_Reachable.Any(t => t.IsAssignableFrom(member.DeclaringType)))
            throw new InvalidOperationException("the start does not reach " + member.DeclaringType.Name + "." + member.Name);
    }

    public static object Call(string objectName, string typeName, string methodName, string[] args)
    {
        Component c = Component(objectName, typeName);
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == methodName && !x.IsGenericMethodDefinition && x.GetParameters().Length == args.Length);
        if (m == null) throw new ArgumentException(typeName + " has no public " + methodName + " taking " + args.Length + " arguments");
        Reach(m);
        object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result = m.Invoke(c, values);
        if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
        return result;
    }

    public static void Set(string objectName, string typeName, string memberName, string value)
    {
        Component c = Component(objectName, typeName);
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
        FieldInfo f = c.GetType().GetField(memberName, flags);
        if (f != null) { Reach(f); f.SetValue(c, Convert(value, f.FieldType)); return; }
        MethodInfo setter = c.GetType().GetProperty(memberName, flags)?.GetSetMethod();
        if (setter == null) throw new ArgumentException(typeName + " has no public " + memberName);
        Reach(setter);
        setter.Invoke(c, new[] { Convert(value, setter.GetParameters()[0].ParameterType) });
    }

    /// <summary>Shows a popup by its type and prefab name, as BasePopUp.Show does for the game.</summary>
    public static void Popup(string typeName, string prefabName)
    {
        Type type = typeof(BasePopUp).Assembly.GetTypes().First(t => t.Name == typeName && typeof(BasePopUp).IsAssignableFrom(t));
        typeof(BasePopUp).GetMethod("Show").MakeGenericMethod(type).Invoke(null, new object[] { prefabName, null });
    }

    public static void Tree(Transform root)
    {
        if (root != null) { Print(root, 0); return; }
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.transform.parent == null)) Print(go.transform, 0);
    }

    static void Print(Transform t, int depth)
    {
        string comps = string.Join(",", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
        Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " " + t.position + (comps.Length > 0 ? " [" + comps + "]" : ""));
        foreach (Transform child in t) Print(child, depth + 1);
    }
}
