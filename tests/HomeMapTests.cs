/*
 * Drives the home and map pages with scripted taps and waits, then checks the saved prefs, the
 * printed lines and the state of the map markers. Run saves the unlock level and the current level
 * before any scene loads. The X helpers read marker n, named "X" + n: whether its collider takes
 * taps, which sprite it shows, and whether the sign is within one unit of it. The tests cover the
 * intro timing, the reset and quit confirmations, the map toolbar, the one-time marker reveal,
 * walking between markers, progress kept across runs, and the rate-us prompt.
 */
using UnityEngine;
using Xunit;

public class HomeMapTests
{
    static Transform X(int n) => Driver.Find("X" + n).transform;
    static bool Open(int n) => X(n).GetComponent<Collider2D>().enabled;
    static string Art(int n) => X(n).GetComponent<SpriteRenderer>().sprite.name;
    static bool SignAt(int n) => Vector3.Distance(Driver.Find("sign").transform.position, X(n).position) < 1;
    static int Pref(string key) => PlayerPrefs.GetInt(key);

    static GameRun Run(int map, int current)
    {
        var run = new GameRun();
        PlayerPrefs.SetInt("UnlockMapLevel", map);
        PlayerPrefs.SetInt("CurrentLv", current);
        return run;
    }

    [Fact]
    public void HomeIntroThenPlayLoadsStoryPage()
    {
        using var run = new GameRun();
        run.Load("HomePage").Do("wait 10.5", "tap btnPlay");
        // After 10.5 seconds the play-button art has not been printed yet. It appears only after
        // another half second, a second tap and one more second, and the StoryPage scene follows
        // 0.3 seconds after that.
        Assert.False(run.Printed("Home/femaleplaybutton"));
        run.Do("wait 0.5", "tap btnPlay", "wait 1");
        Assert.True(run.Printed("Home/femallogo0016") && run.Printed("Home/femaleplaybutton"));
        Assert.False(run.Printed("[scene] StoryPage"));
        run.Do("wait 0.3");
        Assert.True(run.Printed("[scene] StoryPage"));
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void HomeAsksBeforeResetAndQuit()
    {
        using var run = Run(4, 3);
        run.Load("HomePage").Do("wait 1", "tap btnReset", "wait 1");
        Assert.Equal("Reset all progress?", ConfirmPopUpController.instance.txtInfo.text);
        run.Do("tap No", "wait 1");
        Assert.Equal(4, Pref("UnlockMapLevel"));
        run.Do("tap btnReset", "wait 1", "tap Yes", "wait 1", "tap btnRateUs", "wait 1", "tap Star5", "wait 1", "tap btnPrivacy", "wait 1");
        // After the accepted reset and the five-star rating, these four values must add up to
        // exactly 4, and the privacy tap must print a url line.
        Assert.True(Pref("UnlockMapLevel") + Pref("CurrentLv") + UnlockManager.currentLv + Pref("rate_us") == 4 && run.Printed("[url] https://"));
        // Escape while asking adds nothing.
        run.Do("key Escape", "wait 1", "key Escape", "wait 1", "tap No", "wait 1");
        // Three confirm popups in all: the declined reset, the accepted reset, and the one from
        // the first Escape. The second Escape while that popup is open adds none, and No keeps
        // quit unrequested.
        Assert.True(run.Count("[prefab] ConfirmPopUp") == 3 && !Engine.quitRequested);
        run.Do("key Escape", "wait 1", "tap Yes");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void MapJobCloudShopSoundThenAMarker()
    {
        using var run = Run(3, 1);
        run.Load("MapPage").Do("wait 1.5");
        Transform cloud = Driver.Find("Cloud").transform;
        float x = cloud.position.x;
        run.Do("tap Cloud", "wait 1", "tap Shop", "wait 1");
        Assert.True(cloud.position.x > x + 200 && IapPopUp.Instance != null);
        run.Do("tap Close", "wait 1.5", "tap btnSound");
        Assert.True(Pref("audio") == 0 && AudioListener.volume == 0);
        run.Do("tap btnSound", "tap X3", "wait 4");
        Assert.True(Pref("audio") == 1 && AudioListener.volume == 1 && Pref("CurrentLv") == 3);
        Assert.True(run.Printed("Level3") && run.Printed("Home/metal2"));
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void MapMarkersSignAndRevealOnce()
    {
        using var run = Run(3, 2);
        BasePageManager.sharedData["UnlockedMap"] = 3;
        run.Load("MapPage");
        Assert.True(Open(1) && !Open(3) && Art(2) == "Map/status_current" && SignAt(2));
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
        run.Do("wait 1.5", "tap X4");
        Assert.True(Open(3) && !Open(4) && Art(3) == "Map/status_unlocked" && run.Printed("UI/shiny") && !BlockLayer.IsShowing);
        run.Do("load MapPage", "wait 1.5");
        // Reloading the map prints no second shiny line, so the reveal plays only once.
        Assert.Equal(1, run.Count("UI/shiny"));
    }

    [Fact]
    public void MarkersWalkTheRoadViaCornerForLevel1()
    {
        using var run = Run(6, 6);
        run.Load("MapPage").Do("wait 1.5", "tap X2", "wait 2.5");
        // The walk from marker 6 to marker 2 prints no metal2 sound, while the walk down to marker
        // 1 prints it exactly once.
        Assert.True(Pref("CurrentLv") == 2 && !run.Printed("Home/metal2") && SignAt(2));
        run.Do("load MapPage", "wait 1.5", "tap X1", "wait 2");
        Assert.True(Pref("CurrentLv") == 1 && run.Count("Home/metal2") == 1);
        run.Do("load MapPage", "wait 1.5", "tap X1", "wait 0.1");
        // Tapping marker 1 while already standing on it shows the click art and prints the loading
        // prefab within 0.1 seconds.
        Assert.True(Art(1) == "Map/status_click" && run.Printed("[prefab] Loading"));
    }

    [Fact]
    public void ProgressKeptAcrossRunsMapLevelOnlyRises()
    {
        using var run = Run(1, 3);
        UnlockManager.instance.SetMapLevel(4);
        UnlockManager.instance.SetMapLevel(2);
        // A new run on the saved progress.
        Engine.Reset();
        Builders.RegisterAll();
        Engine.output = run.lines.Add;
        UnlockManager.currentLv = 1;
        run.Load("MapPage");
        // SetMapLevel(2) after SetMapLevel(4) does not lower the saved level, so the new run opens
        // markers up to 4. The static current level was set to 1 first, so reaching 3 shows it is
        // read back from the saved prefs.
        Assert.True(UnlockManager.currentLv == 3 && Art(3) == "Map/status_current" && Open(4) && !Open(5));
        UnlockManager.instance.ResetMapLevel();
        Assert.True(UnlockManager.instance.GetUnlockMapLevel() == 1 && Pref("CurrentLv") == 1);
    }

    [Fact]
    public void RateUsAfterEveryThirdLevelUntilRated()
    {
        using var run = new GameRun();
        // Each case is (completed count, rated flag, popup expected). A count of 3 prompts while 0
        // and 4 do not, and once rated, a count of 3 no longer prompts.
        foreach (var (count, rated, shown) in new[] { (0, 0, false), (3, 0, true), (4, 0, false), (3, 1, false) })
        {
            PlayerPrefs.SetInt("lv_complete_count", count);
            PlayerPrefs.SetInt("rate_us", rated);
            int before = run.Count("[prefab] RateUsPopUp");
            run.Do("load MapPage", "wait 0.2");
            Assert.Equal(shown, run.Count("[prefab] RateUsPopUp") > before);
        }
    }
}
