using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// What a test that runs the game through the start has: a fresh save folder for its Program. At its end the engine
/// is reset, no Store.Global is left, the folder goes, and so do the saves the test added to the Steam stand-in's
/// cloud folder, which outlives it.
/// </summary>
public abstract class ProgramTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "program-" + Guid.NewGuid().ToString("N"));
    readonly string[] cloud = Steamworks.SteamRemoteStorage.Files.ToArray();

    public virtual void Dispose()
    {
        foreach (var file in Steamworks.SteamRemoteStorage.Files.Except(cloud).ToList()) Steamworks.SteamRemoteStorage.FileDelete(file);
        EngineHost.Reset();
        Store.Global = null;
        Directory.Delete(folder, true);
    }
}
