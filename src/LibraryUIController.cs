/*
 * Drives the library scene's side menu: a first bar of tool icons, a second bar that shows one
 * sub-menu at a time, and the corner buttons. It animates these in and out with DOTween and keeps
 * input blocked through BlockLayer while the longer transitions run. Timing follows a fixed
 * script: the first bar retracts before the second bar enters, and the reverse happens when going
 * back. Click handlers pass a dragged tool to its popup, and enableHandTip points at the first
 * unfinished step tracked by LibraryPageManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UGUIDraging;

public class LibraryUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    
    //first
    public RectTransform firstBar;
    //second
    public RectTransform secondBar;

    public RectTransform garbage;

    private RectTransform m_SecondContent;
    void Awake()
    {
        // The sub-menu content holder is found once under a fixed child path, so renaming the
        // ScrollBar/Viewport/Content hierarchy breaks every second-bar method.
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

        // Both bars start hidden; ShowUI is what first makes the first bar visible.
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras()
    {
    }
    /// <summary>
    /// The Unity bool check skips a null or destroyed transform; the true argument includes icons
    /// on inactive children.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (var tool in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                tool.Unlock(false);
            }
        }
    }

    //action for pack
    public void UnlockLevels()
    {
        // Only tools whose shop type is Full_Level are unlocked, including those on inactive
        // children.
        foreach (var tool in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                tool.Unlock();
            }
        }
    }

    public void HideHandTip()
    {
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
    }

    public void DisableHandTip(GameObject obj)
    {
        obj.SetActive(false);
    }

    public void EnableMenuItem(string name)
    {
        // Each Find(name) must resolve to a child of the first bar, or the call throws; name is
        // matched case-sensitively against "Book".
        firstBar.Find(name + "/Select").gameObject.SetActive(false);
        if (name.Equals("Book"))
        {
            // The Book item becomes draggable again only if the unlock manager reports it
            // unlocked; other items get dragging back whenever they have a UGUIDrag.
            if (UnlockManager.instance.GetToolUnlockStatus(firstBar.Find(name).GetComponent<CollisionTriggerTool>()))
            {
                firstBar.Find(name).GetComponent<UGUIDrag>().enabled = true;
            }
        }
        else
        {
            if (firstBar.Find(name).GetComponent<UGUIDrag>() != null)
                firstBar.Find(name).GetComponent<UGUIDrag>().enabled = true;
        }

        if (firstBar.Find(name).GetComponent<UITouchScale>() != null)
        {
            firstBar.Find(name).GetComponent<UITouchScale>().enabled = true;
        }

        if (firstBar.Find(name).GetComponent<ToolIconButton>() != null)
        {
            firstBar.Find(name).GetComponent<ToolIconButton>().enabled = true;
        }
    }

    //----------------控制
    public void HideUI()
    {
        // The first bar slides out, while the corner buttons disappear at once without animating.
        HideFirstBar();
        btnStore.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnMoregame.gameObject.SetActive(false);
        btnProgress.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be run with StartCoroutine, since it waits between steps.
    /// </summary>
    public IEnumerator ShowUI(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        BlockLayer.Show("BlockLayer2");

        garbage.gameObject.SetActive(true);
        firstBar.gameObject.SetActive(true);

        // Children 1 to 6 are shifted 200 left before the bar slides in; child 0 is skipped. For
        // example, a child at x = 50 moves to -150 and is tweened back to 50 by the later loop.
        for( int i = 1; i < firstBar.childCount && i < 7; i ++ )
        {
            RectTransform child = firstBar.GetChild( i ) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0f);
        // Waiting for completion keeps the icons from popping in until the bar has settled at x =
        // 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);

        // The icons return one by one 0.1 s apart; each target is read from the shifted position
        // plus 200.
        for( int i = 1; i < firstBar.childCount && i < 7; i ++ )
        {
            RectTransform child = firstBar.GetChild( i ) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0f);
            yield return new WaitForSeconds(0.1f);
        }

        // Input is released before the corner buttons arrive, so they animate while the player can
        // already touch the menu.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0f);
        // The buttons are staggered at 0, 0.1, 0.2 and 0.5 s, and the sound delays follow the same
        // schedule.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }

    public void HideFirstBar()
    {
        // Killing first stops any show tween still running on the bar, so it cannot pull the bar
        // back in after this hide starts.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() => firstBar.gameObject.SetActive(false));
    }

    /// <summary>
    /// Timeline: the first bar leaves between 0.4 and 0.8 s, the second bar enters between 1 and
    /// 1.4 s and then lifts the block, and the content drops into place between 1.4 and 2.15 s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");

        // Any earlier sub-menu is parked first so the content holder keeps a single child.
        ClearSecondBarContent();

        //先收缩第一个再展开新一个
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => firstBar.gameObject.SetActive(false));

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The bar starts half its height above its resting place; a bar 600 tall starts at y = 300
        // and falls to 0.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // The content is sized to the bar's height and scrolled back to the top.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(() => BlockLayer.Remove());

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }


    /// <summary>
    /// The reverse of ShowSecondBar: the second bar leaves between 0.4 and 0.8 s, and the first bar
    /// returns between 0.9 and 1.3 s and then releases input.
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => secondBar.gameObject.SetActive(false));

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() => BlockLayer.Remove());
    }

    void ClearSecondBarContent()
    {
        // Only the first child is moved out; it goes back under this controller, hidden and placed
        // far off-screen, so a later ShowSecondBar can take it again.
        if (m_SecondContent.childCount > 0)
        {
            RectTransform child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    //----------------action
    public void ShowProgressPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("CateenChecklistPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        // Killing first keeps repeated calls from stacking spins. Rotation is reset to identity
        // before and after so the next spin starts from zero.
        btnProgress.DOKill();
        btnProgress.localRotation = Quaternion.identity;
        // FastBeyond360 makes the 360-degree target a full turn rather than no rotation at all.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(()=>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
    }


    public void OnClickPaperShredder(CollisionTriggerTool tool)
    {
        // Paper shredder and Line turn off the drag's automatic return, while Book and Key turn
        // the drag off entirely.
        tool.drager.releaseAutoBack = false;
        firstBar.Find("paperShredder/UIHandTips").gameObject.SetActive(false);
        BasePopUp.Show<PaperShredderPopUp>("PaperShredderPopUp", tool.drager.dragTarget.transform);
    }

    public void OnClickBook(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        firstBar.Find("Book/UIHandTips").gameObject.SetActive(false);
        // Book and Line anchor their popup on the collider that was hit; the other two use the
        // dragged object.
        BasePopUp.Show<LibraryBookPopUp>("BookPopUp", tool.currentCollider.transform);
    }

    public void OnClickLine(CollisionTriggerTool tool)
    {
        tool.drager.releaseAutoBack = false;
        tool.drager.dragTarget.gameObject.SetActive(false);
        firstBar.Find("Line/UIHandTips").gameObject.SetActive(false);
        BasePopUp.Show<LIbraryLinePopup>("LinePopUp", tool.currentCollider.transform);
    }

    public void OnClickKey(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        tool.drager.dragTarget.gameObject.SetActive(false);
        BasePopUp.Show<LibraryKeyPopup>("KeyPopup", tool.drager.dragTarget.transform);
    }



    public void enableHandTip()
    {
        // Every tip on children from index 1 up is turned off first, so at most one tip shows
        // afterwards.
        for (int i = 1; i < firstBar.childCount; i++)
        {
            var obj = firstBar.GetChild(i);
            if (obj.Find("UIHandTips") != null)
                obj.Find("UIHandTips").gameObject.SetActive(false);
        }
        // The tip goes to the first unfinished step, in order 1 to 4; when all four are done, none
        // is shown.
        if (!LibraryPageManager.Instance.STEP_1)
            firstBar.Find("RagTool/UIHandTips").gameObject.SetActive(true);
        else if (!LibraryPageManager.Instance.STEP_2)
            firstBar.Find("paperShredder/UIHandTips").gameObject.SetActive(true);
        else if (!LibraryPageManager.Instance.STEP_3)
            firstBar.Find("Book/UIHandTips").gameObject.SetActive(true);
        else if (!LibraryPageManager.Instance.STEP_4)
            firstBar.Find("Line/UIHandTips").gameObject.SetActive(true);
    }
}
