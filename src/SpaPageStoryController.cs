/*
 * Plays the level's closing cutscene: a Spine animation with timed dialogue bubbles, a skip button
 * and a final next button. PreLoadComplete swaps loaded textures into two materials, and OnDisable
 * puts the saved originals back. Both the normal ending and the skip path hand over to
 * SpaPageManager.Instance.ShowLevelComplete, started on the manager.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpaPageStoryController : StoryViewController
{
    public Material storyMat;

    /// <summary>
    /// Original texture of storyMat, kept so OnDisable can restore it.
    /// </summary>
    Texture m_storyTex;

    public SkeletonAnimation anim;

    public TalkUIController talkUIController;

    public AudioClip bgm;

    public Transform btnSkip;

    public Material SleepMat1;
    Texture SleepTex1;
    Texture SleepTex2;

    void Awake()
    {
    }

    /// <summary>
    /// Saves each material's current texture before assigning the loaded one; storyMat is only
    /// changed when it is assigned.
    /// </summary>
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        if (storyMat)
        {
            m_storyTex = storyMat.mainTexture;
            storyMat.mainTexture = loadedTexture2D["Level_Spa/LV6.png"];
        }

        SleepTex1 = SleepMat1.mainTexture;
        SleepMat1.mainTexture = loadedTexture2D["Level_Spa/sleep.png"];
    }

    public override void StartStory(System.Action onComplete)
    {
        base.StartStory(onComplete);
        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// Restores the saved textures so the materials do not keep the loaded ones after this object
    /// is disabled; each restore runs only where a texture was saved.
    /// </summary>
    void OnDisable()
    {
        if (m_storyTex && storyMat)
        {
            storyMat.mainTexture = m_storyTex;
        }

        if (SleepTex1 && SleepMat1)
        {
            SleepMat1.mainTexture = SleepTex1;
        }

    }

    /// <summary>
    /// The skip button scales in after 6 seconds (2 plus 4), dialogue bubbles follow on fixed
    /// waits, then the skip button is hidden and the next button shown.
    /// </summary>
    public IEnumerator ShowAnim()
    {
        transform.DOLocalMoveX(0.14f, 0.5f);

        anim.AnimationName = "animation";

        yield return new WaitForSeconds(2);
        AudioManager.Instance.PlaySoundEffect("lv5/phonemsg");
        talkUIController.gameObject.SetActive(true);
        yield return new WaitForSeconds(4);

        btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);

        talkUIController.ShowLeft("dialog/animation_17.png", "lv5/dialogue17");
         yield return new WaitForSeconds(2);
 
        talkUIController.ShowRight("dialog/animation_18.png", "lv5/dialogue18");
        yield return new WaitForSeconds(4);
 
        talkUIController.ShowLeft("dialog/animation_19.png", "lv5/dialogue19");
        yield return new WaitForSeconds(11);
 
        talkUIController.ShowRight("dialog/animation_20_1.png", "lv5/dialogue20");
        yield return new WaitForSeconds(6);
        talkUIController.ShowRight("dialog/animation_20_2.png", string.Empty);
        yield return new WaitForSeconds(4);

        talkUIController.ShowLeft("dialog/animation_21.png", "lv5/dialogue21");
        yield return new WaitForSeconds(7);

        talkUIController.ShowRight("dialog/animation_22.png", "lv5/dialogue22");
        yield return new WaitForSeconds(3);

        talkUIController.ShowLeft("dialog/animation_23.png", "lv5/dialogue23");
        yield return new WaitForSeconds(3);

        btnSkip.gameObject.SetActive(false);

        talkUIController.ShowNextBtn();
        // The manager runs the level-complete coroutine, so it is not tied to this object or its
        // coroutines.
        talkUIController.onNext = () =>
        {
            if (btnSkip)
            {
                Destroy(btnSkip.gameObject);
            }
            talkUIController.Hide();
            SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
        };
    }

    public void OnClickSkip()
    {
        anim.AnimationName = null;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Killing its tweens stops the scale-in from fighting the scale-out, and turning off
            // raycasts blocks a second click while the button shrinks.
            btnSkip.DOKill();
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(btnSkip.gameObject);
        });

        // Stops ShowAnim, the talk UI's coroutines and its sound before the talk UI is destroyed,
        // so no queued bubble or voice plays afterwards.
        StopAllCoroutines();
        talkUIController.StopAllCoroutines();
        talkUIController.StopSound();
        

        Destroy(talkUIController.gameObject);
        SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
    }
}
