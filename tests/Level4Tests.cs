/*
 * Checks the canteen drink popup. OpenPopup loads Level4, drags the menu onto the counter and
 * returns the popup that opens. Taps on the named icons pour layers, and the tests read the
 * popup's water sprites and the view's drink layers.
 */
using UnityEngine;
using Xunit;

public class Level4Tests
{
    static MakeUpDrinkPopup OpenPopup(GameRun run)
    {
        run.Load("Level4").Do("wait 3", "drag DrinkMenu to Counter", "wait 2");
        Assert.True(run.Printed("[prefab] MakeUpDrinkPopup"));
        return Object.FindObjectOfType<MakeUpDrinkPopup>();
    }

    [Fact]
    public void ThreeColoursMakeTheDrinkAndTheMenuGoesBack()
    {
        using var run = new GameRun();
        OpenPopup(run);
        // Four icon taps pour three layers, as the three drink_use lines show. Afterwards the
        // popup closes and the menu returns to local (0, 200, 0).
        run.Do("tap Name_2/Icon", "wait 2", "tap Name_3/Icon", "wait 2", "tap Name_4/Icon", "wait 2", "tap Name_5/Icon", "wait 4");
        Assert.Equal(3, run.Count("lv4/drink_use"));
        Assert.True(run.Printed("lv4/drink_pick"));
        Assert.True(run.Printed("[particle] quanpingParticle"));
        Assert.Null(Object.FindObjectOfType<MakeUpDrinkPopup>());
        var view = SchoolCanteenPageManager.Instance.schoolCanteenViewController;
        Assert.True(view.drink.activeSelf);
        Assert.Equal("Level4/water_1_2.png", view.drinkLayers[0].sprite.name);
        Assert.Equal("Level4/water_2_3.png", view.drinkLayers[1].sprite.name);
        Assert.Equal("Level4/water_3_4.png", view.drinkLayers[2].sprite.name);
        Assert.Equal(new Vector3(0, 200, 0), GameObject.Find("DrinkMenu").transform.localPosition);
        Assert.Null(Engine.lastException);
    }

    [Fact]
    public void ALayerWaitsForTheLastToFinish()
    {
        using var run = new GameRun();
        MakeUpDrinkPopup popup = OpenPopup(run);
        Transform item = popup.loopView.transform.Find("Name_4");
        Vector3 at = item.localPosition;
        run.Do("tap Name_2/Icon", "wait 1", "tap Name_3/Icon", "drag Name_4 to Name_5");
        // The first layer fills in steps; the pick is refused and the ring holds still.
        Assert.InRange(popup.WaterSprite[0].fillAmount, 0.1f, 0.9f);
        Assert.Equal(0, popup.WaterSprite[1].fillAmount);
        Assert.Null(popup.WaterSprite[1].sprite);
        Assert.Equal(at, item.localPosition);
        Assert.Equal(1, run.Count("lv4/drink_use"));
        // Once the first fill has ended, a new tap on Name_3 pours the second layer to full.
        run.Do("wait 1", "tap Name_3/Icon", "wait 2");
        Assert.Equal(1, popup.WaterSprite[0].fillAmount);
        Assert.Equal(1, popup.WaterSprite[1].fillAmount);
        Assert.Equal("Level4/water_2_3.png", popup.WaterSprite[1].sprite.name);
        Assert.Null(Engine.lastException);
    }
}
