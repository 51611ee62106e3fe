using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What every scene of the game has before its own objects: the engine over a fresh data folder, the shipped
/// data, and the I18n object. No Store.Global until a test makes one.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly DataLoader loader = new DataLoader();
    protected readonly Config config;
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        EngineHost.Reset();
        Directory.CreateDirectory(folder);
        EngineHost.Configure(folder, folder);
        config = loader.LoadConfig();
        var go = new GameObject("I18n") { tag = "I18n" };
        go.SetActive(false);
        go.AddComponent<I18n>().Json = loader.Load<TextAsset>("I18n.json");
        go.SetActive(true);
        Store.Global = null;
    }

    /// <summary>A scene object whose fields are set before it wakes, as the scene file does.</summary>
    protected static T Make<T>(Action<T> set = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.SetActive(false);
        if (parent) go.transform.SetParent(parent, false);
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Store.Global = null;
        Directory.Delete(folder, true);
    }
}
