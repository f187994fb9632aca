/*
 * Drives the home screen. Awake starts the background music, and Init hides the play button and
 * arrow and disables the button. When the loading overlay is removed, the home module is entered
 * and a timed coroutine plays Spine animations and sound cues before revealing the buttons. The
 * handlers load the story page, confirm a progress reset through UnlockManager, open the rate
 * popup or the privacy link. Update turns the Escape key into a quit prompt.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    [Space]
    public RawImage btnPrivacy;
    [Space]
    public RawImage btnReset;
    [Space]
    public RawImage btnRateUs;
    [Space]
    public RawImage btnPlay;
    [Space]
    public RawImage btnArrow;
    [Space]
    public RawImage btnStore;
    public SpriteRenderer bg;

    public string privacyUrl;

    public Spine.Unity.SkeletonAnimation Logo;
    public Spine.Unity.SkeletonAnimation StartPage;
    public Spine.Unity.SkeletonAnimation Standby;
    public Animation ShowUI;

    private Texture m_logoTex1;
    private Texture m_logoTex2;
    private Texture m_cacheStartpageTex;

    void Awake()
    {
        AudioManager.Instance.PlayBgMusic(bgMusic, true, 0.9f);
    }

    protected override void Init()
    {
        // The buttons start at zero scale and the arrow starts turned 90 degrees, so ShowAnim can
        // grow and rotate them into place. Disabling the Button keeps play from firing before that
        // reveal.
        btnPlay.transform.localScale = Vector3.zero;
        btnArrow.transform.localScale = Vector3.zero;
        btnArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
        btnPlay.GetComponent<Button>().enabled = false;
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnLoadingRemoved()
    {
        // The second argument is true only while ads have not been removed by in-app purchase.
        ModuleManager.Instance.EnterModule("comb1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);
        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// The waits add up to 0.1 + 2 + 4 + 1 + 1 + 0.5 + 1 + 0.75 = 10.35 seconds before the play
    /// button scales in over 0.5 seconds. Input is enabled about 10.85 seconds after loading is
    /// removed.
    /// </summary>
    IEnumerator ShowAnim()
    {
        StartPage.AnimationName = "animation";
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySoundEffect("Home/Fire", 1f, 0f);
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("Home/Crying door 1", 1f, 0f);
        yield return new WaitForSeconds(4f);
        AudioManager.Instance.PlaySoundEffect("Home/Scifi Vibrating Whip", 1f, 0f);
        yield return new WaitForSeconds(1f);
        Logo.transform.localScale = Vector3.one;
        Logo.AnimationName = "animation";
        AudioManager.Instance.PlaySoundEffect("Home/ghost", 1f, 0f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("Home/logohit", 1f, 0f);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("Home/swipe5", 1f, 0f);
        StartPage.AnimationName = "standby";
        StartPage.gameObject.SetActive(false);
        Standby.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("Home/femallogo0016", 1f, 0f);
        yield return new WaitForSeconds(0.75f);
        // Yielding on the tween makes the arrow animation and button activation start only after
        // the play button has fully grown.
        yield return btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        btnArrow.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        btnArrow.transform.DOLocalRotate(Vector3.zero, 0.4f).SetEase(Ease.OutBack);
        btnPlay.GetComponent<Button>().enabled = true;
        ShowUI.Play();
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.StopMusicByPath("Home/femallogo0016");
        AudioManager.Instance.PlaySoundEffect("Home/femaleplaybutton", 1f, 0f);
        AudioManager.Instance.PlaySoundEffect("UI/button", 1f, 0f);
        btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        Loading.Create("StoryPage", 1.2f);
    }

    public void OnClickReset()
    {
        var confirm = ConfirmPopUpController.CreateAlert();
        // Enlarges this alert's text by 5 points. The callback resets progress only when the
        // player accepts.
        confirm.txtInfo.fontSize += 5;

        confirm.Show("Reset all progress?", (bool ok) =>
        {
            if (ok)
            {
                UnlockManager.instance.ResetMapLevel();
            }
        });
    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    void Update()
    {
        // A quit prompt opens only when no loading transition is active and no confirm popup
        // exists yet, so repeated presses don't stack dialogs.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert();
            confirm.Show("Are you sure you want to quit this game?", (result) =>
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
