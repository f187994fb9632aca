/*
 * Sets up and tears down one isolated game run for the xunit tests. Each run resets the engine,
 * clears the shared page data, points PlayerPrefs at a fresh temp folder and keeps every printed
 * line. Tests then load a scene, feed driver commands, and check the kept lines by substring.
 * Engine, PlayerPrefs.folder and sharedData are static and shared by every run, so test
 * parallelization is turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh run of the game through the host: own PlayerPrefs folder, the printed lines kept.
public class GameRun : IDisposable
{
    public readonly List<string> lines = new List<string>();
    /// <summary>
    /// A GUID makes each folder unique, so saved prefs never carry over between tests; Dispose
    /// deletes it with its contents.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        Engine.Reset();
        BasePageManager.sharedData.Clear();
        Directory.CreateDirectory(prefs);
        PlayerPrefs.folder = prefs;
        PlayerPrefs.DeleteAll();
        PluginManager.Instance.purchaseAnswer = false;
        Builders.RegisterAll();
        Engine.output = line => lines.Add(line);
    }

    // A run on the saved flag that buying all levels writes.
    public static GameRun AllLevels()
    {
        var run = new GameRun();
        PlayerPrefs.SetInt("all_level", 1);
        return run;
    }

    // The open checklist's marks, shown or not.
    public static bool[] Marks()
    {
        return UnityEngine.Object.FindObjectOfType<CheckListPopup>().stepMarks.Select(m => m.activeSelf).ToArray();
    }

    public GameRun Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // Advances one frame step so the loaded scene is in place before any command runs.
        Engine.Step(Engine.frameStep);
        return this;
    }

    public GameRun Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Driver.Execute(command);
        }
        return this;
    }

    public bool Printed(string text)
    {
        return lines.Exists(l => l.Contains(text));
    }

    public int Count(string text)
    {
        return lines.FindAll(l => l.Contains(text)).Count;
    }

    public void Dispose()
    {
        // Output is sent back to the console before the reset, so later code no longer appends to
        // this run's list.
        Engine.output = Console.WriteLine;
        Engine.Reset();
        Directory.Delete(prefs, true);
    }
}
