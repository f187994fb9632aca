using UnityEngine;
using UnityEngine.UI;

// The eyes' popup, the counterpart of MakeupLisptickPopupController: eyeshadow painted with the
// mouse, a sticker and an eyelash picked from buttons (their "Icon" child). On close the game
// view copies the look, and the gems under eyeContainer/Diamods, onto both eyes.
public class MakeupEyePopupController : BasePopUp
{
    public RenderTexturePainter eyeshadowPaint;
    public Image stick;
    public Image eyelash;
    public Transform eyeContainer;

    protected override void OnStart()
    {
        base.OnStart();
        eyeshadowPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        eyeshadowPaint.Init();
        eyeshadowPaint.canvasMat.SetFloat("_BlendSrc", 1);
        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }

    void Update()
    {
        if (IapPopUp.Instance == null)
        {
            if (Input.GetMouseButton(0))
            {
                eyeshadowPaint.Drawing(Input.mousePosition, null);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                eyeshadowPaint.EndDraw();
            }
        }
    }

    // A button named "..._-1" paints the colourful line, any other paints in its own colour.
    public void ChangeEyeshadowColor(GameObject go)
    {
        if (go.name.EndsWith("_-1"))
        {
            eyeshadowPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else
        {
            eyeshadowPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
            eyeshadowPaint.penColor = go.GetComponent<Image>().color;
        }
        PlayPraise();
    }

    public void ChangeSticker(GameObject go)
    {
        stick.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        PlayPraise();
    }

    public void ChangeEyelash(GameObject go)
    {
        eyelash.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        PlayPraise();
    }

    void PlayPraise()
    {
        GamePageManager.gamePageInstance.SetSounds("lv1/nice", "lv1/satisfying", "lv1/amazing");
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void OnClickResetButton()
    {
        eyeshadowPaint.ResetCanvas();
        stick.sprite = null;
    }

    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        MakeupPageManager.Instance.gameViewController.RefreshEyeStyle(this);
    }
}
