using System;

// The present after a level: opening it closes the popup, then callBack runs, or the map loads.
public class PresentPopupController : BasePopUp
{
    public Action callBack;

    public void OnClickOpen()
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (callBack != null)
        {
            callBack();
        }
        else
        {
            Loading.Create("MapPage");
        }
    }
}
