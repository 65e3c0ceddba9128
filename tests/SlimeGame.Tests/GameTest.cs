using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine with the start's scene builders registered.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.echo = false;
        Engine.Reset();
        Scenes.RegisterAll();
    }

    protected static void Load(string scene)
    {
        Engine.LoadSceneNow(scene);
        Engine.Step();
    }

    /// <summary>Runs commands of the start, one a line ("wait 2", "drag A B", ...).</summary>
    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Command(line.Split(' '));
    }

    protected static void Tap(string name) => Host.Tap(Host.Position(name));

    protected static void Drag(string name, string target, float hold = 0f) => Host.Drag(Host.Position(name), Host.Position(target), hold);

    protected static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

    protected static bool Logged(string line) => Engine.log.Contains(line);

    protected static int Count(string line) => Engine.log.Count(l => l == line);

    /// <summary>Index of the first log line starting with text, or -1.</summary>
    protected static int Index(string text) => Engine.log.FindIndex(l => l.StartsWith(text));

    protected static void NoErrors() => Assert.Empty(Engine.errors);
}
