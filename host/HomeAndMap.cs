/*
 * Registers builders for the home and map scenes; each builder makes its scene's objects in code
 * and fills the page controller's fields with them. The home page gets its skeleton animations,
 * the Play button with its particle and arrow, and a row of three buttons at the top left. The map
 * gets a camera, one marker per MapMarkers entry, decorations, a moving cloud and its UI buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The home screen and the map of the six levels.
public static partial class Builders
{
    // Marker positions along the road, level 1 first; Corner lies between level 1 and 2.
    static readonly Vector2[] MapMarkers =
    {
        new Vector2(-540, -260), new Vector2(-300, -100), new Vector2(-120, -40),
        new Vector2(60, 0), new Vector2(240, 60), new Vector2(420, 120)
    };

    static partial void RegisterHomeAndMap()
    {
        SceneManager.Register("HomePage", BuildHome);
        SceneManager.Register("MapPage", BuildMap);
    }

    static void BuildHome()
    {
        HomePageManager page = Obj("HomePage").AddComponent<HomePageManager>();
        Particles(page);
        // Resources.Load returns null when no clip lies at that path.
        page.bgMusic = Resources.Load<AudioClip>("Home/bgm");
        page.privacyUrl = "https://example.com/privacy";
        page.StartPage = Skeleton("StartPage", page.transform, false);
        page.Logo = Skeleton("Logo", page.transform, true);
        page.Standby = Skeleton("Standby", page.transform, true);
        Transform ui = Panel("UI", page.transform);
        page.ShowUI = Anim(ui.gameObject, "ShowUI");
        // Play is a RawImage with a Button whose click runs OnClickPlay. Its particle and the
        // arrow are children of it, so they move with it.
        page.btnPlay = Panel("btnPlay", ui, 0, -200).gameObject.AddComponent<RawImage>();
        page.btnPlay.gameObject.AddComponent<Button>().onClick.AddListener(page.OnClickPlay);
        Particle("Particle", Obj("PlayParticle", page.btnPlay.transform).AddComponent<Particle2DUGUI>().transform);
        page.btnArrow = Panel("btnArrow", page.btnPlay.transform).gameObject.AddComponent<RawImage>();
        // The three top-left buttons are 120 apart, at x -560, -440 and -320.
        Btn("btnReset", ui, page.OnClickReset, -560, 300);
        Btn("btnRateUs", ui, page.OnClickRateus, -440, 300);
        Btn("btnPrivacy", ui, page.OnClickPrivacy, -320, 300);
    }

    static void BuildMap()
    {
        MainCamera();
        MapPageManager page = Obj("MapPage").AddComponent<MapPageManager>();
        Particles(page);
        MapPageViewController view = Obj("MapView").AddComponent<MapPageViewController>();
        page.viewController = view;
        view.mapStatusGray = Art("Map/status_gray");
        view.mapStatusUnlocked = Art("Map/status_unlocked");
        view.mapStatusCurrent = Art("Map/status_current");
        view.mapStatusClick = Art("Map/status_click");
        view.container = Obj("Map", view.transform).transform;
        // Locked markers are gray with their colliders off; Awake turns the unlocked ones on.
        view.roadLvs = Obj("roadLvs", view.container).transform;
        // Markers are named X1 to X6, each with a Point child 40 above it.
        for (int i = 0; i < MapMarkers.Length; i++)
        {
            SpriteRenderer marker = Spr("X" + (i + 1), view.roadLvs, MapMarkers[i].x, MapMarkers[i].y);
            marker.sprite = view.mapStatusGray;
            marker.GetComponent<Collider2D>().enabled = false;
            Obj("Point", marker.transform, 0, 40);
        }
        // Corner, Langan and sign are made without a collider.
        view.Corner = Spr("Corner", view.container, -420, -180, 100, 100, false).transform;
        view.Langan = Spr("Langan", view.container, -420, -130, 100, 100, false).transform;
        view.sign = Spr("sign", view.container, 0, 0, 100, 100, false).transform;
        Spr("Shop", view.container, 560, -280);
        // The cloud runs between -740 and 740, which is 100 past each screen side at ±640.
        MoveObjInScreen cloud = Spr("Cloud", view.container, 0, 280, 200, 100).gameObject.AddComponent<MoveObjInScreen>();
        cloud.speed = 300;
        cloud.leftX = -740;
        cloud.rightX = 740;
        // The map view is this input manager's only receiver.
        Obj("SpriteLayerInput").AddComponent<SpriteLayerInputManager>().receivers = new[] { view.gameObject };
        MapUIController ui = Panel("MapUI").gameObject.AddComponent<MapUIController>();
        page.uiController = ui;
        // The buttons slide in from off screen; only the sound toggle has a handler.
        ui.btnHome = Rt(Ui("btnHome", ui.transform, -580, 60));
        ui.btnMoregame = Rt(Ui("btnMoregame", ui.transform, -460, 60));
        ui.btnSound = Ui("btnSound", ui.transform, 580, 60).AddComponent<Toggle>();
        ui.btnStore = Rt(Ui("btnStore", ui.transform, 700, 0));
    }
}
