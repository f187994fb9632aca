/*
 * Registers the canteen scene and its drink popup. The scene builds the view with a counter
 * collider and a hidden three-layer drink. It also adds a UI bar whose DrinkMenu tool calls
 * OnDragMenuToCounter when it is dragged onto the counter. The popup builds the cup with three
 * fillable water layers, the colour tables the controller indexes, and a looping row of six drink
 * icons whose clicks open the matching item.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Level4, the canteen: the page, its bar with the drink menu, the counter and the cup; and the drink popup.
public static partial class Builders
{
    static partial void RegisterLevel4()
    {
        SceneManager.Register("Level4", () =>
        {
            var page = Obj("SchoolCanteenPageManager").AddComponent<SchoolCanteenPageManager>();
            Particles(page);
            var view = Obj("View", page.transform).AddComponent<SchoolCanteenViewController>();
            page.schoolCanteenViewController = view;
            // The counter is the only collider the menu tool checks.
            Collider2D counter = Spr("Counter", view.transform, 150, -150, 500, 150).GetComponent<Collider2D>();
            view.drink = Spr("Drink", view.transform, 150, -50, 100, 140, false).gameObject;
            view.drinkLayers = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // The layers stack at y -40, 0 and 40 inside the drink.
                view.drinkLayers[i] = Spr("Layer" + (i + 1), view.drink.transform, 0, i * 40 - 40, 90, 40, false);
            }
            view.drink.SetActive(false);
            var ui = Obj("UI", page.transform).AddComponent<SchoolCanteenUIController>();
            page.schoolCanteenUIContoller = ui;
            ui.firstBar = Panel("FirstBar", ui.transform, -560, 0);
            // The drink menu is the bar's only tool, at y 200.
            Tool(Ui("DrinkMenu", ui.firstBar, 0, 200), ui.OnDragMenuToCounter, counter);
        });
        Prefab("MakeUpDrinkPopup", () =>
        {
            var popup = Popup<MakeUpDrinkPopup>("MakeUpDrinkPopup");
            Transform c = popup.container;
            popup.Bg = Ui("Bg", c, 0, 0, 1280, 720).GetComponent<Image>();
            popup.DrinkBg = new Image[2];
            popup.preloadSpritePaths = new[] { "Level4/bg_5_1.jpg", "Level4/external_1.png", "Level4/external_2.png" };
            for (int i = 0; i < 2; i++)
            {
                // The two backgrounds sit at x -400 and 400.
                popup.DrinkBg[i] = Ui("DrinkBg" + (i + 1), c, i * 800 - 400, 100, 300, 400).GetComponent<Image>();
            }
            popup.Cup = Ui("Cup", c, 0, 0, 200, 260).transform;
            popup.WaterSprite = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // Filled images at fillAmount 0 start empty, stacked at y -70, 0 and 70 inside the
                // cup.
                Image water = Ui("Water" + (i + 1), popup.Cup, 0, i * 70 - 70, 180, 70).GetComponent<Image>();
                water.type = Image.Type.Filled;
                water.fillAmount = 0;
                popup.WaterSprite[i] = water;
            }
            Ui("Straw", popup.Cup, 30, 450, 20, 300).SetActive(false);
            popup.DropWaterAnimNode = Ui("DropWater", c, 0, 250, 30, 200).transform;
            popup.DropWaterAnimNode.gameObject.SetActive(false);
            popup.WaterColor = new Color32[]
            {
                new Color32(230, 40, 60, 255), new Color32(250, 150, 30, 255), new Color32(250, 230, 60, 255),
                new Color32(80, 200, 90, 255), new Color32(60, 140, 240, 255), new Color32(160, 70, 220, 255)
            };
            // Six a layer: layer l, colour n is element (n - 1) + l * 6.
            popup.WaterColorSprite = new Sprite[18];
            // i / 6 + 1 gives the layer and i % 6 + 1 gives the colour, so i = 8 loads water_2_3.
            for (int i = 0; i < 18; i++)
            {
                popup.WaterColorSprite[i] = Art("Level4/water_" + (i / 6 + 1) + "_" + (i % 6 + 1) + ".png");
            }
            popup.Sounds = new[] { "lv4/great", "lv4/lovely", "lv4/nice" };
            popup.Tips = Ui("Tips", c, -75, -230).gameObject;
            // The visible window shows four items; the outer two come in by dragging the ring.
            RectTransform loop = Panel("LoopView", c, 0, -280);
            loop.sizeDelta = new Vector2(600, 150);
            popup.loopView = loop.gameObject.AddComponent<LoopView>();
            for (int i = 0; i < 6; i++)
            {
                // The items sit 150 apart, from -375 to 375. In the 600-wide ring, the inner four
                // at ±75 and ±225 fall inside ±300, while the two at ±375 do not.
                GameObject item = Ui("Name_" + (i + 1), loop, i * 150 - 375, 0, 130, 130);
                GameObject icon = Ui("Icon", item.transform);
                icon.GetComponent<Image>().sprite = Art("Level4/drink_icon_" + (i + 1) + ".png");
                // As the Inspector's static argument: the item the icon belongs to.
                Add<ToolIconButton>(icon).onClick.AddListener(go => go.GetComponentInParent<MakeUpDrinkPopup>().OnClickWaterOpen(go.transform.parent));
            }
            return popup.gameObject;
        });
    }
}
