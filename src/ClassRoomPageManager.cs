/*
 * Drives the classroom level flow. Once loading ends, it enters the module, then shows the scene
 * lock and then the storyboard; closing the storyboard calls StartGame. StartGame preloads through
 * the game controller and then shows the UI. The level completes when all five STEP flags are
 * true, and this unlocks map level 3 and opens the present popup.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections;


public class ClassRoomPageManager : GamePageManager
{
    public static ClassRoomPageManager Instance;

    [Space]
    public ClassRoomUIController m_UiController;
    public ClassRoomGameController m_GameController;
    public ClassRoomStoryController m_StoryController;

    public SpriteRenderer Bg;
    public SpriteRenderer TimeTable;
    private Texture CacheMat;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // The story controller is initialised only when it is active and enabled.
        if (m_StoryController.isActiveAndEnabled)
        {
            m_StoryController.Init();
        }
        m_UiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_classroom");
        ShowSceneLock("Level2", () =>
        {
            StoryBoardPopup.ShowStoryBoard("Level2/storyboard.png",
            "Class time! I should be very careful,  I need to keep my secret to myself.",
            "lv2/lv2story", 6.8f).onCloseEvent.AddListener(() =>
            {
                StartGame();
            });
        });
    }

    protected override void OnUnlockLevels()
    {
        base.OnUnlockLevels();
        m_UiController.unlockLevel();
    }

    public void StartGame()
    {
        // Each call adds another handler, so ShowUI starts once per StartGame call.
        m_GameController.OnPreloaded += () =>
        {
            m_UiController.StartCoroutine(m_UiController.ShowUI());
        };
        m_GameController.StartPreLoad();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    /// <summary>
    /// Every call made while all five flags are true starts another ShowLevelComplete.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowLevelComplete());
            return true;
        }
        return false;
    }

    private void OnDisable()
    {
    }

    private IEnumerator ShowLevelComplete()
    {
        // Only raises the stored map level to 3 and never lowers it.
        if (UnlockManager.instance.GetUnlockMapLevel() < 3)
        {
            sharedData["UnlockedMap"] = 3;
            UnlockManager.instance.SetMapLevel(3);

        }

        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        
        // Input is blocked for 2 s while the particle plays, then the present popup opens.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();
        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }
}
