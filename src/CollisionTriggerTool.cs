/*
 * Each frame of a drag, Update asks HitCollider for the first listed collider holding the trigger
 * point and compares it with last frame's (m_Over) to tell an entry. onTrigger then fires under
 * the sendEveryFrame and maxSendCount rule, with currentCollider set first so listeners can read
 * it. The BaseTool drag overrides toggle the tips and raise onDragBegin and onDragEnd; Contains is
 * also used by SpriteCollisionTriggerTool and SpriteDrag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UGUIDraging;

// While dragged, its trigger point (drager.triggerPos) is tested against colliders each frame.
public class CollisionTriggerTool : BaseTool
{
    public Collider2D[] colliders = new Collider2D[0];
    // The collider last hit; kept after the drag ends.
    public Collider2D currentCollider;
    // Shown while a drag lasts.
    public GameObject[] draggingTips = new GameObject[0];
    // true: onTrigger every frame over a collider; false: on entering one, at most maxSendCount
    // times until ResetSendCount (0: no limit).
    public bool sendEveryFrame;
    public int maxSendCount = 1;

    public UnityEvent<CollisionTriggerTool> onTrigger = new UnityEvent<CollisionTriggerTool>();
    public UnityEvent<CollisionTriggerTool> onDragBegin = new UnityEvent<CollisionTriggerTool>();
    public UnityEvent<CollisionTriggerTool> onDragEnd = new UnityEvent<CollisionTriggerTool>();

    int m_SendCount;
    Collider2D m_Over;

    void Update()
    {
        if (drager == null || !drager.isDragging)
        {
            // With m_Over cleared, the first hit of the next drag counts as an entry, even on the
            // same collider.
            m_Over = null;
            return;
        }
        Collider2D hit = HitCollider();
        // Moving straight from one collider onto another also counts as an entry.
        bool entered = hit != m_Over;
        m_Over = hit;
        if (hit == null)
        {
            return;
        }
        // Example with maxSendCount 1: the first entry sends and the count becomes 1, so later
        // entries are blocked until ResetSendCount.
        if (sendEveryFrame || (entered && (maxSendCount <= 0 || m_SendCount < maxSendCount)))
        {
            m_SendCount++;
            currentCollider = hit;
            onTrigger.Invoke(this);
        }
    }

    Collider2D HitCollider()
    {
        Vector3 point = drager.triggerPos.position;
        // When colliders overlap, the earlier one in the array wins.
        foreach (Collider2D c in colliders)
        {
            if (Contains(c, point))
            {
                return c;
            }
        }
        return null;
    }

    // An active, enabled collider holding the point.
    internal static bool Contains(Collider2D c, Vector3 point)
    {
        return c != null && c.enabled && c.gameObject.activeInHierarchy && c.OverlapPoint(point);
    }

    public void HideDraggingTip()
    {
        ShowTips(false);
    }

    void ShowTips(bool show)
    {
        foreach (GameObject tip in draggingTips)
        {
            if (tip)
            {
                tip.SetActive(show);
            }
        }
    }

    public void SetDragEnable(bool enable)
    {
        drager.enabled = enable;
    }

    public void ResetSendCount()
    {
        m_SendCount = 0;
        // Clearing m_Over lets a tool still resting on a collider trigger again on the next
        // dragged frame.
        m_Over = null;
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        ShowTips(true);
        onDragBegin.Invoke(this);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        ShowTips(false);
        onDragEnd.Invoke(this);
    }
}
