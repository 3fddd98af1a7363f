using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// A first run of the game for a test: its own save file, the plug-ins' memory cleared, the scene booted as the player boots it.
public static class Fresh {
    public static void Boot(string prefs = null) {
        Engine.PrefsPath = prefs ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid() + ".json");
        PluginStubs.Reset();
        UnityEngine.Random.seed = 1;  // the same game each run of the tests
        GameScene.Boot();
        Play.Wait(3.5f);
    }

    public static void MainMenu() {
        Boot();
        Play.Tap("Title");
        Play.Wait(1);
    }

    // the game server stand-in on REST.host's port (GameServerAddress); with adSettings, a copy of it serving those
    public static Process Server(string adSettings = null, [CallerFilePath] string source = null) {
        var project = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(source)), "stubs/GameServer");
        var bin = Path.Combine(project, "bin/Debug/net10.0");
        if (!File.Exists(Path.Combine(bin, "GameServer.dll"))) Process.Start("dotnet", "build \"" + project + "\"").WaitForExit();
        if (adSettings != null) {
            var copy = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid());
            Directory.CreateDirectory(copy);
            foreach (var f in Directory.GetFiles(bin)) File.Copy(f, Path.Combine(copy, Path.GetFileName(f)));
            File.WriteAllText(Path.Combine(copy, "adsettings.json"), adSettings);
            bin = copy;
        }
        var server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(bin, "GameServer.dll") + "\" " + new Uri(REST.host).Port) { RedirectStandardOutput = true });
        Assert.StartsWith("GameServer listening", server.StandardOutput.ReadLine());
        return server;
    }
}

// REST.host is read once per process: point it, before any test sends, at a free port of this machine where the server
// tests start the server stand-in (unless GAME_SERVER is already set).
static class GameServerAddress {
    [ModuleInitializer]
    internal static void Init() {
        if (Environment.GetEnvironmentVariable("GAME_SERVER") != null) return;
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
    }
}
