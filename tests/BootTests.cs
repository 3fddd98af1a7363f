using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests {
    // Job 1 and 2: the first run makes a save, the title goes to the main menu, quitting keeps the save, the next run reads it.
    [Fact]
    public void FirstRunThenLaterRun() {
        var prefs = Path.Combine(Path.GetTempPath(), "boot-" + System.Guid.NewGuid() + ".json");
        Engine.PrefsPath = prefs;
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.True(GameObjectHelper.Instance.isFirstRun);
        Assert.Equal(GameState.TITLE, GameObjectHelper.Instance.gameState);
        Assert.Contains("Title/Name: Title", Play.Look());

        Play.Tap("Title");
        Play.Wait(1);
        Assert.Equal(GameState.MAINMENU, GameObjectHelper.Instance.gameState);
        GameData.Instance.data.Balance = 1234;
        GameData.Instance.Save();
        Play.Quit();
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
        Assert.True(File.Exists(prefs));

        // a later start reads the file again
        var later = prefs + ".later.json";
        File.Copy(prefs, later);
        Engine.PrefsPath = later;
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.False(GameObjectHelper.Instance.isFirstRun);
        Assert.Equal(1234m, GameData.Instance.data.Balance);
        Assert.Empty(Engine.Errors);
        File.Delete(prefs);
        File.Delete(later);
    }
}
