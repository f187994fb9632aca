using UnityEngine;

// The canteen's tool bar.
public class SchoolCanteenUIController : MonoBehaviour
{
    public RectTransform firstBar;

    // The DrinkMenu tool dragged to the counter: it stays there while the drink popup is open.
    public void OnDragMenuToCounter(CollisionTriggerTool tool)
    {
        tool.drager.releaseAutoBack = false;
        BasePopUp.Show<MakeUpDrinkPopup>("MakeUpDrinkPopup", tool.drager.dragTarget);
    }

    // The named tool of the bar goes back to its place.
    public void BackDragItem(string name)
    {
        CollisionTriggerTool tool = firstBar.Find(name).GetComponent<CollisionTriggerTool>();
        tool.ResetSendCount();
        tool.drager.releaseAutoBack = true;
        tool.drager.BackPosition();
    }
}
