using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// An icon of a bar: a click raises onClick with its object, or on a locked icon asks for the store
// (or the video). The lock is its "Lock" child.
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public enum LockType
    {
        None,
        Video,
        IAP
    }

    public LockType lockType = LockType.None;
    public string id;
    public IapPopUp.IapShopType iapShopType;
    public UnityEvent<GameObject> onClick = new UnityEvent<GameObject>();

    bool m_Locked;
    bool m_Unlocked;

    void Start()
    {
        m_Locked = !m_Unlocked && lockType != LockType.None && !UnlockManager.instance.GetSideIconUnlockStatus(this);
        Transform lockIcon = transform.Find("Lock");
        if (lockIcon != null)
        {
            lockIcon.gameObject.SetActive(m_Locked);
        }
    }

    // anim: the lock shrinks away instead of vanishing.
    public void Unlock(bool anim)
    {
        m_Unlocked = true;
        if (!m_Locked)
        {
            return;
        }
        m_Locked = false;
        Transform lockIcon = transform.Find("Lock");
        if (lockIcon == null)
        {
            return;
        }
        if (anim)
        {
            lockIcon.DOScale(0, 0.3f).OnComplete(() => lockIcon.gameObject.SetActive(false));
        }
        else
        {
            lockIcon.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_Locked)
        {
            onClick.Invoke(gameObject);
        }
        else if (lockType == LockType.Video)
        {
            PluginManager.Instance.ShowRewardVideo((rewarded) =>
            {
                if (rewarded)
                {
                    UnlockManager.instance.SaveSideIconUnlock(this);
                    Unlock(true);
                }
            });
        }
        else
        {
            BasePopUp.Show<IapPopUp>("IapPopUp");
        }
    }
}
