using System;
using System.IO;
using System.Linq;
using SFB;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The title's jobs as a player runs them from the start's TitleScene: keys and the layout's buttons.</summary>
[Collection("Engine")]
public class TitleTests : ProgramTest
{
    public override void Dispose()
    {
        base.Dispose();
        // The profile shared by the saves is read again from the next test's folder.
        typeof(CommonStore).GetField("data", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        StandaloneFileBrowser.OpenPaths = null;
        AudioListener.volume = 1f;
    }

    /// <summary>Presses the keys, one at a time as the start takes them, then frames until the condition holds.</summary>
    static bool Play(Program program, Func<bool> done, params string[] keys)
    {
        foreach (var k in keys) program.Press(k);
        for (var frame = 0; frame < 3000; frame++)
        {
            if (program.KeysTaken && done()) return true;
            program.Frame();
        }
        return false;
    }

    Program Title()
    {
        var program = new Program(folder);
        program.Load("TitleScene");
        return program;
    }

    static T Shown<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().First();

    [Fact]
    public void NewGameRefusesAnEmptyTeamNameThenMakesTheCareer()
    {
        var program = Title();
        // The menu's first button; Y on the panel with no team name is refused. No save yet: no New Game+ button.
        Assert.True(Play(program, () => FocusStack.Top?.name == "NewGamePanel", "Down", "A", "Y"));
        Assert.Null(GameObject.Find("NewGamePlus"));

        Assert.True(Play(program, () => SceneManager.GetActiveScene().name == "InGameScene", "NewGamePanel.TeamName=Mine", "NewGamePanel.CoachName=Ann", "Y"));
        // A first career: no New Game+ options.
        Assert.Equal("Mine", Store.Global.Get<TeamInfo>(0).NameKey);
        Assert.Null(Store.Global.Get<GamePlusData>(0));
    }

    [Fact]
    public void SettingsChosenInTheTitlesWindowAreKeptAfterARestart()
    {
        var program = Title();
        // Menu opens the window on the language's left arrow: the right arrow, then the master volume's left one, then
        // the window size's left arrow (past the volume rows and their sliders).
        Assert.True(Play(program, () => FileHandler.GetPrefsInt("Resolution", 2) == 1, "Menu", "Right", "A", "Down", "Down", "A",
            "Down", "Down", "Down", "Down", "Down", "A"));
        Assert.Equal(("ko", 49f, 1600), (FileHandler.GetPrefsString("Language", ""), FileHandler.GetPrefsFloat("MasterVolume", 0), Screen.width));
        EngineHost.Reset();
        Screen.SetResolution(1920, 1080, true);
        program = Title();
        Assert.Equal(1600, Screen.width);
        Assert.True(Play(program, () => FocusStack.Top?.name == "Setting", "Menu", "."));
        Assert.Equal("setting.lang_type.ko", Shown<LanguageButton>().Option.Key);
        Assert.Equal(49f, Shown<AudioButton>().Slider.value);
        Assert.Equal("1600x900", Shown<ResolutionOption>().NowOption.text);
        Screen.SetResolution(1920, 1080, true);
        AudioListener.volume = 1f;
    }

    static void Career(Program program, string slot, string team)
    {
        Store.Global = new Store(program.Config, slot, false);
        GameData.CreateNewGame(new TeamInfo { NameKey = team, Symbol = 3 }, "Coach", 1, program.Config, program.Config.Hair);
    }

    [Fact]
    public void TheLoadWindowListsTheSavesAndLoadsTheOneChosen()
    {
        var program = new Program(folder);
        Career(program, "slot_1.tfm", "One");
        Career(program, "slot_2.tfm", "Two");
        program.Load("TitleScene");
        // New Game+ shows now that saves exist: the third button opens the list, newest first. X turns to deleting,
        // and the question it asks is answered no; X again, and the second save loads.
        Assert.True(Play(program, () => FocusStack.Top?.name == "Modal", "Down", "Down", "Down", "A", "X", "A"));
        Assert.True(Play(program, () => SceneManager.GetActiveScene().name == "InGameScene", "Modal.No", "X", "Down", "A"));
        Assert.True(File.Exists(Path.Combine(folder, "slot_2.tfm")));
        Assert.Equal("One", Store.Global.Get<TeamInfo>(0).NameKey);
        Assert.Equal("slot_1.tfm", FileHandler.GetPrefsString("RecentPlaying", ""));
    }

    [Fact]
    public void TheAutosaveHidesItsDeleteButtonInTheLoadAndSaveWindows()
    {
        var program = new Program(folder);
        Career(program, "recent.tfm", "Auto");
        program.Load("TitleScene");
        // In delete mode the autosave's button hides: A on it does nothing, nor does the save window's word for it.
        Assert.True(Play(program, () => FocusStack.Top?.name == "LoadUI", "Down", "Down", "Down", "A", "X", "Down", "A", "Modal.Yes"));
        Assert.True(Play(program, () => SceneManager.GetActiveScene().name == "InGameScene" && FocusStack.Top?.name == "NewsPanel", "X", "A"));
        Assert.True(Play(program, () => FocusStack.Top?.name == "SaveUI", "B", "SaveUI.Open", "X", "SaveSlot.Click", "Modal.Yes"));
        Assert.True(File.Exists(Path.Combine(folder, "recent.tfm")));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NewGamePlusOptionsChosenOnItsRowsLandInTheCareer()
    {
        var program = new Program(folder);
        Career(program, "slot_1.tfm", "One");
        program.Load("TitleScene");
        // The second button (shown once a save exists); Down walks the rows' options from the first: the three player
        // counts, then the difficulties, the second of which (Hard) A chooses. Y goes on to the panel's own new game.
        Assert.True(Play(program, () => FocusStack.Top?.name == "NewGamePlusGame", "Down", "Down", "A", "Down", "Down", "Down", "Down", "A", "Y"));
        Assert.True(Play(program, () => SceneManager.GetActiveScene().name == "InGameScene", "NewGamePanel.TeamName=Plus", "NewGamePanel.CoachName=Cy", "Y"));
        var plus = Store.Global.Get<GamePlusData>(0);
        Assert.Equal("Plus", Store.Global.Get<TeamInfo>(0).NameKey);
        Assert.Equal((GameDifficulty.Hard, PatchIntensity.Normal, 30), (plus.Difficulty, plus.Intensity, plus.BanpickTime));
    }

    byte[] Png(string name, byte shade)
    {
        var texture = new Texture2D(2, 2);
        texture.SetPixel(0, 0, new Color(shade / 255f, 0, 0, 1));
        File.WriteAllBytes(Path.Combine(folder, name), texture.EncodeToPNG());
        return File.ReadAllBytes(Path.Combine(folder, name));
    }

    [Fact]
    public void TheProfilesFirstCellImportsLogosThatItsCellsThenChoose()
    {
        var program = Title();
        Png("first.png", 10);
        var second = Png("second.png", 200);
        // A cancelled dialog imports nothing; then two files are picked, and the cell after the import holds the newest.
        StandaloneFileBrowser.OpenPaths = new string[0];
        Assert.True(Play(program, () => FocusStack.Top?.name == "ProfilePanel", "MultiplayerButtons.Open", "ProfilePanel.Open", "NewGameSymbolSelector.Select"));
        Assert.Empty(CommonStore.Data.CustomLogos);
        StandaloneFileBrowser.OpenPaths = new[] { Path.Combine(folder, "first.png"), Path.Combine(folder, "second.png") };
        Assert.True(Play(program, () => FocusStack.Top?.name == "MultiplayerButtons", "NewGameSymbolSelector.Select", "Right", "A",
            "NewGameHairSelector.Select", "Right", "A", "ProfilePanel.TeamName=Logos", "ProfilePanel.CoachName=Ann", "Y"));
        Assert.Equal(2, CommonStore.Data.CustomLogos.Count);
        Assert.Equal(second, CommonStore.Data.TeamLogo.RawData);
        Assert.Equal(1, CommonStore.Data.CoachHair);
        Assert.True(File.Exists(Path.Combine(folder, "common")));
    }

    [Fact]
    public void ARenamedAITeamKeepsItsNewNameInACareer()
    {
        var program = Title();
        // The menu's fourth button (no New Game+ yet) opens the teams, the first selected; the amateur league's second
        // team opens its window.
        // An empty name is refused.
        Assert.True(Play(program, () => FocusStack.Top?.name == "ChangeTeamInfoPopup", "Down", "Down", "Down", "Down", "A", "Right", "A",
            "ChangeTeamInfoPopup.TeamNameInput=", "Y"));
        Assert.True(Play(program, () => FocusStack.Top?.name == "TeamListPopup", "ChangeTeamInfoPopup.TeamNameInput=Rivals", "Y"));
        Assert.True(Play(program, () => SceneManager.GetActiveScene().name == "InGameScene",
            "B", "NewGamePanel.Open", "NewGamePanel.TeamName=Mine", "NewGamePanel.CoachName=Ann", "Y"));
        Assert.Equal("Rivals", Store.Global.GetAll<TeamInfo>().Single(t => t.Symbol == 2).Name);
    }

    [Fact]
    public void XOpensTheCreditsFromTheMenuAndTheyCloseOnceScrolledPast()
    {
        var program = Title();
        // In the settings X does nothing; back on the menu it opens the credits.
        Assert.True(Play(program, () => FocusStack.Top?.name == "Setting", "Menu", "X"));
        Assert.True(Play(program, () => FocusStack.Top?.name == "Credit", "B", "X"));
        var credit = FocusStack.Top.gameObject;
        Assert.True(Play(program, () => FocusStack.Top?.name == "Buttons"));
        Assert.False(credit.activeSelf);
    }
}
