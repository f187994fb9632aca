/*
 * Plays the spa level and checks its ending story, the rinse, the two story exits and the masks.
 * Steps scripts steps 1 to 4 in order. Praises adds up the three praise sound lines so a test can
 * count them across mask choices. Most tests start from the saved all-levels flag; the full
 * play-through buys the level inside instead, and one test sets all STEP flags by hand to reach
 * the ending story directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level5Tests
{
    // Steps 1 to 4, then the mask put on; the UI is up after the storyboard.
    static readonly string[] Steps =
    {
        "drag Tool1 to Blush1 hold 3.2", "wait 0.5", "drag Tool1 to Blush2 hold 3.2", "wait 1",
        "drag Tool2 to Eye1", "wait 3.5", "drag Tool2 to Eye2", "wait 3.5", "drag Tool4 to DirtyFace", "wait 1",
        "drag Tool5 to Face hold 1.5", "wait 1", "drag Tool6 to Face hold 1.5", "wait 1", "drag Tool3 to Face", "wait 4"
    };

    static int Praises(GameRun run)
    {
        return run.Count("play lv5/great") + run.Count("play lv5/lovely") + run.Count("play lv5/nice");
    }

    [Fact]
    public void SpaPlaysThroughToTheTeaserAndTheMap()
    {
        using var run = new GameRun();
        PluginManager.Instance.purchaseAnswer = true;
        run.Load("Level5").Do("wait 2", "tap AllLevels", "wait 10").Do(Steps)
            .Do("tap Mask1", "tap MaskDone", "wait 2.5", "drag FaceMask to MaskPlate");
        SpaPageManager page = SpaPageManager.Instance;
        Assert.True(page.STEP_1 && page.STEP_2 && page.STEP_3 && page.STEP_4 && page.STEP_5);
        Assert.Equal(5, run.Count("[particle] quanpingParticle"));
        run.Do("wait 9", "tap Skip", "wait 4", "tap Present", "wait 4");
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        // The first line is typing: a second later more of it stands.
        Text text = page.nextStory.GetComponentInChildren<Text>();
        string typed = text.text;
        // The text from one second earlier must still be a prefix, so typing only adds characters.
        Assert.InRange(typed.Length, 10, 40);
        run.Do("wait 1");
        Assert.True(text.text.Length > typed.Length && text.text.StartsWith(typed));
        Assert.False(run.Printed("[scene] MapPage"));
        // Over the next 40 seconds the story reaches the next3 line, prints eight stops of the
        // typing sound, and only then loads the map.
        run.Do("wait 40");
        Assert.True(run.Printed("[audio] play nextStory/next3"));
        Assert.Equal(8, run.Count("[audio] stop UI/Type"));
        Assert.True(run.Printed("[scene] MapPage"));
        Assert.Null(Engine.lastException);
    }

    // The story's Skip, still at zero size, takes no tap. The rinse counts only when all the foam
    // is made: four foams rinsed leave step 4 open.
    [Fact]
    public void TheRinseWaitsForAllTheFoam()
    {
        using var run = GameRun.AllLevels();
        run.Load("Level5").Do("wait 10", "tap Skip", "wait 4");
        // The host refuses the Skip tap because the button has zero size, so nothing completes.
        Assert.True(run.Printed("[host] input refused: Skip has no size on screen"));
        Assert.False(run.Printed("lv_complete_count") || run.Printed("[prefab] PresentPopup"));
        // Foam held for 0.3 seconds and then rinsed leaves step 4 open; only the later 1.5-second
        // foam and rinse sets it.
        run.Do("drag Tool4 to DirtyFace", "wait 1", "drag Tool5 to Face hold 0.3", "wait 1", "drag Tool6 to Face hold 1.5", "wait 1");
        Assert.False(SpaPageManager.Instance.STEP_4);
        run.Do("drag Tool5 to Face hold 1.5", "wait 1", "drag Tool6 to Face hold 1.5", "wait 1");
        Assert.True(SpaPageManager.Instance.STEP_4);
        Assert.Null(Engine.lastException);
    }

    // The story's next and its skip: each reaches level complete once, and the other exit is gone.
    [Fact]
    public void TheStorysNextAndItsSkipEachCompleteTheLevelOnce()
    {
        foreach (bool skip in new[] { false, true })
        {
            using var run = GameRun.AllLevels();
            run.Load("Level5").Do("wait 10");
            SpaPageManager page = SpaPageManager.Instance;
            // Setting all five flags by hand lets CheckLevelComplete start the ending without
            // playing the steps.
            page.STEP_1 = page.STEP_2 = page.STEP_3 = page.STEP_4 = page.STEP_5 = true;
            Assert.True(page.CheckLevelComplete());
            if (skip)
            {
                // On the skip path, Skip jumps past dialogue 23 and Next no longer exists. On the
                // next path, tapping Next plays dialogue 23 and Skip is gone.
                run.Do("wait 10", "tap Skip", "wait 50", "tap Next");
                Assert.False(run.Printed("lv5/dialogue23"));
            }
            else
            {
                run.Do("wait 51", "tap Next", "tap Skip");
                Assert.True(run.Printed("lv5/dialogue23"));
            }
            run.Do("wait 4");
            Assert.True(run.Printed("[host] no active object " + (skip ? "Next" : "Skip")));
            // On either path the completed count is written once and one present popup appears.
            Assert.Equal(1, run.Count("[prefs] lv_complete_count"));
            Assert.Equal(1, run.Count("[prefab] PresentPopup"));
            Assert.Null(Engine.lastException);
        }
    }

    // A locked mask asks for the store; buying all content unlocks the Full_Decora masks. The
    // second mask chosen praises once and is the one picked up onto the plate.
    [Fact]
    public void BuyingAllContentUnlocksMasksAndTheSecondChoiceIsPickedUp()
    {
        using var run = GameRun.AllLevels();
        PluginManager.Instance.purchaseAnswer = true;
        // Mask3 is locked, so tapping it opens the store popup while its lock icon still shows.
        run.Load("Level5").Do("wait 10", "drag Tool3 to Face", "wait 4", "tap Mask3");
        SpaPageManager page = SpaPageManager.Instance;
        GameObject lockIcon = page.uiController.maskContent.Find("Mask3/Lock").gameObject;
        Assert.True(run.Printed("[prefab] IapPopUp"));
        Assert.True(lockIcon.activeSelf);
        run.Do("tap AllContent", "wait 1");
        Assert.False(lockIcon.activeSelf);
        run.Do("tap Close", "wait 1.5", "tap Mask0");
        // Choosing Mask0 earns no praise, and Mask3, the second choice, earns exactly one.
        Assert.Equal(0, Praises(run));
        run.Do("tap Mask3");
        Assert.Equal(1, Praises(run));
        Assert.Same(page.uiController.masks[3], page.uiController.mask.GetComponent<SpriteRenderer>().sprite);
        run.Do("tap MaskDone", "wait 2.5", "drag FaceMask to MaskPlate", "wait 4");
        Image used = page.uiController.maskPlate.Find("UsedMask").GetComponent<Image>();
        // The plate shows Mask3's used sprite, not Mask0's, and step 5 is set.
        Assert.Same(page.uiController.masksUse[3], used.sprite);
        Assert.True(page.STEP_5 && used.gameObject.activeSelf);
        Assert.False(run.Printed("[anim] Anim animation"));
        Assert.Null(Engine.lastException);
    }
}
