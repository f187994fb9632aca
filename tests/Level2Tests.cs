/*
 * Plays the classroom level and checks the rules of each step. Open loads the level with the
 * all-levels flag already saved and runs the storyboard; the play-through test buys the level from
 * inside it instead. Bag, Broom and Pieces script the desk, sweeping and timetable steps. After
 * each batch of commands the tests read the page manager's STEP flags, the progress text, tool
 * positions and particle lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UGUIDraging;
using Xunit;

public class Level2Tests
{
    static ClassRoomPageManager Page => ClassRoomPageManager.Instance;

    // Saved all-level flag, then the storyboard and the UI.
    static GameRun Open()
    {
        return GameRun.AllLevels().Load("Level2").Do("wait 3", "tap StoryBoard", "wait 3");
    }

    static readonly string[] Bag = { "drag Tool1 to Desk", "wait 1", "drag Books/Book_1 to Slots/Book_1",
        "drag Books/Book_2 to Slots/Book_2", "drag Books/Book_3 to Slots/Book_3", "wait 1" };
    static readonly string[] Broom = { "drag Tool2 to Rubbish1", "wait 2", "drag Tool2 to Rubbish2", "wait 2", "drag Tool2 to Rubbish3", "wait 2" };
    /// <summary>
    /// Pieces[i] drags piece i+1 onto end i+1; for example, Pieces[0] is "drag Piece1 to End1".
    /// </summary>
    static readonly string[] Pieces = Enumerable.Range(1, 5).Select(i => $"drag Piece{i} to End{i}").ToArray();

    [Fact]
    public void PaidLevelIsPlayedThroughToMapLevel3()
    {
        using var run = new GameRun();
        // The store is set to answer yes before the AllLevels tap.
        PluginManager.Instance.purchaseAnswer = true;
        run.Load("Level2").Do("wait 2", "tap AllLevels", "wait 3", "tap StoryBoard", "wait 3")
            .Do(Bag).Do(Broom).Do("drag Tool3 to Board", "wait 2").Do(Pieces)
            .Do("wait 3", "drag Tool4 to Desk", "wait 10", "drag Tool5 to Stain1 hold 2.5", "wait 1", "tap BtnProgress", "wait 1");
        Assert.Equal(new[] { true, true, true, true, false }, GameRun.Marks());
        // Four marks are done, but no completion is counted until the second stain is wiped.
        Assert.Equal(0, PlayerPrefs.GetInt("lv_complete_count", 0));
        run.Do("tap Close", "wait 1", "drag Tool5 to Stain2 hold 2.5", "wait 3");
        // Lines printed before the present tap are skipped, so the MapPage check sees only what
        // that tap caused.
        int shown = run.lines.Count;
        run.Do("tap Present", "wait 2");
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.Equal(5, run.Count("[particle] quanpingParticle"));
        Assert.Equal(1, run.Count("[prefab] PresentPopup"));
        Assert.Contains(run.lines.Skip(shown), l => l.Contains("MapPage"));
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void TimetableCountsPiecesAndACancelBringsTheToolBack()
    {
        using var run = Open();
        Transform tool3 = GameObject.Find("Tool3").transform;
        Vector3 home = tool3.localPosition;
        run.Do("drag Tool3 to Board", "wait 2", Pieces[0], Pieces[1]);
        // Two placed pieces read "2 / 5". Closing the popup brings Tool3 back to its starting
        // local position and hides the timetable without setting step 3.
        Assert.Equal("2 / 5", GameObject.Find("Progress").GetComponent<Text>().text);
        run.Do("tap TimetablePopup(Clone)/Container/Close", "wait 2");
        Assert.Equal(home, tool3.localPosition);
        Assert.False(Page.STEP_3);
        Assert.False(Page.m_GameController.m_Timetable.gameObject.activeSelf);
        // The tool opens a new puzzle, counted from nought.
        run.Do("drag Tool3 to Board", "wait 2", Pieces[0]);
        Assert.Equal("1 / 5", GameObject.Find("Progress").GetComponent<Text>().text);
        run.Do(Pieces.Skip(1).ToArray()).Do("wait 1");
        // After the fifth piece, step 3 waits: it is still unset one second later and set after
        // two more seconds, with the timetable fully opaque and its popup gone.
        Assert.False(Page.STEP_3);
        run.Do("wait 2");
        Assert.True(Page.STEP_3);
        var timetable = Page.m_GameController.m_Timetable.GetComponent<SpriteRenderer>();
        Assert.Equal(1f, timetable.color.a, 3);
        Assert.Null(GameObject.Find("TimetablePopup(Clone)"));
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void TheBroomsThirdSweepCompletesStep2()
    {
        using var run = Open();
        var particle = Page.quanpingsmallParticle.transform;
        run.Do("drag Tool2 to Rubbish3", "wait 2");
        // The small particle moves to the pile just swept: (600, -300) for the third pile and
        // (300, -300) for the first.
        Assert.Equal(new Vector3(600, -300, 0), particle.localPosition);
        run.Do("drag Tool2 to Rubbish1", "wait 2");
        Assert.Equal(new Vector3(300, -300, 0), particle.localPosition);
        Assert.False(Page.STEP_2);
        Assert.Equal(0, run.Count("quanpingParticle"));
        run.Do("drag Tool2 to Rubbish2", "wait 2");
        // The third sweep sets step 2, here done in the order 3, 1, 2. It prints the particle once
        // and removes the last pile, and the broom stays draggable.
        Assert.True(Page.STEP_2);
        Assert.Equal(1, run.Count("quanpingParticle"));
        Assert.Null(GameObject.Find("Rubbish2"));
        Assert.True(GameObject.Find("Tool2").GetComponent<UGUIDrag>().enabled);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void ABookOnTheWrongSlotGoesBackAndTheBagClosesAfterTheLast()
    {
        using var run = Open();
        run.Do("drag Tool1 to Desk", "wait 1", "drag Books/Book_2 to Slots/Book_3", "wait 1");
        var book = GameObject.Find("Books/Book_2");
        Assert.NotNull(book);
        // The wrong book goes back to local (0, -120, 0) with its sprite from cache slot 1, and
        // the child of the slot it was dropped on stays hidden.
        Assert.Equal(new Vector3(0, -120, 0), book.transform.localPosition);
        Assert.Same(Page.m_UiController.SchoolImgCache[1], book.GetComponent<Image>().sprite);
        Assert.False(GameObject.Find("Slots/Book_3").transform.GetChild(0).gameObject.activeSelf);
        // Skipping the first two Bag commands drags all three books onto their right slots, Book_2
        // included after its miss.
        run.Do(Bag.Skip(2).ToArray());
        Assert.True(Page.STEP_1);
        Assert.False(Page.m_UiController.m_SchoolBag.gameObject.activeSelf);
        Assert.True(GameObject.Find("Tool1").activeSelf);
        Assert.Null(GameObject.Find("Tool1").GetComponent<UGUIDrag>());
        Assert.Null(Engine.lastException);
    }
}
