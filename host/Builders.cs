using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Registers a builder for each scene the code names and each prefab it loads.
public static partial class Builders
{
    public static void RegisterAll()
    {
        RegisterCommonPrefabs();
        SceneManager.Register("StoryPage", () => { });
        SceneManager.Register("Level6", () => { });
    }
}
