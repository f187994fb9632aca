using UnityEngine;
using UnityEngine.EventSystems;

// A horizontal ring of items under content: dragging scrolls them and an item leaving one end
// comes back at the other. Clicks count only on an item inside the view while items are enabled.
public class LoopView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform content;
    public bool CanDrag = true;

    bool m_ItemEnabled = true;
    bool m_Dragging;
    float m_Span;

    void Awake()
    {
        if (content == null)
        {
            content = transform;
        }
    }

    public bool OnClickPositionCheck(Transform item)
    {
        if (!m_ItemEnabled || m_Dragging || !item.IsChildOf(content))
        {
            return false;
        }
        RectTransform view = transform as RectTransform;
        if (view == null)
        {
            return true;
        }
        Vector3[] corners = new Vector3[4];
        view.GetWorldCorners(corners);
        return item.position.x >= corners[0].x && item.position.x <= corners[2].x;
    }

    public void EnableItem(bool enable)
    {
        m_ItemEnabled = enable;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_Dragging = CanDrag;
        // Taken before any wrap, from the even spacing of the first two items.
        if (m_Span == 0 && content.childCount > 1)
        {
            m_Span = Mathf.Abs(content.GetChild(1).localPosition.x - content.GetChild(0).localPosition.x) * content.childCount;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_Dragging || !CanDrag)
        {
            return;
        }
        float dx = eventData.delta.x / content.lossyScale.x;
        for (int i = 0; i < content.childCount; i++)
        {
            Transform item = content.GetChild(i);
            Vector3 p = item.localPosition;
            p.x += dx;
            if (m_Span > 0)
            {
                // Keeps every item within half the ring on either side of the content's origin.
                p.x = Mathf.Repeat(p.x + m_Span * 0.5f, m_Span) - m_Span * 0.5f;
            }
            item.localPosition = p;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_Dragging = false;
    }
}
