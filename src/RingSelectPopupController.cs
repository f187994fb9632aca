/*
 * Shows a two-button choice popup with loaded sprites; clicking a button records the choice,
 * disables that button and closes the popup. currentClickItem stays Close, the enum's default, if
 * neither button was pressed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class RingSelectPopupController :BasePopUp
{
    public enum ClickItem
    {
        Close,
        OnTable,
        UnderBed
    }

    public Image bg;
    public Image txt;
    public Button onTable;
    public Button underBed;
    ClickItem m_ClickItem;

    public ClickItem currentClickItem
    {
        get { return m_ClickItem; }
    }

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["comm/box/bg.png"];
        txt.sprite = loadedSprite["Level1/ringpopup/text.png"];
        onTable.GetComponent<Image>().sprite = loadedSprite["Level1/ringpopup/ontableBtn.png"];
        underBed.GetComponent<Image>().sprite = loadedSprite["Level1/ringpopup/underBed.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void OnClickOnTable()
    {
        // Clicks count only while the component is enabled, and the button is disabled before
        // Close so it cannot register twice.
        if (enabled)
        {
            m_ClickItem = ClickItem.OnTable;
            onTable.interactable = false;
            Close();
        }
    }

    public void OnClickUnderBed()
    {
        if (enabled)
        {
            m_ClickItem = ClickItem.UnderBed;
            underBed.interactable = false;
            Close();
        }
    }
}
