using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Level3, the library: the dark room with the light's cord, the paper box and the mystery paper
// on the book pile, the papers, fuse box and door; the first bar's five tools, the garbage, the
// paper UI with the pen; and the shredder, book, line and key popups. Screen centre is the origin.
public static partial class Builders
{
    static partial void RegisterLevel3()
    {
        SceneManager.Register("Level3", BuildLevel3);
        Prefab("PaperShredderPopUp", BuildLibShredderPopup);
        Prefab("BookPopUp", BuildLibBookPopup);
        Prefab("LinePopUp", BuildLibLinePopup);
        Prefab("KeyPopup", BuildLibKeyPopup);
    }

    // A first-bar item with its hand tip; locked-looking items carry a "Select" cover and start
    // with the drag off until EnableMenuItem.
    static CollisionTriggerTool LibBarItem(Transform bar, string name, float y, bool select, UnityAction<CollisionTriggerTool> onTrigger, params Collider2D[] colliders)
    {
        var tool = Tool(Ui(name, bar, 0, y), onTrigger, colliders);
        Ui("UIHandTips", tool.transform, 40, -30).SetActive(!select);
        if (select)
        {
            Ui("Select", tool.transform);
            tool.drager.enabled = false;
        }
        return tool;
    }

    static void BuildLevel3()
    {
        Add<CameraShake>(MainCamera().gameObject);
        var page = Obj("LibraryPage").AddComponent<LibraryPageManager>();
        Particles(page);
        var view = page.gameViewController = Add<LibraryGameViewController>(Obj("GameView"));
        page.gameObject.AddComponent<SpriteLayerInputManager>().receivers = new[] { view.gameObject };
        // The room, what the zoom scales.
        Transform room = (view.scenes = Obj("Scenes", view.transform)).transform;
        // The light's cord; its parent lamp plays the light's animation.
        GameObject lamp = Spr("Lamp", room, -200, 250, 0, 0, false).gameObject;
        Anim(lamp, "LampOn");
        Spr("light", lamp.transform, 0, -60, 40, 80);
        Spr("PaperBox", room, 400, -180, 120, 100);
        var pile = Spr("BookPile", room, 200, -20, 160, 120).GetComponent<Collider2D>();
        view.Book = pile.gameObject;
        view.Book2 = Spr("BookShelved", room, 200, -20, 0, 0, false).gameObject;
        view.Book2.SetActive(false);
        view.MisteryPaper = Spr("MisteryPaper", room, 200, 40, 0, 0, false).gameObject;
        Anim(view.MisteryPaper, "PaperOpen").clip.length = 2;
        Spr("pen", view.MisteryPaper.transform, 40, 0, 0, 0, false).gameObject.SetActive(false);
        var paper = Spr("Paper", room, -100, -130, 100, 60).GetComponent<Collider2D>();
        var paper2 = Spr("Paper2", room, 50, -160, 100, 60).GetComponent<Collider2D>();
        view.Paper = paper.gameObject;
        view.Paper2 = paper2.gameObject;
        var fuseBox = Spr("FuseBox", room, 450, 150, 100, 100).GetComponent<Collider2D>();
        var door = Spr("Door", room, 0, 100, 160, 200).GetComponent<Collider2D>();
        view.DarkObjs = new[] { Spr("DarkRoom", room, 0, 0, 0, 0, false), Spr("DarkShelf", room, 200, 0, 0, 0, false) };
        foreach (SpriteRenderer dark in view.DarkObjs)
        {
            dark.color = new Color(0, 0, 0, 0.8f);
        }
        view.DarkBg = Spr("DarkBg", room, 0, 0, 0, 0, false).gameObject;
        view.DarkBg.SetActive(false);
        // The story: Ashley (hidden until it starts), the white light, the talk and the skip.
        page.skeletonAnim = Skeleton("Ashley", page.transform, true, -300, -100);
        page.witeLight = Spr("WhiteLight", page.transform, 0, 0, 0, 0, false);
        Anim(page.witeLight.gameObject, "WhiteLight");
        page.witeLight.gameObject.SetActive(false);

        // The UI, its left edge at x = -640.
        Transform canvas = Panel("Canvas", null, -640, 0);
        var ui = page.uiController = Add<LibraryUIController>(canvas.gameObject);
        page.lightNotice = Ui("LightNotice", canvas, 480, 150);
        page.paperNotice = Ui("PaperNotice", canvas, 1040, -100);
        page.lightNotice.SetActive(false);
        page.paperNotice.SetActive(false);
        ui.btnHome = Rt(Ui("BtnHome", canvas, 60, 420));
        ui.btnStore = Rt(Ui("BtnStore", canvas, 180, 420));
        ui.btnMoregame = Rt(Ui("BtnMoregame", canvas, 60, 320));
        ui.btnProgress = Rt(Btn("BtnProgress", canvas, null, 1380, 250).gameObject);
        ui.btnProgress.GetComponent<Button>().onClick.AddListener(() => ui.ShowProgressPopup(ui.btnProgress));
        ui.secondBar = Panel("SecondBar", canvas, -120, 0);
        SecondBarContent(ui.secondBar);
        // The garbage piles with their numbered colliders, and the rag's tips over them.
        ui.garbage = Panel("Garbage", canvas, 640, 0);
        var piles = new Collider2D[3];
        var tips = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            float x = i * 250 - 250, y = i == 1 ? -300 : -250;
            piles[i] = Box(Ui("Garbage" + (i + 1), ui.garbage, x, y), 100, 80);
            tips[i] = Ui("Tip" + (i + 1), ui.garbage, x, y + 80);
            tips[i].SetActive(false);
        }
        ui.garbage.gameObject.SetActive(false);
        // The first bar: child 0 its background, then the five tools.
        RectTransform bar = ui.firstBar = Panel("FirstBar", canvas, -90, 0);
        Ui("Bg", bar, 0, 0, 150, 650);
        var rag = LibBarItem(bar, "RagTool", 240, false, view.OnCleanGarbage, piles);
        rag.sendEveryFrame = true;
        rag.draggingTips = tips;
        Particle("Dust", rag.transform);
        LibBarItem(bar, "paperShredder", 120, false, ui.OnClickPaperShredder, paper, paper2);
        // The books tool is a level tool: locked until all levels are bought.
        var book = LibBarItem(bar, "Book", 0, true, ui.OnClickBook, pile);
        book.lockType = BaseTool.LockType.IAP;
        book.iapShopType = IapPopUp.IapShopType.Full_Level;
        Ui("Lock", book.transform, 30, 30);
        LibBarItem(bar, "Line", -120, true, ui.OnClickLine, fuseBox);
        // The key popup gives the light tool back, so it may open the popup again.
        var light = LibBarItem(bar, "Light", -240, true, ui.OnClickKey, door);
        light.maxSendCount = 0;
        light.onDragBegin.AddListener(t => view.OnDragLightStart());
        light.onDragEnd.AddListener(t => view.OnDragLightEnd());

