/*
 * Each drag event erases every assigned painter at the trigger position and tests their mean
 * Progress, and the drag end closes each live painter's stroke. m_Sent is cleared only at drag
 * begin, so a later drag can fire onComplete again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UGUIDraging;

// Wipes its painters (PaintType.Erase) at the trigger point while dragged; onComplete fires once a
// drag when their mean wiped share reaches completeProgress.
public class ScribbleCleanTool : BaseTool
{
    public RenderTexturePainter[] painterCanvas = new RenderTexturePainter[0];
    public float completeProgress = 0.8f;
    public UnityEvent<ScribbleCleanTool> onComplete = new UnityEvent<ScribbleCleanTool>();

    bool m_Sent;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        m_Sent = false;
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        // A disabled tool keeps the base drag handling but neither erases nor completes.
        if (!enabled)
        {
            return;
        }
        // A missing painter counts as done: with two painters, one gone and one at 0.6, the mean
        // is (1 + 0.6) / 2 = 0.8, which meets the default threshold.
        float done = 0;
        foreach (RenderTexturePainter painter in painterCanvas)
        {
            if (painter)
            {
                painter.Drawing(drag.triggerPos.position);
                done += painter.Progress;
            }
            else
            {
                done += 1;
            }
        }
        if (!m_Sent && done / painterCanvas.Length >= completeProgress)
        {
            m_Sent = true;
            onComplete.Invoke(this);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        foreach (RenderTexturePainter painter in painterCanvas)
        {
            if (painter)
            {
                painter.EndDraw();
            }
        }
    }
}
