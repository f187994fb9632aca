using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUIDraging
{
    // Drags dragTarget with the pointer (a screen point is a world point) and can send it home.
    public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum DragBackEffect
        {
            None,
            TweenPosition
        }

        public Transform dragTarget;
        // The point that collides; defaults to dragTarget.
        public Transform triggerPos;
        public bool canDrag = true;
        public bool releaseAutoBack = true;
        public DragBackEffect backEffect = DragBackEffect.TweenPosition;
        // Movement mask: (0,1,0) drags along y only.
        public Vector3 DragDirect = Vector3.one;
        // dragTarget.position - triggerPos.position, taken when a drag begins.
        public Vector3 orginToTriggerOffset;

        public UnityEvent<UGUIDrag> onDragBegin = new UnityEvent<UGUIDrag>();

        public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
        public event Action<UGUIDrag, PointerEventData> OnDragAction;
        public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
        public event Action<UGUIDrag> OnTweenOverAction;

        internal bool isDragging;
        // Home is where the last drag began; the default is where it stood at first.
        Vector3 m_HomePos;
        Vector3 m_DefaultPos;
        Vector3 m_LastPointer;
        Tween m_BackTween;
        int m_BackCount;

        void Awake()
        {
            if (dragTarget == null)
            {
                dragTarget = transform;
            }
            if (triggerPos == null)
            {
                triggerPos = dragTarget;
            }
            // Local, so home follows a bar that slides in later.
            m_HomePos = m_DefaultPos = dragTarget.localPosition;
        }

        // A drag cut short by disabling or destroying this component ends with no end events.
        void OnDisable()
        {
            isDragging = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!canDrag)
            {
                return;
            }
            // Caught on its way home: the return is dropped and home stays, the next one raises
            // OnTweenOverAction.
            if (m_BackTween != null)
            {
                m_BackTween.Kill();
                m_BackTween = null;
            }
            else
            {
                m_HomePos = dragTarget.localPosition;
            }
            isDragging = true;
            m_LastPointer = eventData.position;
            orginToTriggerOffset = dragTarget.position - triggerPos.position;
            if (OnBeginDragAction != null)
            {
                OnBeginDragAction(this, eventData);
            }
            onDragBegin.Invoke(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isDragging)
            {
                return;
            }
            Vector3 pointer = eventData.position;
            Vector3 delta = pointer - m_LastPointer;
            m_LastPointer = pointer;
            if (!canDrag || m_BackTween != null)
            {
                return;
            }
            dragTarget.position += Vector3.Scale(delta, DragDirect);
            if (OnDragAction != null)
            {
                OnDragAction(this, eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!isDragging)
            {
                return;
            }
            isDragging = false;
            int backs = m_BackCount;
            if (OnEndDragAction != null)
            {
                OnEndDragAction(this, eventData);
            }
            // A handler that already sent it back wins.
            if (releaseAutoBack && backs == m_BackCount && this)
            {
                BackPosition();
            }
        }

        // duration < 0 (or backEffect None) puts it home at once.
        public void BackPosition(float duration = 0.3f)
        {
            m_BackCount++;
            if (m_BackTween != null)
            {
                m_BackTween.Kill();
                m_BackTween = null;
            }
            if (duration < 0 || backEffect == DragBackEffect.None)
            {
                dragTarget.localPosition = m_HomePos;
                TweenOver();
                return;
            }
            m_BackTween = dragTarget.DOLocalMove(m_HomePos, duration).OnComplete(TweenOver);
        }

        public void SetDefaultPosition()
        {
            dragTarget.localPosition = m_DefaultPos;
        }

        void TweenOver()
        {
            m_BackTween = null;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        }
    }
}
