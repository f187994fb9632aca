/*
 * Popup where CHIP_COUNT timetable pieces are dragged into slots. On start the pieces fly to their
 * start slots after 0.8 s, and only then are their drag and trigger components enabled. Each
 * correct hover locks the piece, raises the counter shown as "n / 5" and snaps the piece into the
 * collider. When the count reaches CHIP_COUNT the popup starts the timetable reveal and closes,
 * and Close always calls CancelTimetable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UGUIDraging;

public class TimetablePopup : BasePopUp
{
    public const int CHIP_COUNT = 5;      //拼图片个数
    public List<RectTransform> m_DragStartSlot;
    public List<RectTransform> m_DragEndSlot;
    public List<RectTransform> m_DragItemList;
    public Transform m_Progress;
    /// <summary>
    /// Correct placements so far, reset in Awake and raised only by AddProgress.
    /// </summary>
    protected int m_RightChooseCount;

    void Awake()
    {
        m_RightChooseCount = 0;
    }

    protected override void OnStart()
    {
        base.OnStart();
        MoveItemToStartSlot();
    }

    public void MoveItemToStartSlot()
    {
        StartCoroutine(PlayMoveToStartSlotAnim());
    }

    public void OnItemHover(CollisionTriggerTool tool)
    {
        tool.drager.releaseAutoBack = false;
        tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
        tool.drager.enabled = false;
        tool.SetDragEnable(false);
        // AddProgress runs before the coroutine starts, so the count already includes this piece
        // when the coroutine checks it.
        AddProgress(tool.currentCollider.transform.position);
        tool.enabled = false;
        StartCoroutine(PlayPlaceItemSuccessAnim(tool));

        // The first dragging tip is shown with its Animation disabled.
        tool.draggingTips[0].GetComponent<Animation>().enabled = false;
        tool.draggingTips[0].gameObject.SetActive(true);
    }

    public IEnumerator PlayPlaceItemSuccessAnim(CollisionTriggerTool tool)
    {
        Transform col = tool.currentCollider.transform;
        tool.drager.dragTarget.DOScale(Vector3.one, 0.2f);
        // Waits for the 0.2 s snap to finish before the completion check, so the last piece lands
        // before the popup closes.
        yield return tool.drager.dragTarget.DOMove(col.position, 0.2f).WaitForCompletion();
        if (m_RightChooseCount >= CHIP_COUNT)
        {
            // PlayTimetableComeout is called before Close, so the CancelTimetable call inside
            // Close runs after it.
            ClassRoomGameController.Instance.PlayTimetableComeout();
            Close();
        }
    }

    public override void Close()
    {
        base.Close();
        ClassRoomGameController.Instance.CancelTimetable();
    }

    public IEnumerator PlayMoveToStartSlotAnim()
    {
        yield return new WaitForSeconds(0.8f);
        AudioManager.Instance.PlaySoundEffect("UI/cracking", 1.0f, 0f);
        for (int i = 0; i<m_DragItemList.Count; i++)
        {
            // Copies the slot's anchoredPosition, which lines up only when item and slot share a
            // parent and anchors; m_DragStartSlot needs at least as many entries as
            // m_DragItemList.
            m_DragItemList[i].DOAnchorPos(m_DragStartSlot[i].anchoredPosition, 0.5f);
            if (i >= 3)
            {
                m_DragItemList[i].DOScale(Vector3.one, 0.5f);
            }
        }

        yield return new WaitForSeconds(0.5f);
        // Dragging is enabled only after the 0.5 s fly-in, so pieces can't be grabbed while
        // moving.
        for (int i = 0; i < m_DragItemList.Count; i++)
        {
            m_DragItemList[i].GetComponent<UGUIDrag>().enabled = true;
            m_DragItemList[i].GetComponent<CollisionTriggerTool>().enabled = true;
        }
    }

    public void AddProgress(Vector3 pos)
    {
        m_RightChooseCount++;
        // For example, the third piece shows "3 / 5".
        m_Progress.GetComponent<Text>().text = m_RightChooseCount + " / " + CHIP_COUNT;
        // togetherParticle is placed in world space at the collider's position.
        ClassRoomPageManager.Instance.togetherParticle.transform.position = pos;
        ClassRoomPageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1.0f, 0f);
    }
}
