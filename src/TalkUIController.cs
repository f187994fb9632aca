/*
 * Show sets a bubble's content, pops it in by scaling it from zero with an OutBack tween, and
 * plays its voice. Only the latest voice path is kept, so a new voiced line stops the one before.
 * Hide shrinks the bubbles without deactivating them, while Reset deactivates all three at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// Dialogue bubbles on the left and right, each an Image; a line that is not a ".png" path is
// written into the bubble's Text. The next button calls onNext.
public class TalkUIController : MonoBehaviour
{
    public RectTransform left;
    public RectTransform right;
    public RectTransform nextBtn;
    public Action onNext;

    string m_Sound;

    public void ShowLeft(string img, string sound)
    {
        Show(left, img, sound);
    }

    public void ShowRight(string img, string sound, Transform from = null)
    {
        Show(right, img, sound);
    }

    void Show(RectTransform bubble, string img, string sound)
    {
        if (img.EndsWith(".png"))
        {
            bubble.GetComponent<Image>().sprite = Resources.Load<Sprite>(img);
        }
        else
        {
            bubble.GetComponentInChildren<Text>().text = img;
        }
        // Killing first stops a running Hide shrink, which would otherwise compete with this
        // pop-in on the same scale.
        bubble.DOKill();
        bubble.gameObject.SetActive(true);
        bubble.localScale = Vector3.zero;
        bubble.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        // An empty sound leaves the previous voice playing and m_Sound unchanged.
        if (!string.IsNullOrEmpty(sound))
        {
            StopSound();
            m_Sound = sound;
            AudioManager.Instance.PlaySoundEffect(sound);
        }
    }

    public void Hide()
    {
        left.DOScale(0, 0.2f).SetEase(Ease.InBack);
        right.DOScale(0, 0.2f).SetEase(Ease.InBack);
        nextBtn.gameObject.SetActive(false);
    }

    public void Reset()
    {
        // Unlike Hide, no tween runs, and the bubbles end inactive.
        foreach (RectTransform item in new[] { left, right, nextBtn })
        {
            item.DOKill();
            item.localScale = Vector3.zero;
            item.gameObject.SetActive(false);
        }
    }

    public void ShowNextBtn()
    {
        nextBtn.gameObject.SetActive(true);
        nextBtn.localScale = Vector3.zero;
        nextBtn.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

    public void StopSound()
    {
        if (m_Sound != null)
        {
            AudioManager.Instance.StopMusicByPath(m_Sound);
        }
    }

    public void OnClickNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Hidden before onNext runs, so the handler can show it again with ShowNextBtn.
        nextBtn.gameObject.SetActive(false);
        if (onNext != null)
        {
            onNext();
        }
    }
}
