/*
 * Runs the spa page's on-screen controls with DOTween. It slides a first tool bar and the corner
 * buttons in and out, and swaps that bar for a second scrollable bar holding one content panel. It
 * also plays the small feedback animations that tool drag components trigger. Tool handlers
 * subscribe to a drager's OnTweenOverAction so a tool's look is restored when it tweens back. The
 * mask flow runs in order: PlayMaskAnim opens the second bar with maskContent, ChangeMask swaps
 * sprites, OnCompleteChoseMask hides the bar and brings in the plate, and OnPickUpMaskComplete
 * restarts ShowUI and can finish step 5.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UGUIDraging;

public class SpaPageUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform maskContent;
    public GameObject mask;
    public GameObject tool4Notice;
    public RectTransform handTip;
    public RectTransform maskPlate;
    public RectTransform maskTip;

    /// <summary>
    /// Cached in Awake from the secondBar hierarchy. ShowSecondBar clears its first child before
    /// parenting a new panel, so through this class it holds one panel at a time.
    /// </summary>
    private RectTransform m_SecondContent;
    
    #region HandTip

    /// <summary>
    /// The looping hand animation. Each Show or Hide kills the previous one, so at most one
    /// sequence is running.
    /// </summary>
    private Sequence m_HandTipQue;
    #endregion
    
    void Awake()
    {
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        // The first bar starts hidden; ShowUI activates it and slides it in.
        firstBar.gameObject.SetActive(false);
    }

	/// <summary>
	/// masks and masksUse are read in parallel by ChangeMask, so any index passed there must exist
	/// in both arrays.
	/// </summary>
	public Sprite[] masks;
	public Sprite[] masksUse;
	public GameObject dirtyFace;
	public void Init()
	{
	}

    public void UnlockLevels()
    {
        // Passing true includes inactive children, so tools that are currently hidden are unlocked
        // as well.
        var tools = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var t in tools)
        {
            if (t.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                t.Unlock();
            }
        }
    }

    public void UnlockDecoration()
    {
        // Also searches inactive children, so decoration buttons in a hidden panel are unlocked
        // too.
        var tools = maskContent.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var t in tools)
        {
            if (t.iapShopType == IapPopUp.IapShopType.Full_Decora)
            {
                t.Unlock(true);
            }
        }
    }

    public void HideHandTip()
    {
        // Kill(false) stops the sequence where it is instead of completing it, and the hand is
        // then hidden.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // The colour is reset to clear white so the first step fades the hand in, whatever a
        // killed sequence left.
        handTip.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0);
        handTip.position = startPos;
        // Making it the last sibling draws the hand above the other UI under the same parent.
        handTip.transform.SetAsLastSibling();

        // One loop fades in for 0.2 s, moves for `during` seconds, fades out for 0.2 s and pauses
        // for 0.2 s; with during = 1 a loop lasts 1.6 s. SetLoops(-1) repeats it until another
        // Show or Hide kills it.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }


	//SpaMainUI
	public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Index 1 onward: child 0 is left in place. Every other child is pushed 200 units left so
        // it can slide back in later; a child at x = 30 goes to -170.
        for (int i = 1; i < firstBar.childCount; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The coroutine waits for the bar's slide to finish before the children start moving.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (var i=1; i<firstBar.childCount; i++)
        {
            var child = firstBar.GetChild(i) as RectTransform;
            // The target is the offset position plus 200, which restores each child's original x.
            // These tweens are not awaited, so the children enter staggered by 0.1 s.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);
        // The swing sound plays only if a button is not already at its target, so a repeat ShowUI
        // stays quiet for buttons already in place.
        if (btnStore.anchoredPosition.y != -60) {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        }
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        if(btnMoregame.anchoredPosition.y != -170) {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.2f);
        }
        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        if (btnProgress.anchoredPosition.x != -88) {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.5f);
        }
    }

    public void HideFirstBar()
    {
        // DOKill(false) stops any slide still in progress so two tweens do not drive the bar at
        // once. The bar is deactivated only when the slide out completes.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnProgress.DOScale(Vector3.zero, 0.2f);
        btnStore.DOScale(Vector3.zero, 0.2f);
        btnMoregame.DOScale(Vector3.zero, 0.2f);
        btnHome.DOScale(Vector3.zero, 0.2f);
    }

    public void HideUI()
    {
        // Deactivates everything at once, with no tweens.
        firstBar.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnStore.gameObject.SetActive(false);
        btnMoregame.gameObject.SetActive(false);
        btnProgress.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
    }

    public void ShowChecklistPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("SpaCheckListPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        // The killed tween and the reset rotation make each spin start from zero. FastBeyond360
        // makes the 0 to 360 target turn a full circle instead of doing nothing.
        btnProgress.DOKill();
        btnProgress.localRotation = Quaternion.identity;
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
    }

    //Spa tools
    public void Tool1ShowAnim(UGUIDrag drager)
    {
        // Removing the handler before adding it keeps exactly one subscription, even if the tool
        // is picked up again before it tweens back.
        drager.OnTweenOverAction -= Tool1Back;
        drager.OnTweenOverAction += Tool1Back;
        var paper = drager.transform.Find("Paper") as RectTransform;
        paper.DOKill();
        // The paper is reset to its resting y 17.4 before tweening to 50, so repeated pickups
        // always start from the same height even if a previous tween was killed midway.
        paper.anchoredPosition = new Vector2(paper.anchoredPosition.x, 17.4f);
        paper.DOAnchorPosY(50, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // Once the paper is raised, the drag target is shown and the paper image is hidden;
            // Tool1Back reverses this.
            drager.dragTarget.GetComponent<Image>().color = Color.white;
            paper.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 0);
        });
    }

    void Tool1Back(UGUIDrag drager)
    {
        // The handler unsubscribes itself, so it runs once per pickup.
        drager.OnTweenOverAction -= Tool1Back;
        drager.dragTarget.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        var paper = drager.transform.Find("Paper") as RectTransform;
        paper.Find("Image").GetComponent<Image>().color = Color.white;
        paper.DOKill();
        // Starting from 50 mirrors the show animation, whatever height a killed tween left.
        paper.anchoredPosition = new Vector2(paper.anchoredPosition.x, 50);
        paper.DOAnchorPosY(17.4f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            paper.Find("Image").GetComponent<Image>().color = Color.white;
        });
    }
    
    public void Tool2ShowAnim(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool2Back;
        drager.OnTweenOverAction += Tool2Back;
        var gai = drager.transform.Find("Gai") as RectTransform;
        gai.DOKill();
        // The lid is reset to its resting y 17 before dropping to -21; Tool2Back runs the same
        // path in reverse.
        gai.anchoredPosition = new Vector2(gai.anchoredPosition.x, 17);
        gai.DOAnchorPosY(-21, 0.3f).SetEase(Ease.InBack);
    }

    void Tool2Back(UGUIDrag drager)
    {
        var gai = drager.transform.Find("Gai") as RectTransform;
        gai.DOKill();
        gai.anchoredPosition = new Vector2(gai.anchoredPosition.x, -21);
        gai.DOAnchorPosY(17, 0.3f).SetEase(Ease.OutBack);
    }

    public void Tool6ShowAnim(UGUIDrag drager)
    {
        drager.OnTweenOverAction -=  Tool6Back;
        drager.OnTweenOverAction += Tool6Back;
        // The drag target is made transparent and its child "Image" is shown while the tool is
        // held; Tool6Back restores both.
        drager.dragTarget.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        var dirty = drager.dragTarget.transform.Find("Image");
        dirty.gameObject.SetActive(true);
    }

    public void Tool6Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool6Back;
        drager.dragTarget.GetComponent<Image>().color = Color.white;
        var dirty = drager.dragTarget.transform.Find("Image");
        dirty.gameObject.SetActive(false);
    }

    public void OnTool4Complete(UGUIDrag drag)
    {
        // The tool is sent back and locked. Tool4 is then replaced by Tool6 in the first bar, and
        // the effect plays at a fixed local position.
        drag.BackPosition();
        drag.canDrag = false;
        dirtyFace.SetActive(false);
        firstBar.transform.Find("Tool6").gameObject.SetActive(true);
        firstBar.transform.Find("Tool4").gameObject.SetActive(false);
        SpaPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(0.05f,0.14f,0);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        SpaPageManager.Instance.quanpingsmallParticle.Play();
    }

    public void OnTool3InBox(CollisionTriggerTool tool)
    {
        StartCoroutine(PlayMaskAnim(tool));
    }

    private void ClearSecondBarContent()
    {
        // Only the first child is removed. It is re-parented to this object, placed at 2000,2000
        // and deactivated, so the panel stays available to show again.
        if (m_SecondContent.childCount > 0)
        {
            RectTransform secondBar = m_SecondContent.GetChild(0) as RectTransform;
            secondBar.SetParent(transform);
            secondBar.anchoredPosition = new Vector2(2000, 2000);
            secondBar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Timing: the first bar leaves between 0.4 and 0.8 s and the second bar enters between 1.0 and
    /// 1.4 s. The panel then slides from y = half its height to 0 between 1.4 and 2.15 s. The block
    /// layer is removed when the second bar arrives.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        
        ClearSecondBarContent(); 

        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).SetDelay(0.4f).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
        
        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;

        // A panel 300 high starts at y 150. The content is sized to the panel's height and reset
        // to zero, so scrolling starts at the top.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1);
        secondBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).SetDelay(1).OnComplete(() =>
        {
           BlockLayer.Remove();
        });
        
        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        // Timing: the second bar leaves between 0.4 and 0.8 s and the first bar returns between
        // 0.9 and 1.3 s. The block layer is removed only when the first bar arrives.
        BlockLayer.Show("BlockLayer2");
        
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetEase(Ease.InBack).SetDelay(0.4f).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });
        
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).SetDelay(0.9f).OnComplete(() =>
        {
           BlockLayer.Remove();
        });
    }

    IEnumerator PlayMaskAnim(CollisionTriggerTool tool)
    {
        // Dragging is off while the tool grows to 1.3x and moves for 1 s, then shrinks back for
        // 0.5 s. After that it is hidden, re-enabled, returned and the mask is shown. Half a
        // second later the tool reappears and the mask panel opens, about 2 s after the start.
        tool.drager.enabled = false;
        tool.drager.dragTarget.transform.DOScale(Vector3.one * 1.3f, 1.0f);
        tool.drager.dragTarget.transform.DOLocalMove(new Vector3(46,131,0), 1.0f);
        yield return new WaitForSeconds(1.0f);
        tool.drager.dragTarget.transform.DOScale(Vector3.one, 0.5f);
        yield return new WaitForSeconds(0.5f);
        tool.drager.dragTarget.gameObject.SetActive(false);
        tool.drager.enabled = true;
        tool.drager.BackPosition();
        mask.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        tool.drager.dragTarget.gameObject.SetActive(true);
        ShowSecondBar(maskContent);
    }

	/// <summary>
	/// Counts ChangeMask calls; on every even count (2, 4, …) a random voice line plays.
	/// </summary>
	int maskClickNum = 0;
	Sprite tempMask;
	public void ChangeMask(int index)
    {
        maskClickNum++;
        mask.GetComponent<SpriteRenderer>().sprite = masks[index];
        mask.GetComponent<SpriteCollisionTriggerTool>().usedSprite = masksUse[index];
        // Remembers the last chosen sprite so OnDragMaskOver can put it back.
        tempMask = masks[index];

		if(maskClickNum % 2 == 0)//change 2 faces then talk
		{
			GamePageManager.gamePageInstance.SetSounds(new string[] {"lv5/great", "lv5/lovely", "lv5/nice"});
			GamePageManager.gamePageInstance.PlayRandomSound();
		}
    }

    public void OnCompleteChoseMask()
    {
        BlockLayer.Show("BlockLayer2");
        
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);
        // The block layer is removed here, once the second bar is gone at 0.8 s, while the plate
        // coroutine keeps running.
        secondBar.DOAnchorPosX(-120, 0.4f).SetEase(Ease.InBack).SetDelay(0.4f).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
            BlockLayer.Remove();
        });
        
        StartCoroutine(OnShowMaskPlate());
    }

    IEnumerator OnShowMaskPlate()
    {
        // The wait of 1.5 s lets the second bar leave before the plate slides in.
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        maskPlate.transform.DOLocalMoveX(61.5f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        maskPlate.transform.GetChild(0).gameObject.SetActive(true);
        // The mask becomes draggable only after the plate and its first child are shown.
        mask.GetComponent<SpriteDrag>().enabled = true;
    }

    public void OnPickUpMaskComplete(SpriteDrag drag)
    {
        BlockLayer.Remove();
        
        drag.canDrag = false;
        drag.dragTarget.gameObject.SetActive(false);
        // Plate child 1 shows the mask's used sprite, and the plate slides out after a 1 s delay.
        maskPlate.transform.GetChild(1).GetComponent<Image>().sprite = drag.gameObject.GetComponent<SpriteCollisionTriggerTool>().usedSprite;
        maskPlate.transform.GetChild(1).gameObject.SetActive(true);
        maskPlate.transform.DOLocalMoveX(531, 0.3f).SetDelay(1);
        StartCoroutine(ShowUI());
        // The STEP_5 flag makes the effect, the sound and the level check run only the first time
        // a mask is picked up.
        if (!SpaPageManager.Instance.STEP_5)
        {
            SpaPageManager.Instance.STEP_5 = true;
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.CheckLevelComplete(true);
        }
    }

    public void OnDragMaskStart(SpriteRenderer sr)
    {
        maskPlate.transform.GetChild(0).gameObject.SetActive(false);
    }

    public void OnDragMaskOver(SpriteRenderer sr)
    {
        // If ChangeMask was never called, the renderer gets the first mask.
        if(tempMask == null)
        {
            tempMask = masks[0];
        }
        sr.sprite = tempMask;
    }

    public void OnTool6Start()
    {
        // Hides the notice shown for tool 4 once tool 6 starts.
        tool4Notice.SetActive(false);
    }
}
