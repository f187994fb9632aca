/*
 * Drives Level1's opening: the intro dialogue, the question of where the ring is, and dragging
 * five ring parts onto their slots. Point reads a bottom point by part name, and the tests compare
 * top-part positions with it to tell a scattered part from a placed one. The last test checks that
 * the story view puts its material's texture back when the scene changes.
 */
using UnityEngine;
using Xunit;

// Level1's ring intro: the story, the ring question, the ring assembly.
public class RingTests
{
    const string Scene = "Level1";

    static Vector3 Point(RingPopupController popup, string part)
    {
        return popup.bottomPartsPoints.Find(part).position;
    }

    [Fact]
    public void IntroThenRingAssembledStartsMakeup()
    {
        using var run = new GameRun();
        run.Load(Scene).Do("wait 2", "tap StoryBoard", "wait 4");
        var view = (MakeupStoryViewController)MakeupPageManager.Instance.storyView;
        Assert.True(view.btnSkip.gameObject.activeSelf);
        Assert.True(run.Printed("[audio] play lv1/dialogue1"));
        run.Do("wait 9", "tap TalkUI/Next", "wait 1.5");
        Assert.False(view.gameObject.activeSelf);
        // After Next the view is hidden, and its container rests at local x = 7.8 to three
        // decimals.
        Assert.Equal(7.8f, view.container.localPosition.x, 3);
        run.Do("tap OnTable", "wait 4");
        Assert.False(MakeupPageManager.Instance.gameViewController.gameObject.activeSelf);
        var popup = RingPopupController.Instance;
        // Scattered onto the same-named points, then dragged home one by one.
        Assert.Equal(Point(popup, "r-3"), popup.topParts.Find("r-3").position);
        for (int i = 1; i <= 5; i++)
        {
            run.Do($"drag TopParts/r-{i} to Slots/r-{i}", "wait 2.6");
            // Each placed part adds a fifth to the bar: 0.2 after the first, 0.4 after the second,
            // up to 1.0 after the fifth.
            Assert.Equal(i / 5f, popup.proBar.progress, 3);
        }
        // Input stays blocked after the last part until completion 3.5 seconds later, when the
        // Skip button is destroyed and the makeup view shows.
        Assert.True(BlockLayer.IsShowing);
        run.Do("wait 3.5");
        Assert.True(popup.isComplete);
        Assert.True(view.btnSkip == null);
        Assert.True(MakeupPageManager.Instance.gameViewController.gameObject.activeSelf);
        run.Do("wait 1.5");
        // ShowOnElla shrank the ring onto Ella and took the popup away.
        Assert.True(popup == null);
        Assert.False(BlockLayer.IsShowing);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void UnderBedAsksAgainAndAStrayPartGoesBack()
    {
        using var run = new GameRun();
        run.Load(Scene).Do("wait 2", "tap StoryBoard", "wait 4", "tap Skip", "wait 1.5", "tap UnderBed", "wait 1.5");
        Assert.True(run.Printed("[prefab] UnderBedPopup"));
        Assert.True(RingPopupController.Instance == null);
        run.Do("tap Close", "wait 1.5");
        // Closing the under-bed popup brings the ring question back, so a second RingSelectPopup
        // line is printed.
        Assert.Equal(2, run.Count("[prefab] RingSelectPopup"));
        run.Do("tap OnTable", "wait 4");
        var popup = RingPopupController.Instance;
        Vector3 lay = Point(popup, "r-1");
        run.Do("drag TopParts/r-1 to Slots/r-2", "wait 1");
        Transform part = popup.topParts.Find("r-1");
        // A part dropped on the wrong slot returns to its scattered point, with no progress and
        // the wire still transparent.
        Assert.Equal(lay, part.position);
        Assert.Equal(0f, popup.proBar.progress);
        Assert.Equal(0f, popup.wire.color.a, 3);
        run.Do("drag TopParts/r-1 to Slots/r-1", "wait 2.6");
        Assert.Equal(0.2f, popup.proBar.progress, 3);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void OutroTextureSwapIsUndoneWhenTheViewGoes()
    {
        using var run = new GameRun();
        run.Load(Scene).Do("wait 1");
        var view = (MakeupStoryViewController)MakeupPageManager.Instance.storyView;
        Texture original = view.bellaMateria.mainTexture;
        // Calling StartStory directly swaps the material's texture without playing the story
        // first.
        view.StartStory(null);
        Assert.Equal("Level1/VampireBella.png", view.bellaMateria.mainTexture.name);
        // The material is a shared asset: leaving the scene must put Bella's own texture back.
        run.Do("load StoryPage");
        Assert.Same(original, view.bellaMateria.mainTexture);
    }
}
