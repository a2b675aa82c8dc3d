using System;
using Nirvana;
using UnityEngine;

/// <summary>
/// Does the host's part: builds one scene in code, runs frames on the engine stand-in, opens the
/// diagnostics bench with its hot key, shows its Log page and prints what the bench drew.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // As a game's start-up would.
        LogSystem.AddAppender(new LogUnity());

        // The scene: the diagnostics system, whose hotspot answers F1 (set as scene data would).
        GameObject diagnostics = new GameObject("Diagnostics");
        DiagnosticsSystem system = diagnostics.AddComponent<DiagnosticsSystem>();
        Host.Set(Host.Get(system, "hotspot"), "hotKeys", new[] { KeyCode.F1 });

        Nirvana.Logger logger = LogSystem.GetLogger("Example");
        logger.LogInfo("Loaded {0} levels", 3);
        logger.LogWarning("Texture {0} is not compressed", "grass");
        logger.LogError("Lost the connection to {0}", "the server");

        for (int i = 0; i < 30; i++)
            Host.RunFrame(1f / 30f);

        Host.PressKey(KeyCode.F1);
        Host.RunFrame(1f / 30f);
        Host.Click("Log");
        Host.RunFrame(1f / 30f);

        Console.WriteLine("---- the screen ----");
        foreach (string text in Host.Transcript)
            Console.WriteLine(text);
    }
}
