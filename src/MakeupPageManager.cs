/*
 * Runs the makeup level. Awake publishes this as the static Instance, which the popups and story
 * view use. Once loading is removed, a storyboard plays, and closing it starts the story view's
 * intro. That intro eventually calls StartMakeup to show the game view and UI. CheckLevelComplete
 * tests the five step flags; when all are set, it hides the game, plays the closing story and then
 * marks the level complete, which can raise the unlocked map level to 2 and opens the present
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using AssetManager;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MakeupPageManager : GamePageManager
{
    public static MakeupPageManager Instance;
    [Space]
    public MakeupUIController uiController;
    public MakeupGameViewController gameViewController;
    public GameObject bella;

    public ParticleSystem ringParticle;

    public SkeletonAnimation skeleton;

    public StoryViewController storyView;

    private bool isShowStory = false;

    void Awake()
    {
        // Each Awake overwrites Instance, so the most recent manager wins.
        Instance = this;
    }

    protected override void Init()
    {
    }

    public void DFPAdsCompleteCallback(int adsType)
    {

    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_makeup");
        // Closing the storyboard starts the intro. storyView must be a MakeupStoryViewController,
        // or the cast throws.
        StoryBoardPopup.ShowStoryBoard("Level1/storyboard.png", "I don't know what to do with these vampire things on my face! It's just 10 minutes before my class, could you help me?",
            "lv1/lv1story", 6.5f, null, 0f).onCloseEvent.AddListener(() =>
            {
                ((MakeupStoryViewController)storyView).StartGame();
            });
    }

    public void StartMakeup()
    {
        gameViewController.gameObject.SetActive(true);
        gameViewController.Showbella();
        uiController.StartCoroutine(uiController.ShowUI(0));
        if (RingPopupController.Instance)
        {
            RingPopupController.Instance.ShowOnElla();
        }

        // Preloading starts only after the game view and UI are shown.
        gameViewController.StartPreLoad();
    }

    void Make()
    {
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }

        // STEP_1 to STEP_5 must all be set. When any one is missing, only the optional progress
        // animation runs and false is returned.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowStory());
            return true;
        }

        return false;
    }

    System.Collections.IEnumerator ShowStory()
    {
        // Input is blocked for the 2 s wait and unblocked before the story starts.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        bella.SetActive(false);
        uiController.HideUI();
        BlockLayer.Remove();
        storyView.StartStory(ShowStoryComplete);
    }

    public void ShowStoryComplete()
    {       
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // The unlocked map level is only ever raised to 2, never lowered.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1, 0);
        levelfinishParticle.Play();
        yield return new WaitForSeconds(0.1f);
        BasePopUp.Show<PresentPopupController>("PresentPopup", null);
    }
}
