using System;
using System.IO;
using UnityEngine;

// A first run of the game for a test: its own save file, the plug-ins' memory cleared, the scene booted as the player boots it.
public static class Fresh {
    public static void Boot(string prefs = null) {
        Engine.PrefsPath = prefs ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid() + ".json");
        PluginStubs.Reset();
        GameScene.Boot();
        Play.Wait(3.5f);
    }

    public static void MainMenu() {
        Boot();
        Play.Tap("Title");
        Play.Wait(1);
    }
}
