/*
 * Runs the spa level page. After loading, it shows a scene lock and then a storyboard; when that
 * closes, the level view and its UI appear. CheckLevelComplete watches five step flags. Once all
 * are set, the view is destroyed and the story controller plays a cutscene. That leads to
 * ShowLevelComplete, a present popup, and finally ShowNextStory, a timed typed-text epilogue that
 * ends by loading the map page. Instance is assigned in Awake and is how the story controller
 * reaches these coroutines, so it must be set before any story code calls it.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class SpaPageManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake; the story controller uses it to start ShowLevelComplete on this object.
    /// </summary>
    public static SpaPageManager Instance;

    //顶层ui控制器
    [Space]
    public SpaPageUIController uiController;

    //主视图控制器
    public SpaPageViewController viewController;

    public StoryViewController storyController;
    //nextStory
    public RectTransform nextStory;

    public AudioClip NextStoryBgm;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The UI controller is initialised before the view controller.
    /// </summary>
    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_clean_up");
        AudioManager.Instance.PlayBgMusic(bgMusic, loop: true);
        // The nested callbacks fix the order: the scene lock finishes, then the storyboard popup
        // opens, and only when that popup closes is Bella shown and the UI coroutine started on
        // the UI controller.
        ShowSceneLock("Level5", delegate
        {
            StoryBoardPopup.ShowStoryBoard("Level5/storyboard.png", "I wonder who the mysterious man is... Is he here to help me or hurt me?", "lv5/lv5story").onCloseEvent.AddListener(delegate
            {
                viewController.ShowBella();
                //开启相关ui      
                uiController.StartCoroutine(uiController.ShowUI());
            });
        });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockDecoration();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    /// <summary>
    /// Optionally plays the progress animation first. It returns true only when all five step flags
    /// are set, and in that case it also starts the transition to the story. Otherwise it returns
    /// false and does nothing more.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }

        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowAnim());
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Input is blocked for 1.5 seconds while the UI hides, and one more second passes before the
    /// view is destroyed. The story controller's first child is reset to full scale and slid to x
    /// -0.19 over 0.5 seconds. The story starts only after that move completes, with
    /// OnStoryComplete as its end callback.
    /// </summary>
    IEnumerator ShowAnim()
    {
        BlockLayer.Show("BlockLayer2");
        uiController.HideUI();
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove(0);
        yield return new WaitForSeconds(1f);



        Destroy(viewController.gameObject);
        storyController.transform.GetChild(0).localScale =Vector3.one;
        storyController.transform.DOLocalMoveX(-0.19f,0.5f).OnComplete(() => {
            storyController.StartStory(OnStoryComplete);
        });
    }

    /// <summary>
    /// Blocks input for 2.5 seconds around the wand sound and particles, saves the completion
    /// count, then shows the present popup; the popup's callBack starts the epilogue.
    /// </summary>
    public IEnumerator ShowLevelComplete()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        UnlockManager.instance.SaveLvCompleteCount();
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove(0);
        
        var presentPop = BasePopUp.Show<PresentPopupController>("PresentPopup");
        presentPop.callBack = () =>
        {
            StartCoroutine(ShowNextStory());
        };
    }

    IEnumerator ShowNextStory()
    {
        AudioManager.Instance.PlayBgMusic(NextStoryBgm, loop: true);

        // Activated and made the last sibling so it draws over the rest of the page before its
        // background fades in.
        nextStory.gameObject.SetActive(true);
        nextStory.SetAsLastSibling();

        // Typing does not begin until the background image has faded to full alpha over 0.5
        // seconds.
        yield return nextStory.Find("Bg").GetComponent<UnityEngine.UI.Image>().DOFade(1, 0.5f).WaitForCompletion();

        var text = nextStory.GetComponentInChildren<UnityEngine.UI.Text>();

  
            yield return new WaitForSeconds(0.5f);

        // Every line follows one pattern: a voice clip, a looping typing sound that is stopped
        // when its DOText tween completes, a wait at least as long as the typing, then the text is
        // cleared. Where the wait is longer, for example 4 seconds of typing and a 5 second wait,
        // the full line stays visible for the extra second.
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        AudioManager.Instance.PlaySoundEffect("nextStory/next1");
        text.DOText("This is the end of the Secret High School Season 1.", 5f).OnComplete(()=> 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });
        
        yield return new WaitForSeconds(5f);
        text.text = string.Empty;

        AudioManager.Instance.PlaySoundEffect("nextStory/next2");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("Next season on Secret High School.", 3.5f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        yield return new WaitForSeconds(3.5f);
        text.text = string.Empty;


        AudioManager.Instance.PlaySoundEffect("nextStory/bella1");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("Ashley, you are back?!!!", 2.5f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        yield return new WaitForSeconds(3f);
        text.text = string.Empty;


        AudioManager.Instance.PlaySoundEffect("nextStory/ashley22");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("OMG, Bella, you are a vampire, too!", 4f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        yield return new WaitForSeconds(5f);
        text.text = string.Empty;


        AudioManager.Instance.PlaySoundEffect("nextStory/vikci");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("I am looking for Zac, he is at this high school, right? I am his girlfriend Vicki.", 6f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        yield return new WaitForSeconds(6f);
        text.text = string.Empty;


        AudioManager.Instance.PlaySoundEffect("nextStory/bella2");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("You are Zac's girlfriend? What????????", 3f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        yield return new WaitForSeconds(4f);
        text.text = string.Empty;


        AudioManager.Instance.PlaySoundEffect("nextStory/bella3");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("Will Bella accept Ashley's back? Does Zac has another girlfriend behind Bella's back? ", 6f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        yield return new WaitForSeconds(6f);
        text.text = string.Empty;


        AudioManager.Instance.PlaySoundEffect("nextStory/next3");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        text.DOText("More secrets of their love story will be revealed. Stay tuned for our next season!", 7f).OnComplete(() => 
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });

        // The map page loads one second after the last line's 7 seconds of typing.
        yield return new WaitForSeconds(8f);

        Loading.Create("MapPage");
    }

      /// <summary>
      /// Handed to the story controller as its end callback in ShowAnim.
      /// </summary>
      public void OnStoryComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }
}
