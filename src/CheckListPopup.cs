using UnityEngine;

// The level's checklist: stepMarks[i] shows when STEP_(i+1) of the page is done.
public class CheckListPopup : BasePopUp
{
    public GameObject[] stepMarks = new GameObject[0];

    protected override void OnStart()
    {
        base.OnStart();
        GamePageManager page = GamePageManager.gamePageInstance;
        bool[] steps = { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 };
        for (int i = 0; i < stepMarks.Length; i++)
        {
            stepMarks[i].SetActive(steps[i]);
        }
    }
}
