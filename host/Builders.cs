using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Registers a builder for each scene the code names and each prefab it loads; each scene's file
// holds its part.
public static partial class Builders
{
    public static void RegisterAll()
    {
        RegisterCommonPrefabs();
        SceneManager.Register("StoryPage", () => { });
        SceneManager.Register("Level6", () => { });
        RegisterHomeAndMap();
        RegisterLevel1();
        RegisterRing();
        RegisterLevel2();
        RegisterLevel3();
        RegisterLevel4();
        RegisterLevel5();
    }

    static partial void RegisterHomeAndMap();
    static partial void RegisterLevel1();
    static partial void RegisterRing();
    static partial void RegisterLevel2();
    static partial void RegisterLevel3();
    static partial void RegisterLevel4();
    static partial void RegisterLevel5();

    // Level1's story view (talk UI, skip and next) for the ring intro, made inside the Level1 scene.
    static partial void BuildMakeupStory(MakeupPageManager page);
}
