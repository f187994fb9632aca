/*
 * Runs the mouth makeup popup. A second toolbar shows one icon bar at a time: the lipstick bar,
 * the sticker-colour bar or the tiezhiIcons bar. Whichever bar is the first child of secondContent
 * decides what input does. While the lipstick bar is shown, Update paints onto lisptickPaint for
 * as long as the mouse button is held, and the colliders under mouthContainer are switched off.
 * With any other bar shown, those colliders are switched on, and the handlers add a sticker sprite
 * or draggable diamonds to the mouth. Closing the popup passes this controller to the game view's
 * RefreshMouthStyle.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MakeupLisptickPopupController : BasePopUp
{
    [Space]
    public Transform mouthContainer;
    /// <summary>
    /// Holds the bar currently on show. ShowSecondBar always clears it first, so it normally has a
    /// single child, and Update reads child 0.
    /// </summary>
    public RectTransform secondContent;
    public RectTransform lisptickIcon;
    public RectTransform stickercolorIcons;
    public RectTransform tiezhiIcons;

    /// <summary>
    /// Paints the lipstick. Its paintType and penColor are switched by ChangeLipstickColor, and it
    /// is cleared by OnClickResetButton.
    /// </summary>
    public RenderTexturePainter lisptickPaint;
    public Image head;
    public SpriteRenderer mouthlight;
    public SpriteRenderer sticker;
    public Material diamodSpriteMat;
    /// <summary>
    /// A one-time hint. It is destroyed after its animation, or as soon as a non-lipstick bar is
    /// shown. Unity then treats it as null, so later checks skip it.
    /// </summary>
    public RectTransform handTip;
    /// <summary>
    /// Indexed by the numeric suffix of the clicked button's name in ChangeLipstickColor. There are
    /// 30 entries, so valid suffixes are 0 to 29.
    /// </summary>
    private Color32[] lipstickColors = {
        new Color32(192, 061, 255, 255) ,
        new Color32(101, 061, 255, 255) ,
        new Color32(061, 114, 255, 255) ,
        new Color32(061, 185, 255, 255) ,
        new Color32(061, 255, 247, 255) ,
        new Color32(061, 255, 166, 255) ,
        new Color32(061, 255, 082, 255) ,
        new Color32(153, 255, 061, 255) ,
        new Color32(246, 255, 061, 255),
        new Color32(255, 212, 061, 255) ,
        new Color32(255, 160, 061, 255) ,
        new Color32(255, 115, 061, 255) ,
        new Color32(255, 061, 084, 255) ,
        new Color32(255, 061, 154, 255) ,
        new Color32(255, 061, 224, 255) ,
        new Color32(164, 255, 165, 255) ,
        new Color32(255, 251, 164, 255) ,
        new Color32(255, 169, 164, 255) ,
        new Color32(255, 164, 219, 255) ,
        new Color32(213, 164, 255, 255) ,
        new Color32(164, 215, 255, 255) ,
        new Color32(164, 255, 254, 255) ,
        new Color32(010, 178, 074, 255) ,
        new Color32(158, 178, 010, 255) ,
        new Color32(178, 021, 010, 255) ,
        new Color32(178, 010, 135, 255)  ,
        new Color32(010, 010, 178, 255),
        new Color32(000, 109, 193, 255) ,
        new Color32(219, 219, 219, 255) ,
        new Color32(000, 135, 123, 255) };

    // Use this for initialization
    void Awake()
    {
        // Every bar starts hidden and only appears once ShowSecondBar reparents it under
        // secondContent.
        lisptickIcon.gameObject.SetActive(false);
        stickercolorIcons.gameObject.SetActive(false);
        tiezhiIcons.gameObject.SetActive(false);
    }

    protected override IEnumerator Start()
    {
        // Set before the base Start coroutine is returned, so the field already holds the game
        // view when that coroutine runs.
        checkViewLoaded = MakeupPageManager.Instance.gameViewController;
        return base.Start();
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(lisptickIcon);
        UnlockToolIcons(stickercolorIcons);
        UnlockToolIcons(tiezhiIcons);
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The multicolour mode is the default until a plain colour is picked. paintType is set
        // before Init.
        lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        lisptickPaint.Init();
        lisptickPaint.canvasMat.SetFloat("_BlendSrc", 1);
        // Resets the random-sound counter when the popup starts. OnClose resets it again.
        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }

    protected override void OnShow()
    {
        base.OnShow();
        // The lipstick bar is always the first bar shown, which also starts the hand hint.
        ShowSecondBar(lisptickIcon);
    }

    public void ShowSecondBar(RectTransform bar)
    {
        // Parks the previous bar so that secondContent holds only the new one.
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The bar starts shifted right by 30% of its width and then slides to 0. For example, a
        // 600-wide bar starts at x = 180 and reaches 0 after a 0.1 s delay and a 1 s OutBack
        // tween.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);

        // Matches the container's width to the bar and resets its position, so each bar's slide
        // starts from the same origin.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        // Kills any unfinished slide on this bar, so quick switching between bars doesn't stack
        // tweens.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);

        if (bar == lisptickIcon)
        {
            // Passing true includes inactive children. Every 2D collider under the mouth is
            // therefore off while painting, and the else branch turns them back on.
            foreach (var collider in mouthContainer.GetComponentsInChildren<Collider2D>(true))
            {
                collider.enabled = false;
            }
            //show hand tip
            if (handTip)
            {
                handTip.gameObject.SetActive(true);
                // Moves the hint by (50, 90) four times, restarting each 0.85 s loop. After about
                // 3.4 s it destroys the hint.
                handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 90), 0.85f)
                    .SetLoops(4, LoopType.Restart)
                    .OnComplete(()=> {
                        Destroy(handTip.gameObject);
                    });
            }
        }
        else
        {
            foreach (var collider in mouthContainer.GetComponentsInChildren<Collider2D>(true))
            {
                collider.enabled = true;
            }
            //not show hand tip
            if (handTip)
            {
                // Picking a non-lipstick bar before the hint finishes removes it for good.
                Destroy(handTip.gameObject);
            }
        }
    }

    void ClearSecondBarContent()
    {
        // Only child 0 is handled. It goes back under the popup, is moved off to (2000, 2000) and
        // is deactivated, ready for the next ShowSecondBar.
        if (secondContent.childCount > 0)
        {
            var bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Painting works only when no IapPopUp instance exists and the lipstick bar is the bar on
        // show.
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == lisptickIcon)
        {
            // Drawing runs every frame the button is held. On the release frame GetMouseButton is
            // false, so the else branch reaches EndDraw exactly once.
            if (Input.GetMouseButton(0))
            {
                lisptickPaint.Drawing(Input.mousePosition,null);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                lisptickPaint.EndDraw();
            }
        }
    }

    public void ChangeMouthSticker(GameObject go)
    {
        // Takes the text after the last underscore: "Stick_3" gives "3" and the URL ends in
        // "mousebilibili_3.png". With no underscore, LastIndexOf gives -1, so the whole name is
        // used.
        string name = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string url = $"Level1/mouthpopup/stick/mousebilibili_{name}.png";
        // The sprite is loaded by a coroutine, so the sticker changes a frame or more later.
        StartCoroutine(LoadSpriteAndReplace(url, sticker));
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeLipstickColor(GameObject go)
    {
        string name = go.name.Substring(go.name.LastIndexOf("_") + 1);
        // The suffix "-1" selects the multicolour line. Any other suffix must parse to an index
        // from 0 to 29. For example, "Color_4" sets penColor to lipstickColors[4] and switches to
        // the single-colour line.
        if (name == "-1")
        {
            lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else
        {
            lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
            lisptickPaint.penColor = lipstickColors[int.Parse(name)];
        }
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void AddDiamod(GameObject go)
    {
        Transform diamodRoot = mouthContainer.Find("Diamods");
        // At most 20 diamonds can sit under the Diamods child, and further clicks are ignored.
        if (diamodRoot.childCount >= 20) return;
        Image icon = go.transform.Find("Icon").GetComponent<Image>();
        GameObject temp = new GameObject(icon.sprite.name);
        temp.transform.parent = diamodRoot;
        // childCount already includes the new object, so the first diamond gets z = -0.001 and the
        // tenth gets -0.01. Each later diamond sits a little nearer the camera.
        temp.transform.localPosition = new Vector3(0, 0.6f, diamodRoot.childCount * -0.001f);
        temp.transform.localScale = Vector3.one * 0.5f;
        SpriteRenderer sr = temp.AddComponent<SpriteRenderer>();
        sr.sprite = icon.sprite;
        sr.sortingLayerName = "UI";
        sr.sortingOrder = 5;
        BoxCollider2D bc = temp.AddComponent<BoxCollider2D>();
        // A trigger collider, so Physics2D point queries can find the diamond without it colliding
        // physically.
        bc.isTrigger = true;

        SpriteDrag drager = temp.AddComponent<SpriteDrag>();
        drager.dragCheckUGUI = false;
        drager.dragOffsetZ = -1f;
        drager.isDragOriginPoint = true;
        drager.dragOffset = new Vector2(-0.25f, 0.25f);
        // On drop the scale returns to 0.5. If no collider on the UI layer lies under the diamond,
        // it shrinks to zero over 0.5 s and its GameObject is then destroyed.
        drager.OnEndDragAction += (obj) =>
        {
            obj.transform.localScale = Vector3.one * 0.5f;
            Collider2D[] c2d = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
            if (c2d == null || c2d.Length == 0)
            {
                Transform temp2 = obj.transform;
                Destroy(obj);
                temp2.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                    Destroy(temp2.gameObject);
                });
            }
        };

        drager.OnDragAction += (obj) =>
        {
            // While the diamond is dragged away from any UI-layer collider, sin(frameCount) × 0.1
            // is added to its scale each frame, giving a jitter. Over a UI-layer collider it is
            // held at 0.5.
            Collider2D[] cc2d = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
            if (cc2d == null || cc2d.Length == 0 )
            {
                float scale = Mathf.Sin(Time.frameCount) * 0.1f;
                drager.transform.localScale += new Vector3(scale, scale, 1);
            }
            else
            {
                obj.transform.localScale = Vector3.one * 0.5f;
            }
        };

        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void OnClickResetButton()
    {
        // Clears the painted lips, removes the sticker sprite and destroys every diamond. The loop
        // runs from the last child down, so the indices stay valid.
        lisptickPaint.ResetCanvas();
        //delete texiezhi and diamods
        sticker.sprite = null;
        Transform diamodRoot = mouthContainer.Find("Diamods");
        for (int i = diamodRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(diamodRoot.GetChild(i).gameObject);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        // Passes this popup to the game view so that the mouth there can be refreshed.
        MakeupPageManager.Instance.gameViewController.RefreshMouthStyle(this);
    }
}
