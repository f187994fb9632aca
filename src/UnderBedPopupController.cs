/*
 * Sets the popup background sprite from the loaded sprites when it starts.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class UnderBedPopupController :BasePopUp
{
    public Image bg;
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["Level1/underBedPic.png"];
    }
}
