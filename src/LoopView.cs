using UnityEngine;
using UnityEngine.EventSystems;

// A horizontal ring of items (its children): dragging scrolls them and an item leaving one end
// comes back at the other. Clicks count only on an item inside the view while items are enabled.
public class LoopView : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public bool CanDrag = true;

    bool m_ItemEnabled = true;
    float m_Span;

    public bool OnClickPositionCheck(Transform item)
    {
        if (!m_ItemEnabled)
        {
            return false;
        }
        Vector3[] corners = new Vector3[4];
        ((RectTransform)transform).GetWorldCorners(corners);
        return item.position.x >= corners[0].x && item.position.x <= corners[2].x;
    }

    public void EnableItem(bool enable)
    {
        m_ItemEnabled = enable;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Taken before any wrap, from the even spacing of the first two items.
        if (m_Span == 0)
        {
            m_Span = Mathf.Abs(transform.GetChild(1).localPosition.x - transform.GetChild(0).localPosition.x) * transform.childCount;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanDrag)
        {
            return;
        }
        float dx = eventData.delta.x / transform.lossyScale.x;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform item = transform.GetChild(i);
            Vector3 p = item.localPosition;
            // Keeps every item within half the ring on either side of the view's origin.
            p.x = Mathf.Repeat(p.x + dx + m_Span * 0.5f, m_Span) - m_Span * 0.5f;
            item.localPosition = p;
        }
    }
}
