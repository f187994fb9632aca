/*
 * Stretches and rotates a UI line toward the pointer while it is dragged, and fires BoxCollision
 * once the line's own BoxCollider2D touches targetBox. Start records the line's first size and
 * collider offset. OnDrag recomputes from those baselines on every drag event, so the width and
 * offset never build up across events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragLine : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// Defaults to this object's RectTransform in Start.
    /// </summary>
    public RectTransform dragTarget;
    public BoxCollider2D targetBox;

    private Vector2 startSize;
    private Vector2 localPos;
    private Vector3 worldPos;
    private Vector2 boxOffset;
    /// <summary>
    /// Set when BoxCollision fires and never cleared here, so the event fires at most once per
    /// component.
    /// </summary>
    private bool isSend;
    public UnityEvent BoxCollision = new UnityEvent();

    public void OnDrag(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(dragTarget, eventData.position, Camera.main, out localPos);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget, eventData.position, Camera.main, out worldPos);

        // Horizontal distance from the line's origin to the pointer; a pivot right of center flips
        // the sign by taking the absolute value.
        float length = localPos.x - dragTarget.localPosition.x;
        if (dragTarget.pivot.x > 0.5f)
        {
            length = Mathf.Abs(length);
        }
        // Two start widths are subtracted, and the result never drops below one start width: with
        // a start width of 100, a distance of 350 gives 150 and a distance of 250 gives 100.
        length -= startSize.x * 2f;
        if (length < startSize.x)
        {
            length = startSize.x;
        }

        // Keeps the collider at the line's far end, mirrored for a right pivot; for example width
        // 150, start width 100 and a first offset x of 20 give 230.
        float offX = length - boxOffset.x + startSize.x;
        if (dragTarget.pivot.x > 0.5f)
        {
            offX = startSize.x + boxOffset.x - length;
        }
        GetComponent<BoxCollider2D>().offset = new Vector2(offX, boxOffset.y);

        Vector2 size = dragTarget.sizeDelta;
        size.x = length;
        dragTarget.sizeDelta = size;

        Vector3 pos = worldPos - dragTarget.position;
        pos.Normalize();

        // Vector2.Angle is unsigned (0 to 180), so a pointer below the origin is mapped into the
        // lower half: 30 degrees below gives 30 + 10 = 40, then 360 - 40 + 20 = 340.
        float angle = Vector2.Angle(new Vector2(1, 0), new Vector2(pos.x, pos.y)) + 10;
        if (pos.y < 0)
        {
            angle = 360 - angle + 20;
        }
        // A right-pivot line extends left of its pivot, so it is turned by 180 to face the
        // pointer.
        if (dragTarget.pivot.x > 0.5f)
        {
            angle = -180 + angle;
        }
        dragTarget.localEulerAngles = new Vector3(0, 0, angle);

        if (GetComponent<BoxCollider2D>().bounds.Intersects(targetBox.bounds) && !isSend)
        {
            isSend = true;
            BoxCollision.Invoke();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("enddrag");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("begindrag");
    }

    void Start()
    {
        if (dragTarget == null)
        {
            dragTarget = GetComponent<RectTransform>();
        }

        startSize = dragTarget.sizeDelta;
        boxOffset = GetComponent<BoxCollider2D>().offset;
    }

    void Update()
    {
    }
}
