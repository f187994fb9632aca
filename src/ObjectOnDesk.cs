/*
 * Tracks whether a desk object is waiting to be dragged or has been placed. Setting the placed
 * state starts PlayPlaceAnim, which moves the object onto m_PlaceSlot and moves its sprites to the
 * Default sorting layer. PlayCompleteParticle plays the classroom's shared small particle at
 * ParticlePos.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ObjectOnDesk : MonoBehaviour
{
    public const int STATE_WAIT_DRAG = 0;
    public const int STATE_PLACED = 1;
    public Transform m_PlaceSlot;

    [HideInInspector]
    public Transform m_Root;
    /// <summary>
    /// Holds any int passed to SetState, though only the two constants trigger anything here.
    /// </summary>
    [HideInInspector]
    public int m_State;
    public Vector3 ParticlePos;


    private void Awake()
    {
        m_Root = transform;
        m_State = STATE_WAIT_DRAG;
    }

    /// <summary>
    /// The new state is stored after the switch, and setting STATE_PLACED twice starts the
    /// animation twice.
    /// </summary>
    public void SetState(int state)
    {
        switch (state)
        {
            case STATE_WAIT_DRAG:
                break;
            case STATE_PLACED:
                StartCoroutine(PlayPlaceAnim());
                break;
        }
        m_State = state;
    }

    public IEnumerator PlayPlaceAnim()
    {
        // Moves in world space to the slot and returns to unit scale over 0.3 s.
        m_Root.DOMove(m_PlaceSlot.position, 0.3f);
        m_Root.DOScale(Vector3.one, 0.3f);
        // The sorting layer switches 0.1 s in, while the move is still running.
        yield return new WaitForSeconds(0.1f);
        // GetComponentsInChildren without an argument skips inactive children, so their sorting
        // layers stay as they are.
        SpriteRenderer[] sprs = m_Root.GetComponentsInChildren<SpriteRenderer>();
        if (sprs != null)
        {
            foreach (SpriteRenderer spr in sprs)
            {
                spr.sortingLayerName = "Default";
            }
        }
    }

    public void PlayCompleteParticle()
    {
        // The shared particle is placed in local coordinates before it plays, so each object moves
        // it to its own spot.
        ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = ParticlePos;
        ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1.0f, 0f);
    }
}
