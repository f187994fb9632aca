/*
 * Paints onto a render texture at the screen position of touchPos while the tool is dragged, and
 * feeds the same point to a completion checker. Once coverage passes 0.9 it raises paintComplete,
 * stops the drag and sends the tool back. Drawing ends on every drag end.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UGUIDraging;

public class DragPaintTool : BaseTool
{
    public PaintCompleteChecker check;
    public RenderTexturePainter renderTexture;
    public Transform touchPos;

    public UnityEvent paintComplete = new UnityEvent();

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // touchPos, not the pointer, is converted to a screen point, so the paint follows that
        // transform.
        renderTexture.Drawing(RectTransformUtility.WorldToScreenPoint(Camera.main,touchPos.position));
        check.Drawing(RectTransformUtility.WorldToScreenPoint(Camera.main, touchPos.position));

        // Progress above 0.9 ends the task, and canDrag is cleared before the tool is sent back.
        if (check.Progress > 0.9f)
        {
            paintComplete.Invoke();
            drag.canDrag = false;
            drag.BackPosition();
            renderTexture.ShowScribbleComplete();
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        // EndDraw runs after the base end handling on every release, whether or not the painting
        // is complete.
        renderTexture.EndDraw();
    }
}
