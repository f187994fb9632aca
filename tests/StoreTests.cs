/*
 * Drives the store and unlock rules end to end, through scripted GameRun taps and direct
 * UnlockManager calls. Each test opens its own GameRun with using, loads a scene, then taps
 * elements by name. It then checks printed log tags, PlayerPrefs keys and the manager's unlock
 * queries. Purchases answer according to PluginManager.purchaseAnswer, and video unlocks are aged
 * by writing timestamps straight into PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using IL = ToolIconButton.LockType;
using Shop = IapPopUp.IapShopType;
using TL = BaseTool.LockType;

public class StoreTests
{
    static UnlockManager U => UnlockManager.instance;
    static PluginManager P => PluginManager.Instance;
    /// <summary>
    /// Current time in whole minutes, moved back by the given hours: ticks times 1e-7 gives
    /// seconds, and dividing by 60 gives minutes, so Minutes(30) lands 1800 minutes before now.
    /// </summary>
    static int Minutes(int hoursAgo) => (int)(DateTime.Now.Ticks * 0.0000001f / 60) - hoursAgo * 60;
    /// <summary>
    /// Turns the flags into a string such as "10010000", one digit per flag in argument order, so a
    /// whole row of statuses is checked in one assertion.
    /// </summary>
    static string Bits(params bool[] b) => string.Concat(b.Select(x => x ? 1 : 0));

    /// <summary>
    /// Builds a throwaway object carrying only the fields the unlock checks read; the shop type
    /// defaults to Full_Level.
    /// </summary>
    static ToolIconButton Icon(string id, IL type, Shop shop = Shop.Full_Level)
    {
        var icon = new GameObject(id).AddComponent<ToolIconButton>();
        (icon.id, icon.lockType, icon.iapShopType) = (id, type, shop);
        return icon;
    }

    static BaseTool Tool(string id, TL type)
    {
        var tool = new GameObject(id).AddComponent<BaseTool>();
        (tool.id, tool.lockType) = (id, type);
        return tool;
    }

    // The store's mask takes the pointer: the map under it answers nothing.
    [Fact]
    public void StoreOnTheMapAnswersUnpaidAndTakesThePointer()
    {
        using var run = new GameRun();
        run.Load("MapPage").Do("wait 1.5", "tap Shop", "wait 1");
        Assert.True(IapPopUp.Instance != null && Driver.Find("Video") == null);
        // The sign's position is kept so that a tap reaching the map would show up as movement.
        Vector3 sign = Driver.Find("sign").transform.position;
        run.Do("tap X1", "tap Shop", "wait 2");
        Assert.True(run.Printed("input refused") && run.Count("[prefab] IapPopUp") == 1);
        Assert.True(!run.Printed("[prefab] Loading") && Driver.Find("sign").transform.position.Equals(sign));
        // This test never sets P.purchaseAnswer, so every buy button must leave prefs untouched
        // and Level2 locked.
        run.Do("tap FullVersion", "tap AllContent", "tap AllLevels", "tap NoAds", "tap Close", "wait 1.5");
        Assert.True(!run.Printed("[prefs]") && !U.GetMapSceneUnlockStatus("Level2"));
        // Only the first MapPage load counts as a scene; closing the store must not load another.
        Assert.True(IapPopUp.Instance == null && run.Count("[scene]") == 1);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void PaidBuysSaveTheirFlags()
    {
        using var run = new GameRun();
        run.Load("MapPage").Do("wait 1.5", "tap Shop", "wait 1");
        P.purchaseAnswer = true;
        run.Do("tap NoAds");
        // NoAds alone writes no prefs line, while each unlock pack stores its own key with value
        // 1.
        Assert.False(run.Printed("[prefs]"));
        run.Do("tap AllLevels");
        // all_level must not imply all_content.
        Assert.True(PlayerPrefs.GetInt("all_level") == 1 && !PlayerPrefs.HasKey("all_content"));
        run.Do("tap AllContent");
        Assert.Equal(1, PlayerPrefs.GetInt("all_content"));
        run.Do("tap FullVersion");
        Assert.Equal(1, PlayerPrefs.GetInt("full_version"));
        Assert.Null(Engine.lastException);
    }

    // A scene lock closed unpaid, after a video that never rewards, goes back to the map.
    [Fact]
    public void AnUnpaidSceneLockGoesBackToTheMap()
    {
        using var run = new GameRun();
        run.Load("Level2").Do("wait 2");
        Assert.Equal("Level2", IapPopUp.Instance.lockedScene);
        Assert.True(IapPopUp.Instance.videoOffer.activeSelf);
        // The close right after the video leaves no New_Level2 stamp, so the popup falls back
        // through Loading to MapPage.
        run.Do("tap Video", "tap Close", "wait 1.5");
        Assert.True(!PlayerPrefs.HasKey("New_Level2") && !run.Printed("[prefab] StoryBoardPopup"));
        Assert.True(run.Printed("[prefab] Loading") && run.Printed("[scene] MapPage"));
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void PacksOpenTheirOwnLocksFullVersionAll()
    {
        using var run = new GameRun();
        run.Load("StoryPage");
        // content, levels, scene, decora icon, level icon, tool, food, full version
        string Opens() => Bits(U.GetUnlockAllContent(), U.GetUnlockAllLevel(), U.GetMapSceneUnlockStatus("Level2"), U.GetSideIconUnlockStatus(Icon("d", IL.IAP, Shop.Full_Decora)),
            U.GetSideIconUnlockStatus(Icon("l", IL.IAP)), U.GetToolUnlockStatus(Tool("t", TL.IAP)), U.GetFoodContentUnlockStatus("x"), U.GetUnlockFullVersion());
        // Before any save, every lock reads closed.
        Assert.Equal("00000000", Opens());
        U.SaveUnlockFullVersion();
        Assert.Equal("11111111", Opens());
        PlayerPrefs.DeleteAll();
        U.SaveUnlockAllContent();
        // All content opens only the content flag and the Full_Decora icon.
        Assert.Equal("10010000", Opens());
        PlayerPrefs.DeleteAll();
        U.SaveUnlockAllLevel();
        // All levels opens levels, the scene, the Full_Level icon, the IAP tool and food, but not
        // content or the full version flag.
        Assert.Equal("01101110", Opens());
        U.SaveUnlockAllContent();
        // The two packs together cover everything except the full version flag itself.
        Assert.Equal("11111110", Opens());
        P.purchaseAnswer = true;
        // Buying no_ads on top of both packs is what turns the full version flag on.
        P.Purchase("no_ads", null);
        Assert.Equal("11111111", Opens());
    }

    [Fact]
    public void VideoUnlocksLastADayForVideoLocks()
    {
        using var run = new GameRun();
        run.Load("StoryPage");
        U.SaveMapSceneUnlocked("Level2");
        PlayerPrefs.SetString("New_Level3", DateTime.Now.AddHours(-20).Ticks.ToString());
        PlayerPrefs.SetString("New_Level5", DateTime.Now.AddHours(-25).Ticks.ToString());
        // Level2 is open by save, Level3 was stamped 20 hours ago and still opens, Level5 at 25
        // hours has expired, and Level1 was never stamped.
        Assert.Equal("1100", Bits(U.GetMapSceneUnlockStatus("Level2"), U.GetMapSceneUnlockStatus("Level3"), U.GetMapSceneUnlockStatus("Level5"), U.GetMapSceneUnlockStatus("Level1")));
        var icon = Icon("i", IL.Video);
        var tool = Tool("t", TL.Video);
        // video icon, video tool, food, the same ids as IAP locks, empty food
        string Opens() => Bits(U.GetSideIconUnlockStatus(icon), U.GetToolUnlockStatus(tool), U.GetFoodContentUnlockStatus("f"),
            U.GetSideIconUnlockStatus(Icon("i", IL.IAP)), U.GetToolUnlockStatus(Tool("t", TL.IAP)), U.GetFoodContentUnlockStatus(""));
        Assert.Equal("000000", Opens());
        U.SaveSideIconUnlock(icon);
        U.SaveToolUnlock(tool);
        U.SaveFoodContentUnlock("f");
        // Video saves open only the video-locked icon, the video-locked tool and the food id; IAP
        // locks with the same ids and the empty food id stay closed.
        Assert.Equal("111000", Opens());
        // Writing a minute stamp 30 hours old under each bare id closes all three video unlocks,
        // past the day they last.
        foreach (string id in new[] { "i", "t", "f" })
        {
            PlayerPrefs.SetInt(id, Minutes(30));
        }
        Assert.Equal("000000", Opens());
    }
}
