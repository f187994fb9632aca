/*
 * Plays the level's two story scenes. StartGame runs a timed intro of dialogue lines and sounds. A
 * skip button is shown during part of it, and either Next or Skip slides the container to x = 7.8
 * and opens the ring-selection popup. The selection loops: choosing the table opens the ring
 * popup, and the under-bed choice reopens the selection when closed. A completed ring popup starts
 * the makeup. StartStory plays the closing scene, temporarily swapping the shared material's
 * texture, which OnDisable restores.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MakeupStoryViewController : StoryViewController
{
    [Space]
    public Material bellaMateria;
    /// <summary>
    /// Keeps the material's texture from before PlayBellaChangeToHuman swapped it. It stays null
    /// until that method runs.
    /// </summary>
    private Texture m_bellaTex;
    [Space]
    public Transform container;
    public SkeletonAnimation Bella;
    public TalkUIController talkUIController;
    public Transform btnSkip;
    [HideInInspector]
    public bool clickedUnderBed = false;

    public void Init()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public override void StartStory(System.Action onComplete)
    {
        base.StartStory(onComplete);
        PlayBellaChangeToHuman();
    }

    public void StartGame()
    {
        StartCoroutine(StartAnim());
    }

    System.Collections.IEnumerator StartAnim()
    {
        //vampire bella
        Bella.AnimationName = "vampire";
        talkUIController.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        talkUIController.ShowLeft("dialog/animation_1.png", "lv1/dialogue1");
        // Waits for the 0.4 s slide to finish before the 2.2 s pause.
        yield return Bella.transform.DOLocalMoveX(0, 0.4f).SetEase(Ease.OutQuart).WaitForCompletion();
        yield return new WaitForSeconds(2.2f);
        btnSkip.gameObject.SetActive(true);
        // The skip button grows in here and is hidden again before the third line, so it can only
        // be used during this middle part.
        btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);
        talkUIController.Hide();
        talkUIController.Reset();
        talkUIController.ShowLeft("dialog/animation_2.png", "lv1/oh_no_sunshie");
        yield return new WaitForSeconds(2f);
        talkUIController.Hide();
        //no no, panic sound
        AudioManager.Instance.PlaySoundEffect("lv1/screaming", 1, 0);
        yield return new WaitForSeconds(2.5f);
        //frown hands
        AudioManager.Instance.PlaySoundEffect("lv1/Ice_Cracking", 1, 0);
        yield return new WaitForSeconds(3.5f);
        talkUIController.ShowLeft("dialog/animation_3.png", "lv1/dialogue2");
        btnSkip.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        talkUIController.ShowNextBtn();
        // Replaces any earlier Next handler. Next hides the dialogue and slides the container out.
        // When the slide ends, the selection popup opens and this view deactivates.
        talkUIController.onNext = () =>
        {
            StopCoroutine(StartAnim());
            talkUIController.Hide();
            btnSkip.gameObject.SetActive(false);
            container.DOLocalMoveX(7.8f,0.5f).OnStepComplete(()=>
            {
                ShowSelectPopup();
                gameObject.SetActive(false);
            });
        };
    }

    void ShowSelectPopup()
    {
        RingSelectPopupController pop = BasePopUp.Show<RingSelectPopupController>("RingSelectPopup", null);
        pop.onCloseEvent.AddListener(() =>
        {
            // Only the table choice moves on. Any other choice opens the under-bed popup, whose
            // close reopens this selection, so the loop repeats until the table is chosen.
            if (pop.currentClickItem == RingSelectPopupController.ClickItem.OnTable)
            {
                ShowRingPopup();
            }
            else
            {
                UnderBedPopupController unbPop = BasePopUp.Show<UnderBedPopupController>("UnderBedPopup", null);
                unbPop.onCloseEvent.AddListener(()=> 
                {
                    ShowSelectPopup();
                });
            }
        });
    }

    void ShowRingPopup()
    {
        RingPopupController ringpop = BasePopUp.Show<RingPopupController>("RingPopup", null);
        ringpop.onCloseEvent.AddListener(() =>
        {
            if (ringpop.isComplete)
            {
                // The skip button is removed once the ring is done, because the intro won't play
                // again.
                if(btnSkip)
                    Destroy(btnSkip.gameObject);
                MakeupPageManager.Instance.StartMakeup();
            }
            else
            {                
                // Unlike the branch in ShowSelectPopup, no close listener is added to this
                // under-bed popup.
                BasePopUp.Show<UnderBedPopupController>("UnderBedPopup", null);
            }
        });
    }

    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
        btnSkip.DOKill();
        // Turns off clicks on the button so it can't fire again while it shrinks.
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {
        });
        // Stops the intro coroutine and the dialogue's coroutines and sound, so no queued line
        // plays after skipping.
        StopAllCoroutines();
        talkUIController.StopAllCoroutines();
        talkUIController.StopSound();
        talkUIController.gameObject.SetActive(false);
        // Ends the same way as the intro's Next handler: the container slides out, then the
        // selection opens and this view deactivates.
        container.DOLocalMoveX(7.8f, 0.5f).OnStepComplete(() =>
        {
            ShowSelectPopup();
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Restores the saved texture on the shared material when it has been stored, so the swap in
    /// PlayBellaChangeToHuman doesn't remain.
    /// </summary>
    private void OnDisable()
    {
        if (bellaMateria && m_bellaTex)
        {
            bellaMateria.mainTexture = m_bellaTex;
        }
    }

    public void PlayBellaChangeToHuman()
    {
        // Saves the current texture before swapping in the preloaded one, so OnDisable can put it
        // back.
        m_bellaTex = bellaMateria.mainTexture;
        bellaMateria.mainTexture = loadedTexture2D["Level1/VampireBella.png"];
        // Reactivates the view, which was deactivated after the intro, so the coroutine can run.
        gameObject.SetActive(true);
        StartCoroutine(PlayBellaAnim());
    }

    System.Collections.IEnumerator PlayBellaAnim()
    {
        Bella.AnimationName = "human";
        yield return container.DOLocalMoveX(0, 1);
        yield return new WaitForSeconds(1.5f);
        talkUIController.gameObject.SetActive(true);
        talkUIController.ShowLeft("dialog/animation_4.png", "lv1/turnbacktohuman");
        yield return new WaitForSeconds(5);
        talkUIController.ShowNextBtn();
        // Next ends the closing story through StoryComplete.
        talkUIController.onNext = () =>
        {
            StoryComplete();
        };
    }
}
