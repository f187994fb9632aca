/*
 * Registers, under fixed names, factories that build each shared popup or layer in code. Each
 * factory makes the root object with its controller, adds labels, images and buttons inside the
 * popup's container, and wires every button straight to a controller method. It returns the root
 * object, and all positions are offsets within the container.
 */
using UnityEngine;
using UnityEngine.UI;

// The prefabs every scene may load: loading screen, block layer, confirm, storyboard, store, rate
// us, present and the checklists.
public static partial class Builders
{
    static void RegisterCommonPrefabs()
    {
        Prefab("Loading", () => Obj("Loading").AddComponent<Loading>().gameObject);
        Prefab("BlockLayer2", () => Obj("BlockLayer2").AddComponent<BlockLayer>().gameObject);
        // Yes and No share one row, 100 to either side of the centre.
        Prefab("ConfirmPopUp", () =>
        {
            var popup = Popup<ConfirmPopUpController>("ConfirmPopUp");
            popup.txtInfo = Label("Info", popup.container);
            Btn("Yes", popup.container, popup.OnClickYes, -100, -100);
            Btn("No", popup.container, popup.OnClickNo, 100, -100);
            return popup.gameObject;
        });
        Prefab("StoryBoardPopup", () =>
        {
            var popup = Popup<StoryBoardPopup>("StoryBoardPopup");
            popup.picture = Ui("Picture", popup.container).GetComponent<Image>();
            popup.info = Label("Info", popup.container, 0, -200);
            Btn("StoryBoard", popup.container, popup.Close, 0, 0);
            return popup.gameObject;
        });
        Prefab("IapPopUp", () =>
        {
            var popup = Popup<IapPopUp>("IapPopUp");
            Btn("FullVersion", popup.container, popup.OnClickFullVersion, 0, 150);
            Btn("AllContent", popup.container, popup.OnClickAllContent, 0, 50);
            Btn("AllLevels", popup.container, popup.OnClickAllLevels, 0, -50);
            Btn("NoAds", popup.container, popup.OnClickNoAds, 0, -150);
            // Of all the buttons, only Video is kept in a controller field, so that one offer
            // stays reachable from the controller.
            popup.videoOffer = Btn("Video", popup.container, popup.OnClickVideo, 200, 0).gameObject;
            Btn("Close", popup.container, popup.Close, 300, 300);
            return popup.gameObject;
        });
        Prefab("RateUsPopUp", () =>
        {
            var popup = Popup<RateUsPopUp>("RateUsPopUp");
            // The five stars share one handler and are spaced 60 apart: i = 1 gives x = -120 and i
            // = 5 gives x = 120.
            for (int i = 1; i <= 5; i++)
            {
                Btn("Star" + i, popup.container, popup.OnClickRate, i * 60 - 180, 0);
            }
            Btn("Later", popup.container, popup.Close, 0, -150);
            return popup.gameObject;
        });
        Prefab("PresentPopup", () =>
        {
            var popup = Popup<PresentPopupController>("PresentPopup");
            Btn("Present", popup.container, popup.OnClickOpen);
            return popup.gameObject;
        });
        // The four checklist popups are built alike and differ only in name. C# gives each pass of
        // a foreach a fresh variable, so each captured factory builds its own name.
        foreach (string name in new[] { "ClassRoomChecklistPopup", "CateenChecklistPopup", "MakeupChecklistPopup", "SpaCheckListPopup" })
        {
            Prefab(name, () =>
            {
                var popup = Popup<CheckListPopup>(name);
                // The marks run down from y 100 in steps of 50, so Step1 is at 100 and Step5 is at
                // -100.
                popup.stepMarks = new GameObject[5];
                for (int i = 0; i < 5; i++)
                {
                    popup.stepMarks[i] = Ui("Step" + (i + 1), popup.container, 0, 100 - i * 50).gameObject;
                }
                Btn("Close", popup.container, popup.Close, 300, 300);
                return popup.gameObject;
            });
        }
    }
}
