// Asks for a rating; giving one (any star) saves that the player has rated.
public class RateUsPopUp : BasePopUp
{
    public void OnClickRate()
    {
        UnlockManager.instance.SaveRateused();
        Close();
    }
}
