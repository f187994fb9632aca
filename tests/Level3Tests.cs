using UnityEngine;
using Xunit;

public class Level3Tests
{
    static readonly string[] Opening = { "wait 3", "tap StoryBoard", "wait 2", "tap light", "tap light", "tap light", "wait 2", "tap PaperBox", "wait 2" };

    static string[] Keys()
    {
        return new[] { "drag Key1 to key1", "drag Key2 to key2", "drag Key3 to key3", "drag Key4 to key4", "drag Key5 to key5", "wait 6" };
    }

    [Fact]
    public void LibraryPlaysThroughToTheMap()
    {
        using var run = GameRun.AllLevels();
        run.Load("Level3").Do(Opening).Do("drag Pen to Image", "wait 10",
            "drag RagTool to Garbage1", "wait 1.6", "drag RagTool to Garbage2", "wait 1.6", "drag RagTool to Garbage3", "wait 1.6",
            "drag paperShredder to Paper", "wait 1.5", "drag Sheet1 to Shredder", "drag Sheet2 to Shredder", "drag Sheet3 to Shredder", "wait 5",
            "drag Book to BookPile", "wait 2", "drag Book1 to Shelf/Book1", "drag Book2 to Shelf/Book2", "drag Book3 to Shelf/Book3",
            "drag Book4 to Shelf/Book4", "drag Book5 to Shelf/Book5", "wait 6",
            "drag Line to FuseBox", "wait 2", "drag Line1 to Box1", "drag Line2 to Box2", "drag Line3 to Box3",
            "drag Line4 to Box4", "drag Line5 to Box5", "drag Line6 to Box6", "wait 3",
            "drag Light to Door", "wait 2").Do(Keys());
        LibraryPageManager page = LibraryPageManager.Instance;
        Assert.True(page.STEP_1 && page.STEP_2 && page.STEP_3 && page.STEP_4 && page.STEP_5);
        Assert.Equal(5, run.Count("[particle] quanpingParticle"));
        run.Do("wait 4", "tap Skip");
        Assert.False(page.talkUI.gameObject.activeSelf);
        run.Do("wait 2", "tap Present", "wait 3");
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.True(run.Printed("[scene] MapPage"));
        Assert.Null(Engine.lastException);
    }

    // The story of a finished level: the storyboard closed, the five steps set.
    static GameRun Story()
    {
        var run = GameRun.AllLevels();
        run.Load("Level3").Do("wait 3", "tap StoryBoard", "wait 1");
        LibraryPageManager page = LibraryPageManager.Instance;
        page.STEP_1 = page.STEP_2 = page.STEP_3 = page.STEP_4 = page.STEP_5 = true;
        page.CheckLevelComplete(false);
        return run;
    }

