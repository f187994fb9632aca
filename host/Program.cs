using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine player's part: registers the scenes and prefabs, loads the first scene and runs commands.
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "HomePage";
        Builders.RegisterAll();
        SceneManager.LoadScene(scene);
        Engine.Step(Engine.frameStep);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            Driver.Execute(line);
        }
        PlayerPrefs.Save();
        return 0;
    }
}
