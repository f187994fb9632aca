/*
 * The one-painter form of ScribbleCleanTool: drag begin clears m_Sent and shows the tip, each drag
 * event paints and tests Progress, and drag end closes the stroke and hides the tip.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UGUIDraging;

// Paints painterCanvas at the trigger point while dragged; onComplete fires once a drag when the
// painted share reaches completeProgress.
public class ScribbleTool : BaseTool
{
    public RenderTexturePainter painterCanvas;
    // Shown while a drag lasts.
    public GameObject draggingTip;
    public float completeProgress = 0.8f;
    public UnityEvent<ScribbleTool> onComplete = new UnityEvent<ScribbleTool>();

    bool m_Sent;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // Cleared on every begin, so a canvas already past the threshold fires onComplete again on
        // the first move of each new drag.
        m_Sent = false;
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        // Unlike draggingTip, painterCanvas is not null-checked and must be set.
        painterCanvas.Drawing(drag.triggerPos.position);
        if (!m_Sent && painterCanvas.Progress >= completeProgress)
        {
            m_Sent = true;
            onComplete.Invoke(this);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        painterCanvas.EndDraw();
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }
}