    // A skip in the camera shake ends the shake; a skip once the story has played out is gone,
    // so the level completes once.
    [Fact]
    public void TheStorySkipEndsTheShakeAndCompletesOnce()
    {
        using (var run = Story())
        {
            Transform camera = Camera.main.transform;
            Vector3 still = camera.localPosition;
            run.Do("wait 11", "tap Skip", "wait 1");
            Assert.Equal(still, camera.localPosition);
        }
        using (var run = Story())
        {
            run.Do("wait 18.2", "tap Skip", "wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
            Assert.Null(Engine.lastException);
        }
    }

    // Nothing under the lock answers and a paid "all content" leaves it up; a paid "all levels"
    // opens the level and unlocks its Full_Level tool (the books) on the open page.
    [Fact]
    public void BuyingAllLevelsOnTheLockOpensItAndItsLevelTools()
    {
        using var run = new GameRun();
        run.Load("Level3").Do("wait 2");
        GameObject lockIcon = LibraryPageManager.Instance.uiController.firstBar.Find("Book/Lock").gameObject;
        Assert.True(lockIcon.activeSelf);
        PluginManager.Instance.purchaseAnswer = true;
        run.Do("tap AllContent", "wait 1.5");
        Assert.True(!run.Printed("[prefab] StoryBoardPopup") && IapPopUp.Instance != null);
        run.Do("tap AllLevels", "wait 2");
        Assert.False(lockIcon.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("all_level"));
        Assert.True(run.Printed("[prefab] StoryBoardPopup"));
        Assert.Null(Engine.lastException);
    }

    // The light opens on the release after the third press, and the paper box answers only then;
    // the pen finishes the paper only past 90 % of it painted.
    [Fact]
    public void TheLightWantsThreePressesAndThePenNinetyPercent()
    {
        using var run = GameRun.AllLevels();
        run.Load("Level3").Do("wait 3", "tap StoryBoard", "wait 2", "tap light", "tap light", "wait 2", "tap PaperBox", "wait 1");
        Assert.False(run.Printed("[anim] Lamp"));
        Assert.False(run.Printed("lv3/ashley7"));
        run.Do("tap light", "wait 0.5", "tap PaperBox");
        Assert.True(run.Printed("[anim] Lamp LampOn"));
        Assert.False(run.Printed("lv3/ashley7"));
        run.Do("wait 1", "tap PaperBox", "wait 2", "drag Pen to Bg", "wait 1");
        var check = LibraryPageManager.Instance.gameViewController.Pen.GetComponent<DragPaintTool>().check;
        Assert.InRange(check.Progress, 0.5f, 0.9f);
        Assert.False(run.Printed("[audio] play UI/shiny"));
        run.Do("drag Pen to Image", "wait 1");
        Assert.True(check.Progress > 0.9f);
        Assert.Equal(1, run.Count("[audio] play UI/shiny"));
        Assert.Null(Engine.lastException);
    }

    // A short pull keeps the wire at its start width and meets nothing; a pull to the box
    // stretches it by the pointer's distance less twice the start width, and meets the box once
    // however long it is held there.
    [Fact]
    public void DragLineStretchesAndMeetsItsBoxOnce()
    {
        using var run = GameRun.AllLevels();
        run.Load("Level3").Do("wait 3", "tap StoryBoard", "wait 1");
        var popup = BasePopUp.Show<LIbraryLinePopup>("LinePopUp");
        run.Do("wait 2", "drag Line2 to Line3");
        Assert.Equal(50, ((RectTransform)popup.LineObj[1].transform).sizeDelta.x);
        Assert.False(run.Printed("lv3/Welding"));
        run.Do("drag Line1 to Box1 hold 1");
        // 300 away along a wire turned 10 degrees past the pointer: 300 * cos 10 - 100.
        Assert.InRange(((RectTransform)popup.LineObj[0].transform).sizeDelta.x, 195f, 196f);
        Assert.Equal(1, run.Count("lv3/Welding"));
        Assert.True(popup.LineCompleteObj[0].activeSelf);
        Assert.Null(Engine.lastException);
    }

    // Five keys finish the lock once: the popup given back and opened again takes five more keys
    // without finishing a second time.
    [Fact]
    public void TheKeyPopupFinishesOnce()
    {
        using var run = GameRun.AllLevels();
        run.Load("Level3").Do("wait 3", "tap StoryBoard", "wait 1");
        LibraryUIController ui = LibraryPageManager.Instance.uiController;
        ui.StartCoroutine(ui.ShowUI(0));
        ui.EnableMenuItem("Light");
        run.Do("wait 3", "drag Light to Door", "wait 2").Do(Keys());
        Assert.True(LibraryPageManager.Instance.STEP_5);
        Assert.Equal(1, run.Count("lv3/ashleydone"));
        run.Do("wait 1", "drag Light to Door", "wait 2").Do(Keys()).Do("wait 3");
        Assert.Equal(2, run.Count("[prefab] KeyPopup"));
        Assert.Equal(1, run.Count("lv3/ashleydone"));
        Assert.NotNull(Object.FindObjectOfType<LibraryKeyPopup>());
        Assert.Null(Engine.lastException);
    }
}
