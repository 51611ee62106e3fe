using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start boots TitleScene as the engine would, and the demo match behind the title plays to its end.</summary>
[Collection("Engine")]
public class StartTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        Store.Global = null;
        Directory.Delete(folder, true);
    }

    [Fact]
    public void TitleSceneBootsAndPlaysADemoGameToItsEnd()
    {
        var program = new Program(folder);
        program.Load("TitleScene");
        Assert.NotNull(Store.Global);
        Assert.Equal("en", FileHandler.GetPrefsString("Language", ""));
        for (var frame = 0; frame < 20000 && program.GamesShown == 0; frame++) program.Frame();
        Assert.Equal(1, program.GamesShown);
        Assert.Empty(EngineHost.Exceptions);
    }
}
