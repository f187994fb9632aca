using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Mouse drag of a sprite: a press over its collider starts it, dragTarget follows the mouse plus
// dragOffset, the release ends it. Each event carries this component.
public class SpriteDrag : MonoBehaviour
{
    public Transform dragTarget;
    public bool canDrag = true;
    // A press over a UI object does not start a drag.
    public bool dragCheckUGUI = true;
    // true: the target's origin sits on the mouse; false: it keeps the offset it was grabbed at.
    public bool isDragOriginPoint;
    public Vector2 dragOffset;
    // Added to the target's starting z when it is dragged.
    public float dragOffsetZ;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    // One drag per press, for sprites lying on one another.
    static int s_PressFrame = -1;
    bool m_Dragging;
    Vector3 m_GrabOffset;
    float m_StartZ;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_StartZ = dragTarget.position.z;
    }

    void Update()
    {
        Vector3 mouse = Input.mousePosition;
        mouse.z = 0;
        if (!m_Dragging)
        {
            if (canDrag && Input.GetMouseButtonDown(0) && s_PressFrame != Time.frameCount && IsHit(mouse) && IsTopmost(mouse)
                && !(dragCheckUGUI && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()))
            {
                s_PressFrame = Time.frameCount;
                m_Dragging = true;
                m_GrabOffset = isDragOriginPoint ? Vector3.zero : dragTarget.position - mouse;
                if (OnBeginDragAction != null)
                {
                    OnBeginDragAction(this);
                }
            }
            return;
        }
        if (canDrag && Input.GetMouseButton(0))
        {
            Vector3 pos = mouse + m_GrabOffset + (Vector3)dragOffset;
            pos.z = m_StartZ + dragOffsetZ;
            dragTarget.position = pos;
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
            return;
        }
        m_Dragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    // No other sprite under the press lies nearer (smaller z), as a raycast would find.
    bool IsTopmost(Vector3 point)
    {
        foreach (SpriteDrag other in FindObjectsOfType<SpriteDrag>())
        {
            if (other != this && other.isActiveAndEnabled && other.canDrag && other.dragTarget.position.z < dragTarget.position.z && other.IsHit(point))
            {
                return false;
            }
        }
        return true;
    }

    bool IsHit(Vector3 point)
    {
        return CollisionTriggerTool.Contains(dragTarget.GetComponent<Collider2D>(), point);
    }
}
