// The start: registers a builder per scene, loads the named scene (MapPage by default) and runs
// it on the engine stand-in's fixed-step clock, driven by commands read from standard input:
//   wait S | tap NAME | drag NAME TARGET [HOLD_S] | call NAME COMPONENT METHOD [ARGS]
//   set NAME COMPONENT FIELD VALUE | popup TYPE PREFAB | tree [NAME] | quit
// NAME is an object name or path. For Level4 the next arguments set RoleManager, as the scene
// before it would: `Level4 Click2 3`.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        Scenes.RegisterAll();
        string scene = args.Length > 0 ? args[0] : "MapPage";
        if (args.Length > 1) RoleManager.Instance.currentInteraction = Enum.Parse<RoleManager.SlimeInteraction>(args[1]);
        if (args.Length > 2) RoleManager.Instance.currentShapeIndex = int.Parse(args[2]);
        if (!Scenes.Has(scene))
        {
            Console.WriteLine("error: no scene named " + scene);
            return 1;
        }
        Engine.LoadSceneNow(scene);
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            if (words[0] == "quit") break;
            try { Command(words); }
            catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        }
        return 0;
    }

    static void Command(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.Run(float.Parse(w[1])); break;
            case "tap": Host.Tap(Host.Position(w[1])); break;
            case "drag": Host.Drag(Host.Position(w[1]), Host.Position(w[2]), w.Length > 3 ? float.Parse(w[3]) : 0f); break;
            case "call": Console.WriteLine("=> " + Host.Call(w[1], w[2], w[3], w.Skip(4).ToArray())); break;
            case "set": Host.Set(w[1], w[2], w[3], w[4]); break;
            case "popup": Host.Popup(w[1], w[2]); break;
            case "tree": Host.Tree(w.Length > 1 ? Host.Find(w[1]).transform : null); break;
            default: Console.WriteLine("error: unknown command " + w[0]); break;
        }
    }
}
