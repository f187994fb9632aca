using UnityEngine;
using UnityEngine.Events;

// The SpriteDrag on its object (the mask) shows usedSprite while dragged: onDragStart at the press,
// onDragDone on a release over one of colliders, else it goes back and onDragOver fires.
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Collider2D[] colliders = new Collider2D[0];
    public Sprite usedSprite;
    public UnityEvent<SpriteRenderer> onDragStart = new UnityEvent<SpriteRenderer>();
    public UnityEvent<SpriteRenderer> onDragOver = new UnityEvent<SpriteRenderer>();
    public UnityEvent<SpriteDrag> onDragDone = new UnityEvent<SpriteDrag>();

    SpriteRenderer m_Renderer;
    Vector3 m_StartPos;

    void Awake()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
        SpriteDrag drag = GetComponent<SpriteDrag>();
        drag.OnBeginDragAction += OnDragStart;
        drag.OnEndDragAction += OnDragEnd;
    }

    void OnDragStart(SpriteDrag drag)
    {
        m_StartPos = drag.dragTarget.position;
        if (usedSprite != null)
        {
            m_Renderer.sprite = usedSprite;
        }
        onDragStart.Invoke(m_Renderer);
    }

    void OnDragEnd(SpriteDrag drag)
    {
        foreach (Collider2D c in colliders)
        {
            if (CollisionTriggerTool.Contains(c, drag.dragTarget.position))
            {
                onDragDone.Invoke(drag);
                return;
            }
        }
        drag.dragTarget.position = m_StartPos;
        onDragOver.Invoke(m_Renderer);
    }
}
