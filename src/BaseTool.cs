using UnityEngine;
using UnityEngine.EventSystems;
using UGUIDraging;

// A bar tool moved by its UGUIDrag. A locked tool shows its "Lock" child and a tap asks for the
// store (or the video) instead of dragging.
public class BaseTool : MonoBehaviour, IPointerClickHandler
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
    public UGUIDrag drager;
    // Played as music while a drag lasts.
    public string dragingToolSoundPath;
    // Played once each time a drag begins.
    public string startDragVoicePath;

    bool m_Locked;
    bool m_Unlocked;

    void Awake()
    {
        if (drager == null)
        {
            drager = GetComponent<UGUIDrag>();
        }
        drager.OnBeginDragAction += OnDragToolBegin;
        drager.OnDragAction += OnDragTool;
        drager.OnEndDragAction += OnDragToolEnd;
    }

    void Start()
    {
        SetLocked(!m_Unlocked && lockType != LockType.None && !UnlockManager.instance.GetToolUnlockStatus(this));
    }

    public void Unlock()
    {
        m_Unlocked = true;
        SetLocked(false);
    }

    void SetLocked(bool locked)
    {
        // canDrag is only given back by a lock that took it.
        if (locked != m_Locked)
        {
            drager.canDrag = !locked;
        }
        m_Locked = locked;
        Transform lockIcon = transform.Find("Lock");
        if (lockIcon != null)
        {
            lockIcon.gameObject.SetActive(locked);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_Locked)
        {
            return;
        }
        if (lockType == LockType.Video)
        {
            PluginManager.Instance.ShowRewardVideo((rewarded) =>
            {
                if (rewarded)
                {
                    UnlockManager.instance.SaveToolUnlock(this);
                    Unlock();
                }
            });
        }
        else
        {
            BasePopUp.Show<IapPopUp>("IapPopUp");
        }
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        if (!string.IsNullOrEmpty(startDragVoicePath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true);
        }
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
    }
}
