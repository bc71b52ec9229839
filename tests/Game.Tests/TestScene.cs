using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every test starts from: a fresh engine with the opening scenes' builders, its own
/// PlayerPrefs file, and Globals as the game starts them.
/// </summary>
public abstract class TestScene : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    /// <summary>Globals as the game starts them, taken before any test runs (the runtime runs a type initializer only once).</summary>
    static readonly (FieldInfo field, object value)[] initial = Array.ConvertAll(
        Array.FindAll(typeof(Globals).GetFields(BindingFlags.Public | BindingFlags.Static), f => !f.IsLiteral && !f.IsInitOnly),
        f => (f, f.GetValue(null)));

    protected TestScene()
    {
        Scenes.Start();
        PlayerPrefs.FilePath = prefs;
        foreach (var (f, value) in initial)
            f.SetValue(null, value is System.Collections.IList ? Activator.CreateInstance(value.GetType()) : value);
        Steamworks.SteamUserStats.Clear();
        Debug.Logged.Clear();
    }

    /// <summary>Loads a scene; Scenes.Builders says what it holds.</summary>
    protected static void Open(string scene, float seconds = 0.2f)
    {
        Host.LoadScene(scene);
        Host.Run(seconds);
    }

    protected static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
        Host.Frame();
    }

    /// <summary>Fails the test if a script's message threw during a frame (Unity would have logged it) and the test did not clear it.</summary>
    public void Dispose()
    {
        File.Delete(prefs);
        Assert.Empty(Debug.Logged);
    }
}
