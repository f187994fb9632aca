/*
 * Handles the drag-tool callbacks of the classroom scene: sweeping rubbish, opening the timetable
 * popup, the paper plane and letter sequence, and wiping stains. Each task ends by setting its
 * STEP flag on ClassRoomPageManager.Instance and calling CheckLevelComplete, which finishes the
 * level only once all five flags are set. Task progress lives in m_ClearRubbishCount and
 * tool5Count, which only ever grow. Zooming tweens m_Container's scale and local position, and
 * ZoomOut returns it to scale 1 at the origin. Instance is assigned in Awake, so other objects can
 * use it only after this object has woken.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UGUIDraging;

public class ClassRoomGameController : BaseView
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static ClassRoomGameController Instance;
    public Transform m_Container;
    public Transform m_Desk;
    public SkeletonAnimation Charactor;

    [HideInInspector]
    private int m_DragObjectOnDeskProgress;
    /// <summary>
    /// Incremented before the sweep animation starts, so each sweep passes its own order number (1,
    /// 2, 3...) to PlayBesomCleanAnim. The third sweep completes STEP_2.
    /// </summary>
    private int m_ClearRubbishCount;
    public Animator m_AnimatorPlane;
    public Animator m_AnimatorLoveLetter;
    public GameObject BlackMask;
    public Transform m_Timetable;
    /// <summary>
    /// Local positions for the small particle, indexed by the trailing digit of a rubbish
    /// collider's name minus one, so a collider whose name ends in "2" uses entry 1.
    /// </summary>
    public Vector3[] RubishPaticlePos;
    private Texture CachePlane;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {

    }

    public void OnTool2Hover(CollisionTriggerTool tool)
    {
        m_ClearRubbishCount++;
        // Dragging stays off until the sweep sequence's OnComplete turns it back on, so the broom
        // cannot be picked up mid-animation.
        tool.SetDragEnable(false);
        tool.HideDraggingTip();
        PlayBesomCleanAnim(tool, m_ClearRubbishCount);
    }

    public void OnTool3Click(CollisionTriggerTool tool)
    {
        // Hides the dragged item while the timetable popup is open; CancelTimetable undoes both
        // steps.
        tool.drager.canDrag = false;
        tool.drager.dragTarget.gameObject.SetActive(false);
        ShowTimetablePopup(tool.drager.dragTarget.transform);
    }

    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();
        ClassRoomUIController.Instance.HideFirstBar();
        ZoomIn(1.2f, new Vector3(-0.5f, 0.3f, 0), 0.5f);
        tool.drager.dragTarget.gameObject.SetActive(false);
        StartCoroutine(PlayPlaneFlyAnim(tool));
    }
    /// <summary>
    /// Stains fully wiped so far; the STEP_5 block runs only when this reaches exactly 2, so
    /// further stains do not trigger it again.
    /// </summary>
    int tool5Count = 0;
    public void OnTool5Hover(CollisionTriggerTool tool)
    {
        // Called repeatedly while the tool hovers a stain, and each call takes 0.015 off its
        // alpha, so a fully opaque stain needs around 60 calls to fall below 0.1.
        var stain = tool.currentCollider.GetComponent<SpriteRenderer>();
        var c = stain.color;
        c.a -= 0.015f;
        stain.color = c;

        if (c.a < 0.1f)
        {
            ClassRoomPageManager.Instance.quanpingsmallParticle.transform.position = stain.transform.position;
            ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            Destroy(stain.gameObject);

            tool5Count++;

            if (tool5Count == 2)
            {
                // The guard keeps the voice line and CheckLevelComplete to a single run, while
                // quanpingParticle and the magic sound still play whenever the count reaches 2.
                if (!ClassRoomPageManager.Instance.STEP_5)
                {
                    ClassRoomPageManager.Instance.STEP_5 = true;
                    AudioManager.Instance.PlaySoundEffect("lv2/ashley6");
                    ClassRoomPageManager.Instance.CheckLevelComplete();
                }
                ClassRoomPageManager.Instance.quanpingParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        }
    }

    //打扫拖拽完成
    public void PlayBesomCleanAnim(CollisionTriggerTool tool, int clearCount)
    {
        var col = tool.currentCollider.transform;
        // Takes the last character of the collider's name as a digit, so that name must end in a
        // digit from 1 up to the length of RubishPaticlePos.
        int rubbishIndex = int.Parse(col.name[col.name.Length-1].ToString());

        var target = tool.drager.dragTarget;
        target.GetComponentInChildren<ParticleSystem>().Play();
        Vector3 offset = tool.drager.orginToTriggerOffset;
        // Moves the broom over the rubbish in 0.2 s, plays a sound, then swings it to 20 degrees
        // and back three times at 0.2 s per step, for 1.4 s in total.
        Sequence sequence = DOTween.Sequence();
        // The target lands at the collider's position plus the drag offset, shifted 0.5 to the
        // right.
        sequence.Append(target.DOMove(col.position + offset + new Vector3(0.5f, 0, 0), 0.2f));
        sequence.AppendCallback(() => {
            AudioManager.Instance.PlaySoundEffect("lv2/blusher_use");
        });
        sequence.Append(target.DOLocalRotate(new Vector3(0, 0, 20), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0, 0, 20), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0, 0, 20), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
        sequence.Play();
        tool.HideDraggingTip();
        sequence.OnComplete(() => {
            target.GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(col.gameObject);
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            // Sweeps 1 and 2 play the small particle at that rubbish's position; sweep 3 and later
            // instead play quanpingParticle and set STEP_2, but only the first time.
            if (clearCount < 3)
            {
                ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = RubishPaticlePos[rubbishIndex - 1];
                ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }

            if (clearCount >= 3 && !ClassRoomPageManager.Instance.STEP_2)
            {
                ClassRoomPageManager.Instance.STEP_2 = true;
                ClassRoomPageManager.Instance.quanpingParticle.Play();
                ClassRoomPageManager.Instance.CheckLevelComplete();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
    }

    public void ZoomIn(float scale, Vector3 endPos, float duration)
    {
        // Scale and position are tweened together with the same ease and duration. Callers pass
        // 1.2 for the plane and 1.8 for stain wiping.
        m_Container.DOScale(scale, duration).SetEase(Ease.OutQuart);
        m_Container.DOLocalMove(endPos, duration).SetEase(Ease.OutQuart);
    }

    public void ZoomOut()
    {
        m_Container.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
        m_Container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart);
    }

    public static void ShowTimetablePopup(Transform item)
    {
        BasePopUp.Show<TimetablePopup>("TimetablePopup", item);
    }

    public void StartDragDeskObject(CollisionTriggerTool tool)
    {

    }

    /// <summary>
    /// Does nothing unless the dragged target has at least two children; otherwise it turns on the
    /// target's Animation and shows BaghandTips.
    /// </summary>
    public void PlayDeskObjAnim(CollisionTriggerTool tool)
    {
        if (tool.drager == null || tool.drager.dragTarget.transform.childCount < 2)
        {
            return;
        }
        tool.drager.dragTarget.gameObject.GetComponent<Animation>().enabled = true;
        ClassRoomPageManager.Instance.m_UiController.BaghandTips.SetActive(true);
    }

    public void StopDeskObjAnim(CollisionTriggerTool tool)
    {
        if (tool.drager == null)
        {
            return;
        }
        tool.drager.dragTarget.gameObject.GetComponent<Animation>().enabled = false;
        ClassRoomPageManager.Instance.m_UiController.BaghandTips.SetActive(false);
        // The scale is reset because the Animation may have been stopped part way through a scaled
        // frame.
        tool.drager.dragTarget.localScale = Vector3.one;
    }

    public void EndDragDeskObject(UGUIDrag drag)
    {
        Transform item = drag.dragTarget.Find("Item");
        var obj = item.GetComponent<ObjectOnDesk>();
        // Only an object still in STATE_WAIT_DRAG is reparented to m_Desk and moved to world
        // position (100, 100, 0).
        if (obj != null && obj.m_State == ObjectOnDesk.STATE_WAIT_DRAG)
        {
            obj.m_Root.SetParent(m_Desk);
            obj.m_Root.position = new Vector3(100, 100, 0);
        }
    }

    IEnumerator ShowNextObj(CollisionTriggerTool tool)
    {
        // Waits half a second before starting the next desk-object drag.
        yield return new WaitForSeconds(0.5f);
        StartDragDeskObject(tool);
    }

    private void OnDisable()
    {

    }

    public void PlayTimetableComeout()
    {
        StartCoroutine(PlayTimetableComeoutAnim());
    }

    /// <summary>
    /// Restores the Tool3 item in m_FirstBar after the popup is dismissed: it shows the item again,
    /// allows dragging, returns it to its start and resets its send count.
    /// </summary>
    public void CancelTimetable()
    {
        var finalBar = ClassRoomPageManager.Instance.m_UiController.m_FirstBar;
        var tool = finalBar.Find("Tool3").GetComponent<CollisionTriggerTool>();
        tool.drager.dragTarget.gameObject.SetActive(true);
        tool.drager.canDrag = true;
        tool.drager.BackPosition();
        tool.ResetSendCount();
    }

    public IEnumerator PlayTimetableComeoutAnim()
    {
        // After 1.5 s the timetable appears and fades to opaque white over 0.6 s; STEP_3 and its
        // effects happen only the first time.
        yield return new WaitForSeconds(1.5f);
        m_Timetable.gameObject.SetActive(true);
        m_Timetable.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 1), 0.6f);
        if (!ClassRoomPageManager.Instance.STEP_3)
        {
            ClassRoomPageManager.Instance.STEP_3 = true;
            ClassRoomPageManager.Instance.quanpingParticle.Play();
            ClassRoomPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    /// <summary>
    /// Runs for about 7.7 s: 2.7 s of plane animation, a 1 s pause, then the letter shown over
    /// BlackMask for 4 s, after which the tool, zoom, first bar and mask are restored.
    /// </summary>
    public IEnumerator PlayPlaneFlyAnim(CollisionTriggerTool tool)
    {
        m_AnimatorPlane.gameObject.SetActive(true);
        m_AnimatorPlane.Play("animation");
        AudioManager.Instance.PlaySoundEffect("lv2/Paper_Flip_03");

        yield return new WaitForSeconds(2.7f);
        AudioManager.Instance.PlaySoundEffect("lv2/ashley4");
        m_AnimatorPlane.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("lv2/paper_open");

        yield return new WaitForSeconds(1);
        m_AnimatorLoveLetter.gameObject.SetActive(true);
        BlackMask.SetActive(true);
        m_AnimatorLoveLetter.Play("LoveLetter_Show");
        AudioManager.Instance.PlaySoundEffect("lv2/nicolas1");

        yield return new WaitForSeconds(4f);

        m_AnimatorLoveLetter.gameObject.SetActive(false);
        tool.drager.dragTarget.gameObject.SetActive(true);
        tool.drager.SetDefaultPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
        ZoomOut();
        ClassRoomUIController.Instance.ShowFirstBar();
        BlackMask.SetActive(false);
        if (!ClassRoomPageManager.Instance.STEP_4)
        {
            ClassRoomPageManager.Instance.STEP_4 = true;
            ClassRoomPageManager.Instance.CheckLevelComplete();
        }

        // Plays on every run, even after STEP_4 is already set.
        ClassRoomPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
    }

    public void OnTool5DragBegin(CollisionTriggerTool tool)
    {
        // Colliders are active only while the tool is dragged. Wiped stains have been destroyed,
        // and Unity treats destroyed objects as null, so they are skipped here and in
        // OnTool5DragEnd.
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            if (tool.colliders[i] != null)
            {
                tool.colliders[i].gameObject.SetActive(true);
            }
        }

        // Zooms in to 1.8 so the stains fill the view while dragging; OnTool5DragEnd hides the
        // colliders again and zooms out.
        ZoomIn(1.8f, new Vector3(-0.88f, -1.96f, 0), 0.5f);
    }

    public void OnTool5DragEnd(CollisionTriggerTool tool)
    {
        for (int i = 0; i < tool.colliders.Length; i++)
        {
            if (tool.colliders[i] != null)
            {
                tool.colliders[i].gameObject.SetActive(false);
            }
        }
        ZoomOut();
    }
}
