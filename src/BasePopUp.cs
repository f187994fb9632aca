/*
 * Drives a popup from instantiation to destruction. Show instantiates a prefab and records the
 * object it was opened from; Start waits for the preloads, calls OnStart, applies unlocks, fades
 * the mask in and plays the open animation before calling OnShow. Close runs the reverse animation
 * once, calls OnClose, fades the mask out, raises onCloseAnimCompleteEvent and destroys the popup.
 * Subclasses hook in through the virtual methods, and the graphics in animDisables take no
 * raycasts while either animation runs.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// A popup made from a prefab: it preloads its art, opens with an animation (scaling out of the
// point it was opened from, or rising from the bottom) and closes the same way before it is
// destroyed. The component is disabled while it animates.
public class BasePopUp : BaseView
{
    public enum AnimType
    {
        Scale,
        Bottom
    }

    public UnityEvent onCloseEvent = new UnityEvent();
    public UnityEvent onCloseAnimCompleteEvent = new UnityEvent();
    public BaseView checkViewLoaded;
    public Graphic[] animDisables = new Graphic[0];
    public AnimType animType;
    public RectTransform container;
    public Transform scaleCenter;
    public Image mask;

    bool m_Closing;

    public static T Show<T>(string prefabName, Transform from = null) where T : BasePopUp
    {
        T popup = Instantiate(Resources.Load<GameObject>(prefabName)).GetComponent<T>();
        if (from)
        {
            popup.scaleCenter = from;
        }
        return popup;
    }

    public static void UnlockContentsOfOpenPopups()
    {
        // FindObjectsOfType returns only active popups.
        foreach (BasePopUp popup in FindObjectsOfType<BasePopUp>())
        {
            popup.OnUnlockContents();
        }
    }

    protected virtual IEnumerator Start()
    {
        enabled = false;
        // The world position is read before any change, so the scale animation can fly back to it
        // from scaleCenter.
        Vector3 position = container.position;
        container.localScale = animType == AnimType.Bottom ? Vector3.one : Vector3.zero;
        // Waits first for checkViewLoaded, when set, to finish preloading, then for this popup's
        // own preload.
        while (checkViewLoaded && !checkViewLoaded.IsPreloaded)
        {
            yield return null;
        }
        StartPreLoad();
        while (!IsPreloaded)
        {
            yield return null;
        }
        OnStart();
        if (UnlockManager.instance.GetUnlockAllContent())
        {
            OnUnlockContents();
        }

        SetAnimRaycast(false);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        // The mask's designed alpha is kept and faded up to from zero.
        float alpha = mask.color.a;
        Color color = mask.color;
        color.a = 0;
        mask.color = color;
        mask.DOFade(alpha, 0.35f);
        if (animType == AnimType.Bottom)
        {
            Vector2 anchored = container.anchoredPosition;
            // Bottom popups keep full scale and slide up from y = -1200 to their laid-out anchored
            // position.
            container.anchoredPosition = new Vector2(anchored.x, -1200);
            yield return container.DOAnchorPos(anchored, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.position = scaleCenter.position;
                container.DOMove(position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(1, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        SetAnimRaycast(true);
        enabled = true;
        OnShow();
    }

    void SetAnimRaycast(bool on)
    {
        foreach (Graphic item in animDisables)
        {
            if (item != null)
            {
                item.raycastTarget = on;
            }
        }
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnClose()
    {
        onCloseEvent.Invoke();
    }

    protected virtual void OnUnlockContents()
    {
    }

    // The close animation as RingPopupController.CompleteClose does it, then the popup is gone.
    public virtual void Close()
    {
        // A second Close while the first animation runs does nothing.
        if (m_Closing)
        {
            return;
        }
        m_Closing = true;
        enabled = false;
        StartCoroutine(CloseAnim());
    }

    IEnumerator CloseAnim()
    {
        SetAnimRaycast(false);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        if (animType == AnimType.Bottom)
        {
            // Bottom popups leave upward to y = 1200, not back the way they came.
            yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
        }
        OnClose();
        // The mask stops catching clicks before its fade-out, so input passes through during the
        // last 0.35 s.
        mask.raycastTarget = false;
        yield return mask.DOFade(0, 0.35f).WaitForCompletion();
        onCloseAnimCompleteEvent.Invoke();
        Destroy(gameObject);
    }

    protected void UnlockToolIcons(RectTransform icons)
    {
        // Inactive icons are included, and each is unlocked with false.
        foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock(false);
        }
    }
}
