using System;
using System.IO;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Ver2;
using Xunit;

/// <summary>
/// Save and load as the game does it: the save window writes the career to a new slot, the load window reads it
/// back and opens the game scene, and GameDataHandler keeps (or, on a later start, reads) that career.
/// </summary>
[Collection("Engine")]
public class SaveLoadTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "saveload-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        EngineHost.Reset();
        Store.Global = null;
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ACareerSavedToASlotLoadsBackIntoTheGameScene()
    {
        var program = new Program(folder);
        FileHandler.SetPrefsString("RecentPlaying", "slot_1.tfm");
        Store.Global = new Store(program.Config, "slot_1.tfm", false);
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = 3 }, "Coach", 1, program.Config, program.Config.Hair);
        Store.Global.Get<TodayData>(0).Gold = 4321;

        var b = new SceneBuilder(program.Loader);
        var input = b.Root("InputHandler", typeof(UnityEngine.InputSystem.PlayerInput), typeof(InputHandler));
        b.Share(input.GetComponent<InputHandler>()).Share(b.Root<EventSystem>("EventSystem"));
        b.Root<FocusStack>("FocusStack");
        var modal = b.Root("Modal", typeof(CanvasGroup), typeof(Modal)).GetComponent<Modal>();
        var save = b.Root("SaveUI", typeof(CanvasGroup), typeof(UIElement), typeof(SaveUI)).GetComponent<SaveUI>();
        var load = b.Root("LoadUI", typeof(CanvasGroup), typeof(UIElement), typeof(LoadUI)).GetComponent<LoadUI>();
        b.Activate();
        EngineHost.RunFrame();

        save.Open();
        save.NewSave();
        modal.Yes();
        var slot = FileHandler.GetFiles("slot_*.tfm").Select(Path.GetFileName).Single(p => p != "slot_1.tfm");
        Store.Global.Get<TodayData>(0).Gold = 0;

        load.Open();
        var row = load.View.Data.Select(o => o.GetComponent<LoadSlot>()).Single(s => s && RowPath(s) == slot);
        row.Click();
        Assert.Equal("InGameScene", EngineHost.TakeSceneLoadRequest());
        Assert.Equal(slot, FileHandler.GetPrefsString("RecentPlaying"));
        var loaded = Store.Global;
        Assert.Equal(4321, loaded.Get<TodayData>(0).Gold);

        // The game scene keeps the loaded career; started afresh, it reads the most recent save.
        program.Load("InGameScene");
        Assert.Same(loaded, Store.Global);
        Store.Global = null;
        var go = new GameObject("GameDataHandler");
        go.SetActive(false);
        go.AddComponent<GameDataHandler>().Config = program.Config;
        go.SetActive(true);
        Assert.Equal(4321, Store.Global.Get<TodayData>(0).Gold);
        Assert.Equal("Mine", Store.Global.Get<TeamInfo>(0).NameKey);
        Assert.Empty(EngineHost.Exceptions);
    }

    static string RowPath(LoadSlot s) => (string)typeof(LoadSlot).GetField("Path", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(s);
}