        // The mystery paper opened: the pen rubs the painter until the checker is covered.
        GameObject paperUi = view.PaperUI = Panel("PaperUI", canvas, 640, 0).gameObject;
        var paperPop = paperUi.AddComponent<LibraryMisteryPaperPopUp>();
        Transform box = Panel("Container", paperUi.transform);
        Ui("Bg", box, 0, 0, 600, 300);
        Ui("Image", box, 280, 0, 80, 80);
        GameObject scribble = Panel("Scribble", box).gameObject;
        ((RectTransform)scribble.transform).sizeDelta = new Vector2(480, 80);
        scribble.AddComponent<RawImage>();
        var painter = scribble.AddComponent<RenderTexturePainter>();
        painter.brushSize = 60;
        var check = scribble.AddComponent<PaintCompleteChecker>();
        check.brushSize = 60;
        view.Pen = Ui("Pen", box, -300, 0, 60, 120);
        Anim(view.Pen, "PenShake");
        var pen = Tool<DragPaintTool>(view.Pen);
        pen.check = check;
        pen.renderTexture = painter;
        pen.touchPos = Panel("Tip", view.Pen.transform);
        // The pen's rubbing sound while it is dragged.
        pen.dragingToolSoundPath = "lv2/blusher_use";
        pen.drager.onDragBegin.AddListener(d => view.OnDragPenStart());
        pen.paintComplete.AddListener(() => view.OnCompletePaper(pen));
        pen.paintComplete.AddListener(() => paperPop.OnPainterPaperComPlete(pen.drager));
        view.PenNotice = Ui("PenNotice", box, -200, -60);
        paperUi.SetActive(false);

