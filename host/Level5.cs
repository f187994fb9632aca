/*
 * Builds the spa level in code. The view holds the bella sprite at x 700, right of the 640 screen
 * side, along with hair variants and the face, blush and eye colliders that the bar's tools hover.
 * It also holds an erasable dirty-face painter and a foam container. The UI holds the six-tool
 * bar, a second bar, a masks bar at x 2000 and the plate the mask is dragged to, with each tool's
 * events wired to view or UI handlers. The closing story and the teaser are built hidden or off
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Level5, the spa: Bella's face (tears, eyes, dirty make-up, foam, mask), the tools bar, the masks
// bar and plate, the closing story and the next-season teaser. Screen centre is the origin.
public static partial class Builders
{
    static partial void RegisterLevel5()
    {
        // Water and Foam are zero-size sprites without colliders; they are loaded through
        // Resources by the view and by Tool5.
        Prefab("Level5/Water", () => Spr("Water", null, 0, 0, 0, 0, false).gameObject);
        Prefab("Level5/Foam", () => Spr("Foam", null, 0, 0, 0, 0, false).gameObject);
        SceneManager.Register("Level5", BuildLevel5);
    }

    static void BuildLevel5()
    {
        var page = Obj("SpaPage").AddComponent<SpaPageManager>();
        Particles(page);
        page.bgMusic = Resources.Load<AudioClip>("Level5/bgm");
        page.NextStoryBgm = Resources.Load<AudioClip>("nextStory/bgm");

        // The view: Bella slides in from the right.
        var view = page.viewController = Obj("View", page.transform).AddComponent<SpaPageViewController>();
        Transform b = view.bella = Spr("Bella", view.transform, 700, 0, 0, 0, false).transform;
        var hair = new GameObject[6];
        string[] hairNames = { "BackHair1", "BackHair2", "HairTile", "Hair1", "Hair2", "Hair3" };
        for (int i = 0; i < 6; i++)
        {
            hair[i] = Spr(hairNames[i], b, 0, 120, 0, 0, false).gameObject;
        }
        // BackHair1 and HairTile start hidden, while the other four show.
        hair[0].SetActive(false);
        hair[2].SetActive(false);
        view.BackHair1 = hair[0];
        view.BackHair2 = hair[1];
        view.HairTile = hair[2];
        view.Hair1 = hair[3];
        view.Hair2 = hair[4];
        view.Hair3 = hair[5];
        // The 240 x 300 face collider is the one that Tool3 and Tool5 act on.
        var face = Spr("Face", b, 0, 50, 240, 300).GetComponent<Collider2D>();
        view.faceDiry = Spr("FaceDirt", b, 0, 50, 0, 0, false);
        var blushes = new Collider2D[2];
        var eyes = new Collider2D[2];
        for (int i = 0; i < 2; i++)
        {
            // The blushes sit at x -70 and 70 and the eyes at -50 and 50, and each eye has an
            // EyeRed child.
            blushes[i] = Spr("Blush" + (i + 1), b, i * 140 - 70, 20, 60, 40).GetComponent<Collider2D>();
            eyes[i] = Spr("Eye" + (i + 1), b, i * 100 - 50, 90, 60, 30).GetComponent<Collider2D>();
            Spr("EyeRed", eyes[i].transform, 0, 0, 0, 0, false);
        }
        RectTransform dirty = Panel("DirtyFace", b, 0, 40);
        dirty.sizeDelta = new Vector2(160, 100);
        dirty.gameObject.AddComponent<RawImage>();
        // This is an Erase painter with a 70 px brush on a 160 x 100 RawImage, and Tool4 wipes it.
        var painter = view.makeupDirty = dirty.gameObject.AddComponent<RenderTexturePainter>();
        painter.paintType = RenderTexturePainter.PaintType.Erase;
        painter.brushSize = 70;
        Transform foams = Obj("Foams", b).transform;
        view.waterPrefab = Resources.Load<Transform>("Level5/Water");

        // The mask, put on by Tool3 and picked up onto the plate.
        SpriteRenderer mask = Spr("FaceMask", b, 0, 50, 200, 240);
        // The mask's drag starts disabled, and the mask object stays hidden until it is put on.
        mask.gameObject.AddComponent<SpriteDrag>().enabled = false;
        var maskTool = mask.gameObject.AddComponent<SpriteCollisionTriggerTool>();
        mask.gameObject.SetActive(false);

        // The UI, with the screen's sides for the anchored positions the code tweens to.
        var ui = page.uiController = Panel("UI", page.transform).gameObject.AddComponent<SpaPageUIController>();
        ui.mask = mask.gameObject;
        ui.dirtyFace = dirty.gameObject;
        Transform left = Panel("LeftSide", ui.transform, -640);
        Transform top = Panel("TopSide", ui.transform, 0, 360);
        Transform right = Panel("RightSide", ui.transform, 640);
        ui.btnHome = Rt(Ui("Home", top, -570, 60));
        ui.btnStore = Rt(Ui("Store", top, 570, 60));
        ui.btnMoregame = Rt(Ui("Moregame", top, -570, 60));
        // The button is made without a handler, then given a listener that closes over progress,
        // so the checklist opens from that button.
        Button progress = Btn("Progress", right, null, 100, 200);
        progress.onClick.AddListener(() => ui.ShowChecklistPopup(progress.transform));
        ui.btnProgress = Rt(progress.gameObject);

        RectTransform bar = ui.firstBar = Rt(Ui("FirstBar", left, -90, 0, 150, 700));
        Ui("Bg", bar, 0, 0, 150, 700);
        // Tool1 fires OnHoverTear over the two blush colliders on every tick. Its drager's
        // dragTarget is the tissue, which is made fully transparent.
        var tool1 = Tool(Ui("Tool1", bar, 0, 250), view.OnHoverTear, blushes);
        Ui("Image", Panel("Paper", tool1.transform, 0, 17.4f));
        Image tissue = Ui("Tissue", tool1.transform).GetComponent<Image>();
        tissue.color = new Color(1, 1, 1, 0);
        tool1.drager.dragTarget = tissue.transform;
        tool1.drager.onDragBegin.AddListener(ui.Tool1ShowAnim);
        tool1.sendEveryFrame = true;

        var tool2 = Tool(Ui("Tool2", bar, 0, 150), view.OnHoverEye, eyes);
        Ui("Gai", tool2.transform, 0, 17);
        tool2.drager.onDragBegin.AddListener(ui.Tool2ShowAnim);
        tool2.sendEveryFrame = true;

        // Tool3 leaves sendEveryFrame unset, unlike Tool1 and Tool2.
        Tool(Ui("Tool3", bar, 0, 50), ui.OnTool3InBox, face);

        var tool4 = Tool<ScribbleCleanTool>(Ui("Tool4", bar, 0, -50));
        tool4.painterCanvas = new[] { painter };
        tool4.onComplete.AddListener(view.OnTool4Complete);
        // Both listeners run on completion; the second one receives the tool's drager.
        tool4.onComplete.AddListener(t => ui.OnTool4Complete(t.drager));

        var tool5 = Tool<FoamTool>(Ui("Tool5", bar, 0, -150));
        tool5.colliders = new[] { face };
        tool5.foamAddContainer = foams;
        tool5.foamPrefab = Resources.Load<GameObject>("Level5/Foam");
        tool5.onComplete.AddListener(view.OnTool5Complete);

        // Tool6 takes Tool4's slot once the make-up is off.
        var tool6 = Tool<FoamCleanTool>(Ui("Tool6", bar, 0, -50));
        Ui("Image", tool6.transform).SetActive(false);
        ui.tool4Notice = Ui("Notice", tool6.transform, 40, 40);
        tool6.foamTools = new[] { tool5 };
        tool6.onComplete.AddListener(view.OnTool6Complete);
        var drag6 = tool6.drager;
        // Three listeners run on drag begin, in this order: the animation, OnTool6Start, then
        // hiding the hand tip.
        drag6.onDragBegin.AddListener(ui.Tool6ShowAnim);
        drag6.onDragBegin.AddListener(d => ui.OnTool6Start());
        drag6.onDragBegin.AddListener(d => ui.HideHandTip());
        // Tool6 is built hidden, at Tool4's slot of y -50.
        tool6.gameObject.SetActive(false);

        // The second bar and the masks bar it shows.
        RectTransform second = ui.secondBar = Panel("SecondBar", left, -120);
        SecondBarContent(second);
        second.gameObject.SetActive(false);
        // The handler takes the text after the four letters of "Mask", so Mask2 gives 2.
        RectTransform masks = ui.maskContent = IconBar("Masks", ui.transform, "Mask", 0, 4, go => ui.ChangeMask(int.Parse(go.name.Substring(4))), 2000);
        ui.masks = new Sprite[4];
        ui.masksUse = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            ui.masks[i] = Art("Level5/mask" + i + ".png");
            ui.masksUse[i] = Art("Level5/mask_use" + i + ".png");
            var icon = masks.GetChild(i).GetComponent<ToolIconButton>();
            // Masks 2 and 3 are locked behind the Full_Decora purchase and get a Lock overlay,
            // while masks 0 and 1 stay free.
            if (i >= 2)
            {
                icon.lockType = ToolIconButton.LockType.IAP;
                icon.iapShopType = IapPopUp.IapShopType.Full_Decora;
                Ui("Lock", icon.transform);
            }
        }
        Btn("MaskDone", masks, ui.OnCompleteChoseMask, 0, -250);
        masks.gameObject.SetActive(false);
        RectTransform plate = ui.maskPlate = Rt(Ui("MaskPlate", ui.transform, 531, -220, 220, 160));
        // The plate's collider is 220 x 160 like its rect, and it is the only collider the mask
        // tool is given.
        Box(plate.gameObject, 220, 160);
        Ui("Tip", plate).SetActive(false);
        Ui("UsedMask", plate).SetActive(false);
        maskTool.colliders = new[] { plate.GetComponent<Collider2D>() };
        maskTool.onDragStart.AddListener(ui.OnDragMaskStart);
        maskTool.onDragOver.AddListener(ui.OnDragMaskOver);
        maskTool.onDragDone.AddListener(ui.OnPickUpMaskComplete);
        ui.handTip = Rt(Ui("HandTip", ui.transform));
        ui.handTip.gameObject.SetActive(false);

        // The closing story, off screen to the right until it slides in.
        var story = Obj("Story", page.transform, 1300).AddComponent<SpaPageStoryController>();
        page.storyController = story;
        story.preloadTexturePaths = new[] { "Level_Spa/LV6.png", "Level_Spa/sleep.png" };
        story.storyMat = new Material((Shader)null);
        story.SleepMat1 = new Material((Shader)null);
        story.anim = Skeleton("Anim", story.transform, true);
        story.talkUIController = Talk(story.transform);
        story.btnSkip = Btn("Skip", story.transform, story.OnClickSkip, 500, 300).transform;
        // Scale zero hides Skip, and Driver.Refused turns down taps on it until something scales
        // it up.
        story.btnSkip.localScale = Vector3.zero;

        // The next-season teaser.
        RectTransform next = page.nextStory = Panel("NextStory", page.transform);
        // The teaser's background is black with zero alpha, so it is fully transparent.
        Ui("Bg", next, 0, 0, 1280, 720).GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Label("Text", next);
        next.gameObject.SetActive(false);
    }
}
