/*
 * Plays the makeup level through driver commands. Level loads the scene and runs Start, and the
 * other string arrays script one makeup step each. Page and View reach the page manager and its
 * game view, whose STEP flags, sprites and child counts the tests read after each batch. Besides
 * the full play-through, the tests pin the tool rules: collision tools count only over their own
 * colliders, painters finish only past a share, popups copy their result to the view on close, and
 * each step is set only once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Level1, the makeup level: played through to the map, then the rules its steps rest on.
public class Level1Tests
{
    // The storyboard, the intro skipped, the ring found on the table and put together.
    static readonly string[] Start = { "wait 2", "tap StoryBoard", "wait 4", "tap Skip", "wait 1.5", "tap OnTable", "wait 4",
        "drag TopParts/r-1 to Slots/r-1", "wait 2.6", "drag TopParts/r-2 to Slots/r-2", "wait 2.6", "drag TopParts/r-3 to Slots/r-3", "wait 2.6",
        "drag TopParts/r-4 to Slots/r-4", "wait 2.6", "drag TopParts/r-5 to Slots/r-5", "wait 7.6" };
    static readonly string[] Hair = { "drag Comb to Hair hold 14.5", "wait 1", "drag HairDye to Hair", "wait 3", "tap HairColor_2", "tap Back", "wait 2" };
    static readonly string[] Eyes = { "drag EyeBrush to EyeZone", "wait 3", "drag EyeshadowPaint to Eyelash", "tap Eyelash_2", "tap Sticker_1", "tap Close", "wait 2" };
    static readonly string[] Blush = { "drag FaceBrush to Face", "wait 3", "tap Blusher_2", "tap Back", "wait 2" };
    static readonly string[] Lips = { "drag Lipstick to MouthZone", "wait 3", "drag LipstickPaint to LipSticker", "tap TabSticker", "wait 1", "tap Sticker_2", "tap TabGem", "wait 1", "tap Gem_1" };

    static MakeupPageManager Page => MakeupPageManager.Instance;
    static MakeupGameViewController View => Page.gameViewController;

    static GameRun Level()
    {
        var run = new GameRun();
        run.Load("Level1").Do(Start);
        return run;
    }

    [Fact]
    public void LevelPlaysThroughToMapLevel2()
    {
        using var run = Level();
        // The makeup starts once: Bella comes in and the bar slides in, one sound each.
        Assert.Equal(2, run.Count("UI/RopeSwing"));
        run.Do(Hair).Do(Eyes).Do("drag Sponge to Dirt_1", "drag Sponge to Dirt_2").Do(Blush).Do("tap Progress", "wait 1");
        // Four marks show after hair, eyes, sponge and blush; the fifth stays off until the lips
        // are done.
        Assert.Equal(new[] { true, true, true, true, false }, GameRun.Marks());
        run.Do("tap Close", "wait 1.5", "tap SchoolBag", "wait 1.5");
        for (int i = 0; i < 6; i++)
        {
            // Items 0 to 3 go into the bag and items 4 and 5 into the basket. After the sixth item
            // the pack popup must be gone.
            run.Do($"drag Item_{i} to {(i < 4 ? "Bag" : "Basket")}", "wait 1.2");
        }
        run.Do("wait 1");
        Assert.Null(Object.FindObjectOfType<PackBagPopupController>());
        run.Do(Lips).Do("drag diamod_1 to LipSticker", "tap Close", "wait 1");
        Assert.True(Page.STEP_5);
        run.Do("wait 9", "tap TalkUI/Next", "wait 1");
        // Finishing the level raises the saved map level to 2 and the completed count to 1. The
        // map page loads only after the present is tapped.
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.False(run.Printed("MapPage"));
        run.Do("tap Present", "wait 2");
        Assert.True(run.Printed("[prefab] Loading"));
        Assert.True(run.Printed("MapPage"));
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void CollisionToolsFireEveryTickOverTheirOwnCollidersOnly()
    {
        using var run = Level();
        // 70 ticks over the hair make one style; ticks over another zone count for nothing.
        run.Do("drag Comb to EyeZone hold 3", "wait 1");
        Assert.True(View.hairs[0].activeSelf);
        run.Do("drag Comb to Hair hold 1.5", "wait 1");
        Assert.True(View.hairs[0].activeSelf);
        run.Do("drag Comb to Hair hold 1", "wait 1");
        Assert.True(View.hairs[1].activeSelf);
        Assert.False(View.hairs[0].activeSelf);
        // A bag item released over the other box goes home; over its own it is packed once.
        run.Do("tap SchoolBag", "wait 1.5", "drag Item_0 to Basket", "wait 1");
        var bag = Object.FindObjectOfType<PackBagPopupController>();
        // A drop over the wrong box shows the hand tip again; tapping another item hides it.
        Assert.True(bag.HandTip.gameObject.activeSelf);
        run.Do("tap Item_1");
        Assert.False(bag.HandTip.gameObject.activeSelf);
        Assert.Equal(bag.ItemParent, Driver.Find("Item_0").transform.parent);
        // Item 0 is back in its row at local x = -275, compared to one decimal place.
        Assert.Equal(-275f, Driver.Find("Item_0").transform.localPosition.x, 1);
        int shiny = run.Count("UI/shiny");
        run.Do("drag Item_0 to Bag hold 1", "wait 1.5");
        Assert.Equal(bag.SchoolBag, Driver.Find("Item_0").transform.parent);
        Assert.Equal(shiny + 1, run.Count("UI/shiny"));
        // Five of the six items are left in the row after one is packed.
        Assert.Equal(5, bag.ItemParent.childCount);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void PaintersCompleteOnlyPastTheirShare()
    {
        using var run = Level();
        // The two dirt spots are wiped together: one alone is not enough.
        run.Do("drag Sponge to Dirt_1", "wait 1");
        Assert.False(Page.STEP_3);
        run.Do("drag Sponge to Dirt_2", "wait 1");
        Assert.True(Page.STEP_3);
        run.Do("drag Comb to Hair hold 14.5", "wait 1", "drag HairDye to EyeZone", "wait 1");
        // Dye dropped on the eye zone paints only part of the hair, between 1% and 79%, and the
        // light hair stays hidden. A full drag over the hair then swaps in the light hair and
        // shows the colour icons.
        Assert.InRange(View.hair.Progress, 0.01f, 0.79f);
        Assert.False(View.hairLight.gameObject.activeSelf);
        run.Do("drag HairDye to Hair", "wait 3");
        Assert.True(View.hairLight.gameObject.activeSelf);
        Assert.False(View.hair.gameObject.activeSelf);
        Assert.True(Page.uiController.colorHairIcons.gameObject.activeInHierarchy);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void PopupsHandTheirLookBackOnClose()
    {
        using var run = Level();
        // The first five Eyes commands paint the shadow and pick a lash and a sticker, but the
        // popup stays open, so step 2 is not set yet.
        run.Do(Eyes.Take(5).ToArray());
        var eye = Object.FindObjectOfType<MakeupEyePopupController>();
        Assert.True(eye.eyeshadowPaint.Progress > 0);
        Assert.False(Page.STEP_2);
        run.Do("tap Close", "wait 2");
        // The view's left eye shadow shows the very texture object the popup painted, not a copy
        // of it.
        Assert.Same(eye.eyeshadowPaint.canvasMat.mainTexture, View.leftEyeShadow.canvasMat.mainTexture);
        Assert.Equal("eyelash_2", View.rightEyelash.sprite.name);
        Assert.Equal("eyesticker_1", View.leftSticker.sprite.name);
        Assert.Equal(2, View.eyeContainer.childCount);
        Assert.True(Page.STEP_2);
        // One gem dropped off the mouth shrinks away, the other is kept and copied with the sticker.
        run.Do(Lips).Do("tap Gem_2", "drag diamod_2 to TabGem", "wait 1", "drag diamod_1 to LipSticker");
        // Gem 2 dragged back onto its tab is gone, so only one diamond is left in the mouth decor.
        Assert.Single(Driver.Find("MouthDecor/Diamods").transform.Cast<Transform>());
        run.Do("tap Close", "wait 2");
        Assert.Equal("Level1/mouthpopup/stick/mousebilibili_2.png", View.mouthSticker.sprite.name);
        Assert.Equal("diamod_1", View.mouthContainer.GetChild(0).GetChild(0).name);
        Assert.True(Page.STEP_5);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void EachStepIsSetOnce()
    {
        using var run = Level();
        run.Do(Eyes).Do(Blush);
        Assert.True(Page.STEP_2 && Page.STEP_4);
        Assert.Equal(2, run.Count("UI/magic"));
        // Again: the popup opens once a pass, the bar shows again, and no step fires twice.
        run.Do(Eyes).Do(Blush);
        Assert.Equal(2, run.Count("[prefab] MakeupEyePopup"));
        Assert.Equal(2, run.Count("UI/magic"));
        Assert.True(run.Count("UI/shiny") >= 1);
        // Repeating the steps sets no other step, and the magic line count stays at two.
        Assert.False(Page.STEP_1 || Page.STEP_3 || Page.STEP_5);
        Assert.Null(Engine.lastException);
    }
}