        page.talkUI = Talk(canvas);
        Label("Text", page.talkUI.right);
        page.skip = Add<UITouchScale>(Ui("Skip", canvas, 1200, 300));
        page.skip.gameObject.SetActive(false);
    }

    // Papers dragged into the shredder; the last one in closes the popup.
    static GameObject BuildLibShredderPopup()
    {
        var popup = Popup<PaperShredderPopUp>("PaperShredderPopUp");
        var shredder = Box(Ui("Shredder", popup.container, 250, 0, 150, 150), 150, 150);
        popup.papers = Panel("Papers", popup.container);
        for (int i = 0; i < 3; i++)
        {
            Tool(Ui("Sheet" + (i + 1), popup.papers, -250, 120 - i * 120), popup.OnPaperInShredder, shredder);
        }
        return popup.gameObject;
    }

    // Five books below their same-named slots (each slot before its book in sibling order).
    static GameObject BuildLibBookPopup()
    {
        var popup = Popup<LibraryBookPopUp>("BookPopUp");
        Transform shelf = Panel("Shelf", popup.container);
        popup.books = new RectTransform[5];
        popup.booksPos = new Vector3[5];
        popup.particlsPos = new Vector3[5];
        var slots = new Collider2D[5];
        for (int i = 0; i < 5; i++)
        {
            slots[i] = Box(Ui("Book" + (i + 1), shelf, i * 110 - 220, 100, 80, 100), 80, 100);
            popup.particlsPos[i] = slots[i].transform.localPosition;
        }
        for (int i = 0; i < 5; i++)
        {
            popup.booksPos[i] = new Vector3(i * 110 - 220, -150, 0);
            GameObject book = Ui("Book" + (i + 1), shelf, i * 110 - 220, -150, 80, 100);
            Tool(book, popup.OnBoxInBook, slots[i]);
            popup.books[i] = Rt(book);
        }
        return popup.gameObject;
    }

    // Six lines, each a handle whose drag stretches its wire toward its box; a line that meets
    // its box calls OnCollisionCheck with its index. "Close" gives up.
    static GameObject BuildLibLinePopup()
    {
        var popup = Popup<LIbraryLinePopup>("LinePopUp");
        popup.LineObj = new GameObject[6];
        popup.LineCompleteObj = new GameObject[6];
        popup.particlePos = new Vector3[6];
        for (int i = 0; i < 6; i++)
        {
            float y = 150 - i * 60;
            GameObject handle = Ui("Line" + (i + 1), popup.container, -300, y, 40, 40);
            Box(handle, 40, 40);
            var line = handle.AddComponent<DragLine>();
            line.dragTarget = Panel("Wire", handle.transform);
            line.dragTarget.gameObject.AddComponent<Image>();
            line.dragTarget.pivot = new Vector2(0, 0.5f);
            line.dragTarget.sizeDelta = new Vector2(50, 20);
            line.targetBox = Box(Ui("Box" + (i + 1), popup.container, 0, y, 100, 50), 100, 50);
            // A persistent call with the line's index: bound to the line, so a copy's line calls
            // its own popup.
            line.BoxCollision.AddListener(Bind<DragLine>(LibLineHit, line));
            popup.LineObj[i] = line.dragTarget.gameObject;
            GameObject done = popup.LineCompleteObj[i] = Ui("Done", handle.transform, 150, 0, 300, 20);
            done.transform.localScale = new Vector3(0, 1, 1);
            done.SetActive(false);
            popup.particlePos[i] = line.targetBox.transform.localPosition;
        }
        Btn("Close", popup.container, popup.Close, 300, 300);
        return popup.gameObject;
    }

    static void LibLineHit(DragLine line)
    {
        line.GetComponentInParent<LIbraryLinePopup>().OnCollisionCheck(int.Parse(line.name.Substring(4)) - 1);
    }

    // The lock's five slots (Topkey/key1..key5) and five keys below; each key's animation clip is
    // named as the key. "Close" gives up.
    static GameObject BuildLibKeyPopup()
    {
        var popup = Popup<LibraryKeyPopup>("KeyPopup");
        Transform top = Panel("Topkey", popup.container);
        popup.keyAnim = Anim(top.gameObject, "Key1", "Key2", "Key3", "Key4", "Key5");
        popup.keys = new Transform[5];
        popup.keyPos = new Vector3[5];
        popup.particlePos = new Vector3[5];
        for (int i = 0; i < 5; i++)
        {
            var slot = Box(Ui("key" + (i + 1), top, i * 100 - 200, 150, 80, 80), 80, 80);
            popup.particlePos[i] = slot.transform.localPosition;
            popup.keyPos[i] = new Vector3(i * 100 - 200, -150, 0);
            GameObject key = Ui("Key" + (i + 1), popup.container, i * 100 - 200, -150, 60, 100);
            key.transform.localScale = Vector3.one * 0.5f;
            Tool(key, popup.OnKeyInCollision, slot);
            popup.keys[i] = key.transform;
        }
        GameObject glow = Ui("Image (3)", top.Find("key4"));
        Anim(glow, "Glow");
        glow.SetActive(false);
        Btn("Close", popup.container, popup.Close, 300, 300);
        return popup.gameObject;
    }
}
