// The start: registers a builder per scene, loads the named scene (MapPage by default) and runs
// it on the engine stand-in's fixed-step clock, driven by commands read from standard input:
//   wait S | tap NAME | drag NAME TARGET [HOLD_S] | call NAME COMPONENT METHOD [ARGS]
//   set NAME COMPONENT FIELD VALUE | popup TYPE PREFAB | tree [NAME] | quit
// (call and set reach only public members of the components Host names, and property reads).
// NAME is an object name or path. For Level4 the next arguments set RoleManager, as the scene
// before it would: `Level4 Click2 3`.
using System;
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
            try { Host.Command(words); }
            catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        }
        return 0;
    }
}
