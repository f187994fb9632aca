/*
 * Sets up the map page: Awake stores the static instance, Init prepares the view and UI
 * controllers, and once loading is removed it starts both show coroutines and enters a module
 * unless the previous scene was "StoryPage".
 */
using UnityEngine;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapPageViewController viewController;
    public MapUIController uiController;

    void Awake ()
    {
        Instance = this;
    }

    protected override void Init ()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved ()
    {
        if(Loading.prevSceneName != "StoryPage")
            ModuleManager.Instance.EnterModule("comb1.0_map",!PluginManager.Instance.IsAdRemovedByIAP);
        
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());

        int levelCompleteCount = UnlockManager.instance.GetLvCompleteCount();
        // The rate popup opens when the completed-level count is a positive multiple of three and
        // the rate-used flag is unset; for example, 3, 6 or 9 completions show it, while 0 or 4 do
        // not.
        if(levelCompleteCount > 0 && levelCompleteCount % 3 == 0 && !UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
    }
}
