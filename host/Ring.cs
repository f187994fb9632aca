/*
 * Registers builders for three Level1 ring popups and fills in the makeup page's story view. Each
 * popup builder starts from Popup, which supplies the root, mask and container, lists the sprite
 * paths the popup preloads and wires its buttons and parts to the controller's handlers. The ring
 * popup's five parts, their drop slots and their scatter points share the names r-1 to r-5 and
 * take their layout from RingSlots.
 */
using UnityEngine;
using UnityEngine.UI;

// Level1's ring intro: the story view with its talk UI, and the three ring popups.
public static partial class Builders
{
    /// <summary>
    /// Slot positions in the ring popup's container, one per part r-1 to r-5; index 0 is the top
    /// slot at (0, 250) and the other four pair off mirrored across x = 0.
    /// </summary>
    static readonly Vector2[] RingSlots = { new Vector2(0, 250), new Vector2(95, 180), new Vector2(60, 70), new Vector2(-60, 70), new Vector2(-95, 180) };

    static partial void RegisterRing()
    {
        Prefab("RingSelectPopup", () =>
        {
            var popup = Popup<RingSelectPopupController>("RingSelectPopup");
            popup.preloadSpritePaths = new[] { "comm/box/bg.png", "Level1/ringpopup/text.png", "Level1/ringpopup/ontableBtn.png", "Level1/ringpopup/underBed.png" };
            popup.bg = Ui("Bg", popup.container, 0, 0, 600, 400).GetComponent<Image>();
            popup.txt = Ui("Text", popup.container, 0, 100, 400, 80).GetComponent<Image>();
            popup.onTable = Btn("OnTable", popup.container, popup.OnClickOnTable, -150, -80);
            popup.underBed = Btn("UnderBed", popup.container, popup.OnClickUnderBed, 150, -80);
            return popup.gameObject;
        });
        Prefab("UnderBedPopup", () =>
        {
            var popup = Popup<UnderBedPopupController>("UnderBedPopup");
            popup.preloadSpritePaths = new[] { "Level1/underBedPic.png" };
            popup.bg = Ui("Bg", popup.container, 0, 0, 800, 600).GetComponent<Image>();
            Btn("Close", popup.container, popup.Close, 300, 250);
            return popup.gameObject;
        });
        Prefab("RingPopup", () =>
        {
            var popup = Popup<RingPopupController>("RingPopup");
            Transform box = popup.container;
            popup.preloadSpritePaths = new[] { "Level1/ringpopup/r-1.png", "Level1/ringpopup/r-2.png", "Level1/ringpopup/r-3.png",
                "Level1/ringpopup/r-4.png", "Level1/ringpopup/r-5.png", "Level1/ringpopup/Ring.png", "Level1/ringpopup/Bg.png", "Level1/ringpopup/wire.png" };
            popup.bg = Ui("Bg", box, 0, 0, 1000, 700).GetComponent<Image>();
            popup.ring = Ui("Ring", box, 0, 160, 300, 300).GetComponent<Image>();
            popup.wire = Ui("Wire", box, 0, 160, 300, 300).GetComponent<Image>();
            // The wire shares the ring's rectangle and starts fully transparent.
            popup.wire.color = new Color(1, 1, 1, 0);
            // Parts start assembled on their slots; the same-named points (the frame is shared) are where they scatter.
            Transform slots = Panel("Slots", box);
            popup.topParts = Panel("TopParts", box);
            popup.bottomPartsPoints = Panel("BottomPartsPoints", box);
            var parts = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                string name = "r-" + (i + 1);
                var slot = Box(Panel(name, slots, RingSlots[i].x, RingSlots[i].y).gameObject, 80, 80);
                GameObject part = Ui(name, popup.topParts, RingSlots[i].x, RingSlots[i].y, 80, 80);
                parts[i] = part.GetComponent<Image>();
                // Each part is a drag tool tested only against its own slot's 80 by 80 box, so
                // part r-2 raises OnPartHover only over slot r-2.
                var tool = Tool(part, popup.OnPartHover, slot);
                // These handlers capture no popup; they reach the light through
                // RingPopupController.Instance at the moment the drag begins or ends.
                tool.onDragBegin.AddListener(t => RingPopupController.Instance.ShowLight());
                tool.onDragEnd.AddListener(t => RingPopupController.Instance.HideLight());
                // Scatter points: x runs -300, -150, 0, 150, 300 and y alternates -200 and -230;
                // for i = 3 that is (150, -230), turned 70 degrees (3 * 70 - 140) at 0.8 scale.
                Transform point = Panel(name, popup.bottomPartsPoints, i * 150 - 300, i % 2 == 0 ? -200 : -230);
                point.localEulerAngles = new Vector3(0, 0, i * 70 - 140);
                point.localScale = Vector3.one * 0.8f;
            }
            popup.part1 = parts[0];
            popup.part2 = parts[1];
            popup.part3 = parts[2];
            popup.part4 = parts[3];
            popup.part5 = parts[4];
            popup.proBar = Ui("ProgressBar", box, 0, -320, 400, 30).AddComponent<ProgressBar>();
            popup.proBar.fillImage = Ui("Fill", popup.proBar.transform, 0, 0, 400, 30).GetComponent<Image>();
            popup.proBar.progress = 0;
            popup.handTip = Rt(Ui("HandTip", box, -84, -233, 60, 60));
            popup.handTip.gameObject.SetActive(false);
            return popup.gameObject;
        });
    }

    static partial void BuildMakeupStory(MakeupPageManager page)
    {
        var view = Obj("StoryView", page.transform).AddComponent<MakeupStoryViewController>();
        view.preloadTexturePaths = new[] { "Level1/VampireBella.png" };
        view.bellaMateria = Resources.Load<Material>("Level1/Bella_Material");
        // Bella.png is put on the material only when it has no main texture.
        if (!view.bellaMateria.mainTexture)
        {
            view.bellaMateria.mainTexture = Resources.Load<Texture2D>("Level1/Bella.png");
        }
        // The story moves in world units (the slide is 7.8); 100 px to the unit here.
        Transform stage = Obj("Stage", view.transform).transform;
        // At scale 100, Bella's local x of -7.8 sits 780 px left of the view's origin.
        stage.localScale = Vector3.one * 100;
        view.container = Obj("Container", stage).transform;
        view.Bella = Skeleton("Bella", view.container, false, -7.8f);
        view.talkUIController = Talk(view.transform);
        view.btnSkip = Btn("Skip", view.transform, view.OnClickSkip, 560, 300).transform;
        // Skip starts both at scale zero and inactive, so showing it takes re-activating it and
        // scaling it up.
        view.btnSkip.localScale = Vector3.zero;
        view.btnSkip.gameObject.SetActive(false);
        page.storyView = view;
    }
}
