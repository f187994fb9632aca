/*
 * Scene manager for library level 3, reachable through a static `Instance` set in Awake.
 * `OnLoadingRemoved` shows the scene lock and the storyboard, whose close shows the light hint.
 * `StartMakeup` then activates the game view and UI. Each puzzle step calls `CheckLevelComplete`,
 * and once all five `STEP` flags are set, `ShowStory` plays the ending and leads to the
 * level-complete present popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using System.Collections;
using UnityEngine.EventSystems;
using MoleMole;
public class LibraryPageManager : GamePageManager {

    /// <summary>
    /// Assigned in Awake, so the game view and popups that use `Instance` need this object awake
    /// first.
    /// </summary>
    public static LibraryPageManager Instance;
    public SkeletonAnimation skeletonAnim;
    public SpriteRenderer witeLight;
    public GameObject lightNotice;
    public GameObject paperNotice;
    public TalkUIController talkUI;
    public UITouchScale skip;
    [Space]
    public LibraryUIController uiController;
    public LibraryGameViewController gameViewController;
    void Awake()
    {    
        Instance = this;
    }
    protected override void Init()
    {

    }
    #region
    public void DFPAdsCompleteCallback(int adsType)
    {
    }
    #endregion 

    IEnumerator closeLightNotice()
    {
        lightNotice.SetActive(true);
        yield return new WaitForSeconds(3);
        lightNotice.SetActive(false);
    }
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_library", false);
        ShowSceneLock("Level3", () =>
        {
            // Closing the storyboard turns on the light hint, the first cue for the three light
            // presses.
            StoryBoardPopup.ShowStoryBoard("Level3/storyboard.png", "Knock, knock, knock. Anybody there? Look, there is something on that pile of books...", "lv3/lv3story",5.5f).onCloseEvent.AddListener(()=>{
                lightNotice.SetActive(true);
            });
        });
}
    public void StartMakeup()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);
        BlockLayer.Remove(0f);
        uiController.StartCoroutine(uiController.ShowUI(0f));

        if (RingPopupController.Instance)
        {
            RingPopupController.Instance.ShowOnElla();
        }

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

    /// <summary>
    /// Plays the progress animation unless asked not to, and returns true only when all five steps
    /// are done. Callers call it only when first setting a flag, so the story starts once.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowStory());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Timeline: 2 s, view hidden, key animation, then skip appears at 3.5 s. Talk runs 4 s, white
    /// light plays 1.5 s, the door opens, and the shake lasts 3.5 s. Level complete follows 5 s
    /// later, about 18 s in all.
    /// </summary>
    IEnumerator ShowStory()
    {
        uiController.HideUI();
        yield return new WaitForSeconds(2f);
        gameViewController.gameObject.SetActive(false);
        skeletonAnim.transform.localScale = Vector3.one;

        skeletonAnim.AnimationName = "key";
        yield return new WaitForSeconds(1.5f);
        skip.gameObject.SetActive(true);
        // Skipping freezes the Spine animation and stops this manager's coroutines, including this
        // one, ends the shake and the talk they would end, then jumps straight to the
        // level-complete screen.
        skip.onTouchClick.AddListener(() => {
            skeletonAnim.timeScale = 0;
            StopAllCoroutines();
            Camera.main.gameObject.GetComponent<CameraShake>().StopShake();
            talkUI.gameObject.SetActive(false);
            StartCoroutine(ShowLevelComplete());
        });

        talkUI.gameObject.SetActive(true);
        talkUI.ShowRight("Look, there is a chamber there! Let's go and have a look!","lv3/ashley11",null);
        yield return new WaitForSeconds(4f);
        talkUI.gameObject.SetActive(false);

        witeLight.gameObject.SetActive(true);
        witeLight.GetComponent<Animation>().Play();
        AudioManager.Instance.PlaySoundEffect("lv3/shiningmagic");

        yield return new WaitForSeconds(1.5f);
        skeletonAnim.AnimationName = "open door";
        yield return new WaitForSeconds(.5f);
        Camera.main.gameObject.GetComponent<CameraShake>().Shake();
        yield return new WaitForSeconds(3.5f);
        Camera.main.gameObject.GetComponent<CameraShake>().StopShake();
        AudioManager.Instance.PlaySoundEffect("lv3/wow");

        yield return new WaitForSeconds(5f);
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // Either way in, the skip goes, so the level completes once.
        skip.gameObject.SetActive(false);
        // The map level is raised to 4 only if lower, so a further-unlocked map is kept.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            BasePageManager.sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        yield return new WaitForSeconds(1f);
        BasePopUp.Show<PresentPopupController>("PresentPopup", null);
    }
}
