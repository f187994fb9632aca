/*
 * A press saves the current scale and shrinks it by touchScale, a release restores it, and each
 * click fires onTouchClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Shrinks to touchScale while pressed; a click raises onTouchClick.
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public float touchScale = 0.9f;
    public UnityEvent onTouchClick = new UnityEvent();

    bool m_Down;
    Vector3 m_Scale;

    public void OnPointerDown(PointerEventData eventData)
    {
        m_Down = true;
        m_Scale = transform.localScale;
        transform.localScale = m_Scale * touchScale;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // m_Scale is only set by a press on this object, so a release without one leaves the scale
        // alone.
        if (m_Down)
        {
            m_Down = false;
            transform.localScale = m_Scale;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onTouchClick.Invoke();
    }
}
