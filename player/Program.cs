using System;
using UnityEngine;

// The start: boots the game's scene, runs its frames and passes the typed lines to it.
public static class Program {
    public static int Main(string[] args) {
        if (args.Length > 0 && args[0] == "editor") EditorScene.Build(); else GameScene.Boot();
        Play.Wait(3.5f);
        Console.Write(Play.Look());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Play.Run(line)) break;
        }
        Play.Quit();
        return 0;
    }
}
