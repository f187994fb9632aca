/*
 * Drives the classroom scene's side UI and its bag-packing drag game. A first bar and a second bar
 * slide in and out along x with DOTween. Most show paths call BlockLayer.Show first and
 * BlockLayer.Remove once the bar has arrived. ShowSecondBar swaps the first bar for a chosen
 * content panel, and HideSecondBar reverses that. The drag callbacks receive a
 * CollisionTriggerTool and read a 1-based number from the dragged object's name to pick sprites.
 * OnDragCloseSchoolBag stores the tool that OnDragBookInCollider uses once the last item is
 * packed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 教室场景UI控制类
public class ClassRoomUIController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened controller wins; nothing here clears it.
    /// </summary>
    public static ClassRoomUIController Instance;

    public RectTransform m_BtnHome;
    public RectTransform m_BtnStore;
    public RectTransform m_BtnMoregame;
    public RectTransform m_BtnProgress;
    public RectTransform m_FirstBar;

    public RectTransform m_SecondBar;
    public GameObject BaghandTips;
    /// <summary>
    /// Scroll content that receives the panel chosen in ShowSecondBar; it is looked up in Awake and
    /// is null if that child path is missing or is not a RectTransform.
    /// </summary>
    private RectTransform m_SecondContent;
    public Vector3[] particlePos;
    /// <summary>
    /// Sprites shown while a dragged item is over the "Top" collider, indexed the same way as
    /// SchoolImgCache.
    /// </summary>
    public Sprite[] SchoolImg   ;
    /// <summary>
    /// Holds the sprites OnDragCancel restores, indexed by the name number minus one, so with the
    /// default length of 3 only numbers 1 to 3 fit.
    /// </summary>
    public Sprite[] SchoolImgCache = new Sprite[3];
    public RectTransform m_SchoolBag;

    /// <summary>
    /// Candidate panels for the second bar, chosen by index in ShowSecondBar.
    /// </summary>
    public List<RectTransform> m_BarContentList;

    private void Awake()
    {
        Instance = this;

        m_SecondContent = m_SecondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

        // Both bars start hidden until ShowUI, ShowFirstBar or ShowSecondBar activates them.
        m_FirstBar.gameObject.SetActive(false);
        m_SecondBar.gameObject.SetActive(false);
    }

    public void Init()
    {
      
    }

    public void HideHandTip()
    {

    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {

    }

    /// <summary>
    /// Intro sequence: the first bar slides to x 85, then its children at indices 1 to 6 slide back
    /// in one after another, and finally the top buttons and the progress button drop in with
    /// staggered delays. Child 0 of the bar is never shifted.
    /// </summary>
    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");

        m_FirstBar.gameObject.SetActive(true);

        // Children are shifted left by 200 so the later tween can bring them home; a child at x 30
        // sits at -170 until it is tweened back to 30.
        for (int i = 1; i < m_FirstBar.childCount && i < 7; i++)
        {
            RectTransform child = m_FirstBar.GetChild(i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0f);
        // Waiting for completion keeps the children from animating before the bar has landed.
        yield return m_FirstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < m_FirstBar.childCount && i < 7; i++)
        {
            RectTransform child = m_FirstBar.GetChild(i) as RectTransform;
            // The target is read when the tween is created, so it equals the position before the
            // shift in the first loop.
            child.DOAnchorPosX(child.anchoredPosition.x + 200f, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0f);
            yield return new WaitForSeconds(0.1f);
        }

        // BlockLayer is removed while the last child's tween still has about 0.15 s to run.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0f);
        // The delays of 0, 0.1, 0.2 and 0.5 s stagger the buttons, and the last argument of each
        // sound call matches those delays.
        m_BtnStore.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack);
        m_BtnHome.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        m_BtnMoregame.DOAnchorPosY(-155, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.2f);
        m_BtnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.5f);
    }

    public void ShowFirstBar()
    {
        BlockLayer.Show("BlockLayer2");
        m_FirstBar.gameObject.SetActive(true);
        // Kills any running slide on the bar, such as one started by HideFirstBar, so the two
        // tweens do not fight over anchoredPosition.x.
        m_FirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.9f);
        // The bar arrives 0.9 to 1.3 s after the call, and BlockLayer stays until then.
        m_FirstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
    }

    public void HideFirstBar()
    {
        m_FirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0f);
        // Slides off to x -90 but leaves the object active and shows no BlockLayer, unlike the
        // hide inside ShowSecondBar.
        m_FirstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack);
    }

    public void ShowSecondBar(int barIndex)
    {
        // A missing list or an out-of-range index returns before any BlockLayer or tween is
        // started, so nothing needs undoing.
        if (m_BarContentList == null || barIndex < 0 || barIndex >= m_BarContentList.Count)
        {
            return;
        }

        RectTransform barContent = m_BarContentList[barIndex];
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();

        m_FirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.4f);
        // Timeline: the first bar leaves from 0.4 to 0.8 s and is deactivated, the second bar
        // enters from 1.0 to 1.4 s, then the panel scrolls from 1.4 to 2.15 s.
        m_FirstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            m_FirstBar.gameObject.SetActive(false);
        });

        m_SecondBar.gameObject.SetActive(true);

        barContent.gameObject.SetActive(true);
        // SetParent keeps the world scale by default, so localScale is reset right after.
        barContent.SetParent(m_SecondContent);
        barContent.localScale = Vector3.one;
        // The panel starts half its height up and is tweened to 0 below; a panel 400 high starts
        // at y 200.
        barContent.anchoredPosition = new Vector2(0, barContent.sizeDelta.y * 0.5f);
        // The content height is set to the panel's height so the scroll range matches it, and the
        // scroll position is reset to its origin.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, barContent.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        m_SecondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 1f);
        m_SecondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });

        barContent.DOKill();
        // The 1.4 s delay equals the second bar's 1 s delay plus its 0.4 s slide, so scrolling
        // starts as the bar lands.
        barContent.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Reverse of ShowSecondBar: the second bar leaves from 0.4 to 0.8 s and is deactivated, then
    /// the first bar returns from 0.9 to 1.3 s and its completion removes BlockLayer.
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");

        m_SecondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.4f);
        m_SecondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            m_SecondBar.gameObject.SetActive(false);
        });

        m_FirstBar.gameObject.SetActive(true);
        m_FirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.9f);
        m_FirstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
    }

    void ClearSecondBarContent()
    {
    }

    public void ShowProgressPopup(Transform btn)
    {
        // Passes the pressed button on to the popup.
        BasePopUp.Show<CheckListPopup>("ClassRoomChecklistPopup",btn);
    }

    public void OnDragBookInCollider(CollisionTriggerTool tool)
    {
        Debug.Log("current collisder:" + tool.drager.dragTarget.gameObject.name.Substring(tool.drager.dragTarget.gameObject.name.IndexOf('_') + 1));
        // Reads the 1-based number after the first '_' in the dragged object's name, e.g. "Item_3"
        // gives 3 and index 2; with no '_' the whole name is parsed, and non-numeric text makes
        // int.Parse throw.
        int current = int.Parse(tool.drager.dragTarget.gameObject.name.Substring(tool.drager.dragTarget.gameObject.name.IndexOf('_') + 1));

        // Over the "Top" collider the item switches to its SchoolImg sprite and drag direction,
        // and OnDragCancel undoes both.
        if ("Top".Equals(tool.currentCollider.gameObject.name))
        {
            tool.drager.dragTarget.gameObject.GetComponent<Image>().sprite = SchoolImg[current - 1];
            tool.drager.dragTarget.gameObject.GetComponent<Image>().SetNativeSize();
            tool.drager.DragDirect = Vector3.one;
        }
        // A drop counts only when the dragged object and the collider have the same name.
        if (tool.drager.dragTarget.gameObject.name.Equals(tool.currentCollider.gameObject.name))
        {
            // A child count of 1 means this item is the last one left under its parent, so the bag
            // is done: the bag panel closes and the stored closeSchoolBag tool, which
            // OnDragCloseSchoolBag must have set, is shown again and returned to its position.
            if (tool.drager.dragTarget.transform.parent.childCount == 1)
            {
                m_SchoolBag.gameObject.SetActive(false);
                closeSchoolBag.drager.dragTarget.gameObject.SetActive(true);
                closeSchoolBag.drager.BackPosition();
                DestroyObject(closeSchoolBag.drager);
                // STEP_1 guards the reward and CheckLevelComplete so they run only the first time
                // the bag is filled.
                if (!ClassRoomPageManager.Instance.STEP_1)
                {
                    ClassRoomPageManager.Instance.STEP_1 = true;
                    ClassRoomPageManager.Instance.quanpingParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("lv2/great", 1.0f, 0f);
                    ClassRoomPageManager.Instance.CheckLevelComplete();
                    AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0f);
                }
            }
            else
            {
                ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1.0f, 0f);
            }
            // After the dragged item is removed, the slot reveals its first child and makes a
            // single jump 0.1 high on the spot.
            DestroyObject(tool.drager.dragTarget.gameObject);
            tool.currentCollider.transform.GetChild(0).gameObject.SetActive(true);
            tool.currentCollider.gameObject.SetActive(true);
            tool.currentCollider.transform.DOLocalJump(tool.currentCollider.transform.localPosition, 0.1f, 1,1f);
        }
    }

    public void OnDragCancel(CollisionTriggerTool tool)
    {
        Debug.Log("drag cancel");
        // Parses the name the same way as OnDragBookInCollider, then restores the cached sprite
        // and an upward drag direction, reversing the "Top" branch there.
        int current = int.Parse(tool.drager.dragTarget.gameObject.name.Substring(tool.drager.dragTarget.gameObject.name.IndexOf('_') + 1));
        tool.drager.dragTarget.gameObject.GetComponent<Image>().sprite = SchoolImgCache[current - 1];
        tool.drager.dragTarget.gameObject.GetComponent<Image>().SetNativeSize();
        tool.ResetSendCount();
        tool.drager.DragDirect = new Vector3(0,1,0);
    }
    /// <summary>
    /// Stored by OnDragCloseSchoolBag and used when the last item is packed; it stays null until
    /// that callback runs.
    /// </summary>
    private CollisionTriggerTool closeSchoolBag;
    /// <summary>
    /// Keeps the tool for OnDragBookInCollider and turns off its auto-return; its drag target stays
    /// hidden and the open bag stays shown until the last item is placed.
    /// </summary>
    public void OnDragCloseSchoolBag(CollisionTriggerTool tool)
    {
        closeSchoolBag = tool;
        tool.drager.releaseAutoBack = false;
        closeSchoolBag.drager.dragTarget.gameObject.SetActive(false) ;
        m_SchoolBag.gameObject.SetActive(true);
    }

    public void unlockLevel()
    {
        // Passing true includes inactive children, so tools on hidden parts of the bar are
        // unlocked too.
        BaseTool[] tools = m_FirstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (BaseTool tool in tools)
        {
            tool.Unlock();
        }
    }
}
