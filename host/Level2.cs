/*
 * Registers a builder for the Level2 scene and a build function for the TimetablePopup prefab,
 * then assembles both from the shared Builders pieces. BuildLevel2 creates the page manager and
 * hands its story, game and UI controllers the sprites, colliders, animators and panels they
 * drive. Each first-bar and book tool is a CollisionTriggerTool that calls a handler on one of
 * those controllers when it meets its colliders. Many pieces start inactive, transparent or at
 * zero scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Level2, the classroom: the room (desk, board with the timetable, rubbish, stains, plane and love
// letter), the first bar's five tools, the opened school bag with its books, and the timetable puzzle.
public static partial class Builders
{
    static partial void RegisterLevel2()
    {
        SceneManager.Register("Level2", BuildLevel2);
        Prefab("TimetablePopup", BuildTimetablePopup);
    }

    static void BuildLevel2()
    {
        var page = Obj("ClassRoomPage").AddComponent<ClassRoomPageManager>();
        Particles(page);
        page.m_StoryController = Add<ClassRoomStoryController>(Obj("Story"));
        var game = page.m_GameController = Add<ClassRoomGameController>(Obj("GameController"));
        // The room; the container is what the zooms scale, its origin at the screen centre where
        // the stains are, so a zoom keeps them under the rag.
        Transform room = Obj("Classroom").transform;
        game.m_Container = room;
        var desk = Spr("Desk", room, 0, -150, 400, 150).GetComponent<Collider2D>();
        var board = Spr("Board", room, 0, 220, 400, 160).GetComponent<Collider2D>();
        var timetable = Spr("Timetable", board.transform, 0, 0, 100, 100, false);
        // The timetable gets no collider of its own, so Tool3 is tested against the board; it
        // starts fully transparent and inactive.
        timetable.color = new Color(1, 1, 1, 0);
        timetable.gameObject.SetActive(false);
        game.m_Timetable = timetable.transform;
        var rubbish = new Collider2D[3];
        game.RubishPaticlePos = new Vector3[3];
        for (int i = 0; i < 3; i++)
        {
            rubbish[i] = Spr("Rubbish" + (i + 1), room, 300 + i * 150, -300, 80, 80).GetComponent<Collider2D>();
            // The room has no parent and sits at the origin, so the stored world positions are x
            // 300, 450 and 600 at y -300.
            game.RubishPaticlePos[i] = rubbish[i].transform.position;
        }
        var stains = new Collider2D[2];
        for (int i = 0; i < 2; i++)
        {
            // Each collider sits on a child of a holder at x -40 or 40, and only that child is
            // deactivated, not the holder.
            stains[i] = Spr("Stain", Obj("Stain" + (i + 1), room, i * 80 - 40, 0).transform, 0, 0, 60, 60).GetComponent<Collider2D>();
            stains[i].gameObject.SetActive(false);
        }
        game.m_AnimatorPlane = Add<Animator>(Obj("PaperPlane", room));
        game.m_AnimatorLoveLetter = Add<Animator>(Obj("LoveLetter", room));
        game.m_AnimatorPlane.gameObject.SetActive(false);
        game.m_AnimatorLoveLetter.gameObject.SetActive(false);
        // The mask has no parent, so it lies outside the room and is not scaled by the zooms.
        game.BlackMask = Spr("BlackMask", null, 0, 0, 1280, 720, false).gameObject;
        game.BlackMask.SetActive(false);
        // The UI, its left edge at x = -640.
        Transform canvas = Panel("Canvas", null, -640, 0);
        var ui = page.m_UiController = Add<ClassRoomUIController>(canvas.gameObject);
        ui.m_BtnHome = Rt(Ui("BtnHome", canvas, 60, 420));
        ui.m_BtnStore = Rt(Ui("BtnStore", canvas, 180, 420));
        ui.m_BtnMoregame = Rt(Ui("BtnMoregame", canvas, 60, 320));
        ui.m_BtnProgress = Rt(Btn("BtnProgress", canvas, null, 1380, 250).gameObject);
        // The button is made with no handler; this listener passes the progress button itself to
        // ShowProgressPopup.
        ui.m_BtnProgress.GetComponent<Button>().onClick.AddListener(() => ui.ShowProgressPopup(ui.m_BtnProgress));
        // At x -90 inside a canvas placed at -640, the bar starts left of the canvas's left edge.
        RectTransform bar = ui.m_FirstBar = Panel("FirstBar", canvas, -90, 0);
        Ui("Bg", bar, 0, 0, 150, 650);
        var tool1 = Tool(Ui("Tool1", bar, 0, 240), ui.OnDragCloseSchoolBag, desk);
        var tool2 = Tool(Ui("Tool2", bar, 0, 120), game.OnTool2Hover, rubbish);
        // Only Tool2 and Tool5 set sendEveryFrame; the other three tools keep the default.
        tool2.sendEveryFrame = true;
        Particle("Dust", tool2.transform);
        Tool(Ui("Tool3", bar, 0, 0), game.OnTool3Click, board);
        Tool(Ui("Tool4", bar, 0, -120), game.OnTool4Hover, desk);
        var tool5 = Tool(Ui("Tool5", bar, 0, -240), game.OnTool5Hover, stains);
        tool5.sendEveryFrame = true;
        tool5.onDragBegin.AddListener(game.OnTool5DragBegin);
        tool5.onDragEnd.AddListener(game.OnTool5DragEnd);
        ui.m_SecondBar = Panel("SecondBar", canvas, -120, 0);
        SecondBarContent(ui.m_SecondBar);
        // The opened bag: books below lift straight up to the bag's Top, then go to their
        // same-named slots; the last one closes the bag.
        RectTransform bag = ui.m_SchoolBag = Panel("SchoolBag", canvas, 640, 0);
        // Top is added to the collider list first, so it comes before the three slots in every
        // book's array.
        var top = Box(Ui("Top", bag, 0, -60, 500, 40), 500, 40);
        Transform slots = Panel("Slots", bag), books = Panel("Books", bag);
        var colliders = new List<Collider2D> { top };
        ui.SchoolImg = new Sprite[3];
        for (int i = 1; i <= 3; i++)
        {
            var slot = Box(Ui("Book_" + i, slots, i * 150 - 300, 120), 100, 100);
            Ui("Book", slot.transform).SetActive(false);
            colliders.Add(slot);
            // SchoolImg holds the "_up" sprites and SchoolImgCache the plain ones, which the books
            // show at the start.
            ui.SchoolImg[i - 1] = Art("Level2/book" + i + "_up");
            ui.SchoolImgCache[i - 1] = Art("Level2/book" + i);
        }
        for (int i = 1; i <= 3; i++)
        {
            // Book i shares slot i's x (-150, 0 or 150) but sits at y -120, below the slot at 120.
            GameObject book = Ui("Book_" + i, books, i * 150 - 300, -120);
            book.GetComponent<Image>().sprite = ui.SchoolImgCache[i - 1];
            // Each book gets its own array from ToArray, all holding the same four colliders.
            var tool = Tool(book, ui.OnDragBookInCollider, colliders.ToArray());
            tool.maxSendCount = 0;
            tool.drager.DragDirect = new Vector3(0, 1, 0);
            tool.onDragEnd.AddListener(ui.OnDragCancel);
        }
        bag.gameObject.SetActive(false);
    }

    // Five pieces stacked as the whole timetable; they move to the start slots, each is dragged to
    // its end slot, whose tip then stays shown. "Close" cancels.
    static GameObject BuildTimetablePopup()
    {
        var popup = Popup<TimetablePopup>("TimetablePopup");
        popup.m_DragStartSlot = new List<RectTransform>();
        popup.m_DragItemList = new List<RectTransform>();
        // Piece i's start slot lies at x = starts[i] * 120 - 240: piece 1 at 0, piece 2 at 240,
        // piece 3 at -240.
        int[] starts = { 2, 4, 0, 3, 1 };
        for (int i = 0; i < 5; i++)
        {
            var end = Box(Ui("End" + (i + 1), popup.container, i * 120 - 240, 100), 100, 100);
            GameObject tip = Ui("Tip", end.transform);
            Anim(tip, "Tip");
            tip.SetActive(false);
            // Start slots are listed in piece order, so m_DragStartSlot[i] belongs to piece i
            // while their x positions follow starts.
            popup.m_DragStartSlot.Add(Panel("Start" + (i + 1), popup.container, starts[i] * 120 - 240, -200));
            // Every piece is built at the container's origin, which is how the five stack.
            var piece = Tool(Ui("Piece" + (i + 1), popup.container), popup.OnItemHover, end);
            piece.draggingTips = new[] { tip };
            // Both the tool and its drag start disabled.
            piece.enabled = piece.drager.enabled = false;
            // The first three pieces are full size and the last two half size.
            piece.transform.localScale = Vector3.one * (i < 3 ? 1 : 0.5f);
            popup.m_DragItemList.Add(Rt(piece.gameObject));
        }
        popup.m_Progress = Label("Progress", popup.container, 0, 250).transform;
        Btn("Close", popup.container, popup.Close, 300, 300);
        return popup.gameObject;
    }
}
