/*
 * Builds the makeup level and its three popups in code. BuildLevel1 makes the page and a game view
 * scaled 100 times, so that its children are placed in world units. It then adds the layered face
 * parts as sprites and paint canvases, the hover zones, and the UI bars. Each drag tool on the
 * bars is wired to a view handler and to the colliders it must touch. The popup builders do the
 * same inside a popup's container. Handlers bound through Bind find their controller at the root
 * of the touched object's hierarchy, so each popup must be a scene root.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Level1, the makeup level: Bella's face parts, the tool bar and its second bar, the corner
// buttons; and the eye, mouth and bag popups it opens.
public static partial class Builders
{
    static partial void RegisterLevel1()
    {
        SceneManager.Register("Level1", BuildLevel1);
        Prefab("MakeupEyePopup", BuildMakeupEyePopup);
        Prefab("MakeupMouthPopup", BuildMakeupMouthPopup);
        Prefab("PackBagPopup", BuildPackBagPopup);
    }

    static void BuildLevel1()
    {
        var page = Obj("MakeupPage").AddComponent<MakeupPageManager>();
        Particles(page);
        page.ringParticle = Particle("ringParticle", page.transform);
        // The game view works in the scripts' world units, 100 px each.
        var view = page.gameViewController = Obj("GameView").AddComponent<MakeupGameViewController>();
        view.transform.localScale = Vector3.one * 100;
        // The view is built inactive, so none of its parts show or take input until it is turned
        // on.
        view.gameObject.SetActive(false);
        Transform b = view.bella = Obj("Bella", view.transform, 8, 0).transform;
        page.bella = b.gameObject;
        view.hairs = new GameObject[7];
        view.BackHair = new GameObject[7];
        // Each of the seven hair styles has a back sprite and a front sprite, and only style 0
        // starts active.
        for (int i = 0; i < 7; i++)
        {
            view.BackHair[i] = L1Sprite("BackHair_" + i, b, 0, 1.6f).gameObject;
            view.hairs[i] = L1Sprite("Hair_" + i, b, 0, 2.3f).gameObject;
            view.BackHair[i].SetActive(i == 0);
            view.hairs[i].SetActive(i == 0);
        }
        // The Hair painter has a collider, which is what the Comb trigger hovers.
        view.hair = L1Painter("Hair", b, 0, 2.3f, 2, 1, 80, true);
        view.hairLight = L1Sprite("HairLight", b, 0, 2.3f);
        view.hairLight.gameObject.SetActive(false);
        view.hairLightColor = new[] { Color.red, Color.magenta, Color.blue, Color.green };
        Transform eyes = Obj("Eyes", b, 0, 1.4f).transform;
        // The eye shadows sit 0.6 units either side of the eyes' centre and use a 10 px brush.
        view.leftEyeShadow = L1Painter("LeftEyeshadow", eyes, -0.6f, 0, 0.5f, 0.3f, 10);
        view.rightEyeshadow = L1Painter("RightEyeshadow", eyes, 0.6f, 0, 0.5f, 0.3f, 10);
        view.leftEyelash = L1Sprite("LeftEyelash", eyes, -0.6f, 0.2f);
        view.rightEyelash = L1Sprite("RightEyelash", eyes, 0.6f, 0.2f);
        view.leftSticker = L1Sprite("LeftSticker", eyes, -0.6f, -0.2f);
        view.rightSticker = L1Sprite("RightSticker", eyes, 0.6f, -0.2f);
        view.CloseEyeHideObj = new[] { eyes.gameObject };
        view.CloseEye = L1Sprite("CloseEye", b, 0, 1.4f).transform;
        view.CloseEye.gameObject.SetActive(false);
        view.eyeContainer = Obj("EyeContainer", b, 0, 1.4f).transform;
        // EyeZone is 2 x 0.6 units at eye height, and it is the collider that EyeBrush hovers.
        Collider2D eyeZone = L1Zone("EyeZone", b, 1.4f, 2, 0.6f);
        view.blusher = L1Sprite("Blusher", b, 0, 0.9f);
        Collider2D face = L1Zone("Face", b, 0.9f, 2.2f, 0.8f);
        var dirt = new RenderTexturePainter[2];
        for (int i = 0; i < 2; i++)
        {
            // The two dirt patches sit at x -0.7 and 0.7. Erase makes strokes remove paint, and
            // each patch carries the collider that the sponge hovers.
            dirt[i] = L1Painter("Dirt_" + (i + 1), b, i * 1.4f - 0.7f, 0.9f, 0.5f, 0.5f, 30, true);
            dirt[i].paintType = RenderTexturePainter.PaintType.Erase;
        }
        view.mouthContainer = Obj("MouthContainer", b, 0, 0.3f).transform;
        view.lipstickCanvas = L1Painter("LipstickCanvas", b, 0, 0.3f, 0.8f, 0.3f, 10);
        view.mouthLight = L1Sprite("MouthLight", b, 0, 0.3f);
        view.mouthSticker = L1Sprite("MouthSticker", b, 0, 0.3f);
        Collider2D mouthZone = L1Zone("MouthZone", b, 0.3f, 1.2f, 0.5f);
        var ui = page.uiController = Panel("UI").gameObject.AddComponent<MakeupUIController>();
        Transform uiT = ui.transform;
        RectTransform left = Panel("Left", uiT, -640), top = Panel("Top", uiT, 0, 360);
        // The top-row offsets are measured from the Top panel, which sits at y 360.
        ui.btnHome = Rt(Ui("Home", top, -560, 60));
        ui.btnStore = Rt(Ui("Store", top, 560, 60));
        ui.btnMoregame = Rt(Ui("MoreGame", top, 450, 60));
        ui.btnProgress = Rt(Ui("Progress", Panel("Right", uiT, 640), 90, 150));
        // The listener closes over ui, so it reads btnProgress when the click happens.
        ui.btnProgress.gameObject.AddComponent<Button>().onClick.AddListener(() => ui.ShowProgressPopup(ui.btnProgress));
        // The school bag is a UI button placed in the game view at 4.5, -2.4 units. Its 0.01 scale
        // cancels the view's ×100, so the button keeps its pixel size.
        Transform bag = Btn("SchoolBag", view.transform, null, 4.5f, -2.4f).transform;
        bag.GetComponent<Button>().onClick.AddListener(() => ui.ShowBagPopup(bag));
        bag.localScale = Vector3.one * 0.01f;
        ui.handTip = Rt(Ui("HandTip", uiT));
        ui.handTip.gameObject.SetActive(false);
        // Child 0 is the bar's back; the six tools follow, the dye tool hidden under the comb.
        RectTransform bar = ui.firstBar = Rt(Ui("FirstBar", left, -90, 0, 120, 700));
        Ui("BarBack", bar, 0, 0, 120, 700);
        // Comb and HairDye both sit at y 250, and the other tools follow 120 apart at 130, 10,
        // -110 and -230.
        L1Trigger("Comb", bar, 250, view.OnHoverHair, view.hair.GetComponent<Collider2D>());
        var dye = Tool<ScribbleTool>(Ui("HairDye", bar, 0, 250));
        // The dye paints into the Hair painter, and its tip is a hidden sprite above the head that
        // the tool keeps.
        dye.painterCanvas = view.hair;
        dye.draggingTip = L1Sprite("HairTip", b, 0, 3f).gameObject;
        dye.draggingTip.SetActive(false);
        dye.onComplete.AddListener(view.OnHairLightComplete);
        dye.drager.onDragBegin.AddListener(d => ui.HideHandTip());
        view.hairColorTool = dye.gameObject;
        view.hairColorTool.SetActive(false);
        L1Trigger("EyeBrush", bar, 130, view.OnHoverEyeshadowZone, eyeZone);
        // The sponge fades the spots it hovers and wipes their painters; the first to finish sets STEP_3.
        var sponge = L1Trigger("Sponge", bar, 10, view.OnCleanHover, dirt.Select(d => d.GetComponent<Collider2D>()).ToArray());
        // The wipe shares the trigger's drager, so a single drag both fires the hover ticks and
        // erases the two dirt painters.
        var wipe = sponge.gameObject.AddComponent<ScribbleCleanTool>();
        wipe.drager = sponge.drager;
        wipe.painterCanvas = dirt;
        wipe.onComplete.AddListener(view.CleanComplete);
        L1Trigger("FaceBrush", bar, -110, ui.OnTouchFaceBrush, face);
        // Bar-local points over the cheeks (Bella at x 90, the bar at -555).
        ui.movePos = new[] { new Vector3(575, 90), new Vector3(715, 90), new Vector3(575, 80), new Vector3(715, 80) };
        L1Trigger("Lipstick", bar, -230, view.OnHoverMouthZone, mouthZone);
        ui.secondBar = Rt(Ui("SecondBar", left, -120, 0, 120, 700));
        // The shared SecondBarContent fills the second bar, and Back hides it again.
        SecondBarContent(ui.secondBar);
        Btn("Back", ui.secondBar, ui.HideSecondBar, 0, 300);
        // The handler reads the index after the last underscore, so HairColor_3 gives 3. This
        // relies on IconBar naming its icons as prefix plus index.
        ui.colorHairIcons = IconBar("HairColors", uiT, "HairColor_", 0, 4, go => view.ChangeHairColor(int.Parse(go.name.Substring(go.name.LastIndexOf('_') + 1))));
        ui.blusherIcons = IconBar("Blushers", uiT, "Blusher_", 1, 3, view.ChangeBlusher);
        BuildMakeupStory(page);
    }

    static GameObject BuildMakeupEyePopup()
    {
        var p = Popup<MakeupEyePopupController>("MakeupEyePopup");
        RectTransform c = p.container;
        // Popup painters work in pixels: this one is 400 x 160 with a 40 px brush.
        p.eyeshadowPaint = L1Painter("EyeshadowPaint", c, 0, 60, 400, 160, 40);
        p.eyelash = Ui("Eyelash", c, 0, 140).GetComponent<Image>();
        p.stick = Ui("EyeSticker", c, 120, 20).GetComponent<Image>();
        p.eyeContainer = Obj("EyeDecor", c, 0, 60).transform;
        Obj("Diamods", p.eyeContainer);
        // Icons 1 and 2 are tinted with hues 0.3 and 0.6, while icon 0 keeps its own colour.
        RectTransform colors = IconBar("EyeColors", c, "EyeColor_", -1, 3, p.ChangeEyeshadowColor, -450);
        for (int i = 1; i < 3; i++)
        {
            colors.GetChild(i).GetComponent<Image>().color = Color.HSVToRGB(i * 0.3f, 0.8f, 1);
        }
        IconBar("EyeStickers", c, "Sticker_", 1, 2, p.ChangeSticker, 330, "eyesticker_");
        IconBar("Eyelashes", c, "Eyelash_", 1, 2, p.ChangeEyelash, 450, "eyelash_");
        Btn("Reset", c, p.OnClickResetButton, -300, -220);
        Btn("Close", c, p.Close, 300, 220);
        return p.gameObject;
    }

    static GameObject BuildMakeupMouthPopup()
    {
        var p = Popup<MakeupLisptickPopupController>("MakeupMouthPopup");
        RectTransform c = p.container;
        // The gems' drop area: a collider on the UI layer, in world units like the game view.
        p.mouthContainer = Obj("MouthDecor", c, 0, -20).transform;
        // A scale of 100 makes the 3 x 1.6 box cover 300 x 160 px on screen.
        p.mouthContainer.localScale = Vector3.one * 100;
        p.mouthContainer.gameObject.layer = LayerMask.NameToLayer("UI");
        Box(p.mouthContainer.gameObject, 3, 1.6f);
        Obj("Diamods", p.mouthContainer);
        p.lisptickPaint = L1Painter("LipstickPaint", c, 0, -20, 300, 120, 40);
        p.sticker = L1Sprite("LipSticker", c, 0, -20);
        p.secondContent = Panel("Content", c, 450, 0);
        p.lisptickIcon = IconBar("Lipsticks", c, "Lipstick_", -1, 4, p.ChangeLipstickColor);
        p.stickercolorIcons = IconBar("Stickers", c, "Sticker_", 1, 2, p.ChangeMouthSticker);
        p.tiezhiIcons = IconBar("Gems", c, "Gem_", 1, 2, p.AddDiamod, 0, "diamod_");
        // Bind fixes each tab to its bar, so a tap shows that bar through L1ShowMouthBar.
        Btn("TabLipstick", c, Bind(L1ShowMouthBar, p.lisptickIcon), -450, 150);
        Btn("TabSticker", c, Bind(L1ShowMouthBar, p.stickercolorIcons), -450, 0);
        Btn("TabGem", c, Bind(L1ShowMouthBar, p.tiezhiIcons), -450, -150);
        p.handTip = Rt(Ui("HandTip", c, -60, -80));
        p.handTip.gameObject.SetActive(false);
        Btn("Reset", c, p.OnClickResetButton, -300, -220);
        Btn("Close", c, p.Close, 300, 220);
        return p.gameObject;
    }

    static GameObject BuildPackBagPopup()
    {
        var p = Popup<PackBagPopupController>("PackBagPopup");
        RectTransform c = p.container;
        p.preloadSpritePaths = new[] { "Level2/lv2_0011.png" };
        p.Bg = Ui("Bg", c, 0, 0, 900, 600).GetComponent<Image>();
        // Each collider matches its element's 250 x 200 rect, and the two are the items' drop
        // targets.
        Collider2D bag = Box(Ui("Bag", c, -200, -150, 250, 200), 250, 200), basket = Box(Ui("Basket", c, 200, -150, 250, 200), 250, 200);
        p.SchoolBag = bag.transform;
        p.ItemParent = Panel("Items", c, 0, 150);
        p.ItemInfo = new PackBagPopupController.ItemAnimInfo[6];
        for (int i = 0; i < 6; i++)
        {
            // Items 0-3 go into the bag, the rest into the basket.
            var item = Tool(Ui("Item_" + i, p.ItemParent, i * 110 - 275, 0), L1ItemToContainer, i < 4 ? bag : basket);
            // A tap on an item, as opposed to a drag, calls ShadowItem for that item.
            item.gameObject.AddComponent<Button>().onClick.AddListener(Bind(L1ShadowItem, item.transform));
            // In the packed layout, i % 4 * 40 - 60 gives -60, -20, 20 and 60, then -60 and -20
            // for items 4 and 5. Each item is tilted 15° more than the one before.
            p.ItemInfo[i] = new PackBagPopupController.ItemAnimInfo { position = new Vector3(i % 4 * 40 - 60, 0), scale = Vector3.one * 0.6f, rotation = new Vector3(0, 0, i * 15) };
        }
        p.DragMask = Ui("DragMask", c, 0, 0, 900, 600);
        p.DragMask.SetActive(false);
        // The hand tip plays frames PackBag_0 to PackBag_7.
        p.HandTip = Anim(Obj("HandTip", c), Enumerable.Range(0, 8).Select(i => "PackBag_" + i).ToArray());
        p.HandTip.gameObject.SetActive(false);
        return p.gameObject;
    }

    // Handlers bound to their argument (see Bind).
    static void L1ShowMouthBar(RectTransform bar)
    {
        // The controller is looked up on the hierarchy root, so the popup must be a scene root for
        // the call to find it.
        bar.root.GetComponent<MakeupLisptickPopupController>().ShowSecondBar(bar);
    }

    static void L1ItemToContainer(CollisionTriggerTool tool)
    {
        tool.transform.root.GetComponent<PackBagPopupController>().OnDragItemToContainer(tool.transform);
    }

    static void L1ShadowItem(Transform item)
    {
        item.root.GetComponent<PackBagPopupController>().ShadowItem(item);
    }

    static SpriteRenderer L1Sprite(string name, Transform parent, float x, float y, float w = 1, float h = 1, bool collider = false)
    {
        // Spr gets a size of 1 x 1 and the real size goes on localScale, so w and h scale the
        // one-unit sprite together with its children.
        SpriteRenderer r = Spr(name, parent, x, y, 1, 1, collider);
        r.sprite = Art("Level1/" + name + ".png");
        r.transform.localScale = new Vector3(w, h, 1);
        return r;
    }

    // A sprite painter of size w x h (the placeholder sprite is one unit); brush radius in px.
    static RenderTexturePainter L1Painter(string name, Transform parent, float x, float y, float w, float h, float brush, bool collider = false)
    {
        // The painter is added to an L1Sprite, so the collider flag decides whether a tool can
        // hover it.
        var painter = L1Sprite(name, parent, x, y, w, h, collider).gameObject.AddComponent<RenderTexturePainter>();
        painter.brushSize = brush;
        return painter;
    }

    // A zone the tools hover, with the four points a tool is led through.
    static Collider2D L1Zone(string name, Transform parent, float y, float w, float h)
    {
        // For w 2 and h 0.6, the points are at x -0.6, -0.2, 0.2, 0.6 and y 0, 0.15, 0.15, 0; the
        // middle two sit h/4 higher.
        GameObject zone = Obj(name, parent, 0, y);
        for (int i = 0; i < 4; i++)
        {
            Obj(name + "Point" + i, zone.transform, (i - 1.5f) * w / 5, i % 3 == 0 ? 0 : h / 4);
        }
        return Box(zone, w, h);
    }

    // A tool firing every tick while over its colliders.
    static CollisionTriggerTool L1Trigger(string name, Transform bar, float y, UnityAction<CollisionTriggerTool> handler, params Collider2D[] colliders)
    {
        var tool = Tool(Ui(name, bar, 0, y), handler, colliders);
        tool.sendEveryFrame = true;
        return tool;
    }
}
