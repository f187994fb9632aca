/*
 * Drives the makeup screen's HUD. It hides both tool bars and their icon panels on Awake, then
 * slides the bars and corner buttons in and out with DOTween, holding input behind BlockLayer
 * while a sequence runs. The first and second bars trade places: ShowSecondBar moves one icon
 * panel into the second bar's scroll content, and HideSecondBar brings the first bar back.
 * HideSecondBar then checks which panel was shown to set STEP_4 or STEP_1 on MakeupPageManager.
 * ClearSecondBarContent moves the previous panel out before a new one is added, so GetChild(0) of
 * the content is the panel last shown.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeupUIController : MonoBehaviour
{
    //ui
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform firstBar;
    public RectTransform secondBar;
    RectTransform m_SecondContent;
    //the two bars
    public RectTransform colorHairIcons;
    public RectTransform blusherIcons;

    public RectTransform handTip;
    Sequence m_HandTipQue;

    public Vector3[] movePos;

    void Awake()
    {
        // Scroll content that receives icon panels; ShowSecondBar, HideSecondBar and
        // ClearSecondBarContent all use it, so a failed Find makes each of them throw.
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

        // Both bars and both panels start hidden; ShowUI and ShowSecondBar are what activate them.
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);

        colorHairIcons.gameObject.SetActive(false);
        blusherIcons.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(colorHairIcons);
        UnlockToolIcons(blusherIcons);
    }

    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            // The true argument includes inactive children, which matters because the panels stay
            // inactive from Awake until they are shown.
            ToolIconButton[] toolBars = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var item in toolBars)
            {
                item.Unlock(false);
            }
        }
    }

    public void UnlockLevels()
    {
        // Only BaseTool entries whose iapShopType is Full_Level are unlocked; all others under the
        // first bar stay as they are.
        BaseTool[] props = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var item in props)
        {
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                item.Unlock();
            }
        }
    }

    public void HideHandTip()
    {
        // Kill(false) stops the looping sequence where it is rather than jumping to its end state.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Alpha starts at 0 so the first fade-in is visible, and SetAsLastSibling draws the hand
        // above its siblings.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);

        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();

        // One cycle is: fade in 0.2s, move from startPos to endPos in world space over during with
        // OutSine, fade out 0.2s, pause 0.2s, repeating forever; for example, during = 1 gives a
        // 1.6s cycle.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1.0f, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0.0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public void HideUI()
    {
        HideFirstBar();
        btnStore.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnMoregame.gameObject.SetActive(false);
        btnProgress.gameObject.SetActive(false);
    }

    public IEnumerator ShowUI(float delay = 0)
    {
        // Input is blocked from here until the last bar child starts sliding back.
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);

        // Child 0 is skipped and at most children 1 to 6 are offset; with 10 children, only 1
        // through 6 move.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform prop = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = prop.anchoredPosition;
            pos.x -= 200;
            prop.anchoredPosition = pos;
        }


        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // WaitForCompletion holds the coroutine until the bar has reached x = 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);


        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // The x read here already has the -200 from the first loop, so adding 200 returns each
            // child to its layout position, one every 0.1s.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The buttons start at delays of 0, 0.1, 0.2 and 0.5s; the 0.2 and 0.5 passed to
        // PlaySoundEffect match the last two.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }

    public void HideFirstBar()
    {
        // Killing first stops any bar tween still in flight, such as ShowUI's slide-in; the bar is
        // deactivated only after it reaches x = -90.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Timeline: the first bar leaves after 0.4s, the second bar arrives from 1.0s to 1.4s (then
    /// input is released), and the panel slides down into place from 1.4s over 0.75s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.40f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });


        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        // SetParent keeps world position here, which can change local scale, so scale is reset to
        // one right after.
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The panel starts raised by half its height (a 600-high panel starts at y = 300) and is
        // later tweened to 0; the content is resized to the panel's height and reset to zero.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });


        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);
        // The second bar leaves after 0.4s; the first bar returns from 0.9s to 1.3s, and only then
        // is input released and the step check run.
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();


            // Expects ShowSecondBar to have placed a panel; with empty content, GetChild(0)
            // throws.
            if (m_SecondContent.GetChild(0) == blusherIcons)
            {
                // The step flag makes the particle, level check and sound run only the first time
                // each panel is closed.
                if (!MakeupPageManager.Instance.STEP_4)
                {
                    MakeupPageManager.Instance.STEP_4 = true;
                    MakeupPageManager.Instance.quanpingParticle.Play();
                    MakeupPageManager.Instance.CheckLevelComplete(true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                }
            }
            else if (m_SecondContent.GetChild(0) == colorHairIcons)
            {
                if (!MakeupPageManager.Instance.STEP_1)
                {
                    MakeupPageManager.Instance.STEP_1 = true;
                    MakeupPageManager.Instance.quanpingParticle.Play();
                    MakeupPageManager.Instance.CheckLevelComplete(true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                }
            }
        });
    }

    void ClearSecondBarContent()
    {
        // Only child 0 is handled; the panel goes back under this object, off at (2000, 2000),
        // inactive.
        if (m_SecondContent.childCount > 0)
        {
            RectTransform bar = m_SecondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    public void ShowBagPopup(Transform btn)
    {
        BasePopUp.Show<PackBagPopupController>("PackBagPopup", btn);
    }

    public void ShowProgressPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        // Killing first drops a spin that is still running so the new one is not layered on top of
        // it.
        btnProgress.DOKill(false);
        btnProgress.localRotation = Quaternion.identity;

        // FastBeyond360 makes the full turn happen; the rotation is reset before and after so
        // repeated calls start from zero.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
    }

    public void OnTouchFaceBrush(CollisionTriggerTool tool)
    {
        // Dragging is off while the target walks through every movePos in local space at 0.3s per
        // point (3 points take 0.9s); movePos must not be empty, or the last index is -1.
        tool.drager.enabled = false;
        Sequence seq = DOTween.Sequence();
        // The loop stops one short so that the final point carries the callback that restores
        // dragging, returns the tool and opens the blusher panel.
        for (int i = 0; i < movePos.Length-1; i++)
        {
            
            seq.Append(tool.drager.dragTarget.transform.DOLocalMove(movePos[i], 0.3f));
        }
        seq.Append(tool.drager.dragTarget.transform.DOLocalMove(movePos[movePos.Length-1], 0.3f).OnComplete(() =>
        {
            tool.drager.enabled = true;
            tool.drager.BackPosition(-1);
            ShowSecondBar(blusherIcons);
            seq.Kill(false);
        }));
        seq.Play();
    }
    
}
