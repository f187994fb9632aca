/*
 * Runs a popup in which scattered parts are dragged back together into a ring. On show, after 0.3
 * s, each child of topParts tweens over 2 s to the point of the same name under bottomPartsPoints,
 * with dragging off until the tweens finish. Each part dropped on its target flies there, spins,
 * is reparented into topParts and re-sorted by name, and advances the progress bar. When every
 * point is filled, Complete and then CompleteClose set isComplete and close the popup. ShowOnElla
 * later shrinks the assembled parts away and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using Spine.Unity;
using UnityEngine.UI;
using UGUIDraging;

public class RingPopupController :BasePopUp
{
    public static RingPopupController Instance;
    [Space]
    public Transform topPartsPoints;
    public Transform topParts;
    public Transform bottomPartsPoints;

    public ProgressBar proBar;
    public Image bg;
    public Image ring;
    public Image part1;
    public Image part2;
    public Image part3;
    public Image part4;
    public Image part5;
    public Image wire;


    List<Transform> m_Childs = new List<Transform>();
    int m_Count;

    bool m_isCompleted;
    public bool isComplete
    {
        get { return m_isCompleted; }
    }

    public RectTransform handTip;

    private void Awake()
    {
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Sprites come from the base popup's loadedSprite dictionary, so each key must be present
        // or the lookup throws.
        part1.sprite = loadedSprite["Level1/ringpopup/r-1.png"];
        part2.sprite = loadedSprite["Level1/ringpopup/r-2.png"];
        part3.sprite = loadedSprite["Level1/ringpopup/r-3.png"];
        part4.sprite = loadedSprite["Level1/ringpopup/r-4.png"];
        part5.sprite = loadedSprite["Level1/ringpopup/r-5.png"];
        ring.sprite = loadedSprite["Level1/ringpopup/Ring.png"];
        bg.sprite = loadedSprite["Level1/ringpopup/Bg.png"];
        wire.sprite = loadedSprite["Level1/ringpopup/wire.png"];
    }

    public void ShowLight()
    {
        // Killing the running fade stops a delayed fade from HideLight from overriding this one.
        wire.DOKill();
        wire.DOFade(1,0.2f);
    }

    public void HideLight()
    {
        wire.DOKill();
        // The 0.4 s delay keeps the wire visible briefly before it fades.
        wire.DOFade(0, 0.2f).SetDelay(0.4f);
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("lv1/GlassCrackCrunch1");

        // Each part must have a point with the same name under bottomPartsPoints. m_Childs
        // collects the parts for Sort.
        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform tempItem = topParts.GetChild(i);
            Transform tempPoint = bottomPartsPoints.Find(tempItem.name);
            tempItem.DOLocalMove(tempPoint.localPosition, 2).SetEase(Ease.InOutQuart);
            tempItem.DOScale(tempPoint.localScale, 2);
            tempItem.DOLocalRotate(tempPoint.localEulerAngles, 2, RotateMode.FastBeyond360);
            // Dragging is off while the parts scatter, so none can be grabbed mid-tween.
            tempItem.GetComponent<UGUIDrag>().enabled = false;
            m_Childs.Add(tempItem);
        }

        yield return new WaitForSeconds(2);

        for (int i = 0; i < topParts.childCount; i++)
        {
            Transform tempItem = topParts.GetChild(i);
            tempItem.GetComponent<UGUIDrag>().enabled = true;
        }

        if(handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.anchoredPosition = new Vector2(-84, -233);
            // Loops forever, restarting from (-84, -233) each cycle.
            handTip.DOAnchorPos(new Vector2(-36,140), 1.6f).SetLoops(-1);
        }
    }

    /// <summary>
    /// Timeline: moves to the target in 0.5 s, grows to 1.2 from 0.5 s to 1 s, then from 1 s
    /// shrinks back to 1 and spins 720 degrees past the target angle over 1.5 s, finishing at 2.5
    /// s.
    /// </summary>
    public void OnPartHover(CollisionTriggerTool tool)
    {
        var part = tool.transform;
        var dest = tool.currentCollider.transform;

        part.DOMove(dest.position, 0.5f);
        part.DOScale(Vector3.one * 1.2f, 0.5f).SetDelay(0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/Click");

        part.DOScale(Vector3.one, 1.5f).SetDelay(1).SetEase(Ease.InBack);
        part.DOLocalRotate(dest.localEulerAngles + new Vector3(0,0,720), 1.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InOutQuart).SetDelay(1).OnComplete(() =>
            {
                part.SetParent(topParts);
                Sort();

                MakeupPageManager.Instance.togetherParticle.transform.position = dest.position;
                MakeupPageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");

                m_Count++;
                // With 5 points, the third placed part sets progress to 0.6; the last part
                // completes the ring.
                proBar.progress = (float)m_Count / bottomPartsPoints.childCount;
                if (m_Count == bottomPartsPoints.childCount)
                {
                    BlockLayer.Show("BlockLayer2");
                    Destroy(ring.gameObject);
                    StartCoroutine(Complete());
                }
            });

        // Removes the collider, drag handler and tool at once, so the part cannot be dragged again
        // while its tweens carry on.
        Destroy(tool.currentCollider);
        Destroy(tool.drager);
        Destroy(tool);
    }

    void Sort()
    {
        // Sorts with String.Compare by name, then gives each part already in topParts its position
        // in that order as its sibling index, so placed parts stack by name.
        m_Childs.Sort((x,y) => String.Compare(x.name, y.name));

        for(int i=0;i< m_Childs.Count;i++)
        {
            if (m_Childs[i].parent == topParts)
            {
                m_Childs[i].SetSiblingIndex(i);
            }
        }
    }

    IEnumerator Complete()
    {
        AudioManager.Instance.PlaySoundEffect("lv1/shiningmagic");
        AudioManager.Instance.PlaySoundEffect("lv1/lv1_2");

        topParts.DOScale(1.2f, 1);
        // Moves the assembled ring down 100 local units while it grows.
        topParts.DOLocalMoveY(topParts.localPosition.y -100, 1);
        MakeupPageManager.Instance.ringParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star_Dust_SFX");

        yield return new WaitForSeconds(2.4f);

        // Set only after the 2.4 s effect, so isComplete turns true just before the close sequence
        // starts.
        m_isCompleted = true;
        StartCoroutine(CompleteClose());
    }

    IEnumerator CompleteClose()
    {
        // Turns off raycasts on the base popup's animDisables so nothing can be clicked during
        // closing.
        foreach (var item in animDisables)
        {
            if (item != null)
            {
                item.raycastTarget = false;
            }
        }

        yield return new WaitForSeconds(.5f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");

        // Moved out of the container so the assembled ring is not hidden by the closing animation
        // and stays for ShowOnElla.
        topParts.SetParent(this.transform);

        // Bottom popups slide to y 1200; others shrink to zero, moving toward scaleCenter when it
        // is set.
        if (animType == AnimType.Bottom)
        {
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

        mask.raycastTarget = false;

        yield return mask.DOFade(0, 0.35f).WaitForCompletion();

        // Removes the block layer shown in OnPartHover when the last part was placed.
        BlockLayer.Remove();
    }

    public void ShowOnElla()
    {
        // After a 0.2 s delay, shrinks the ring to zero while moving it to world position (0.9,
        // -1.5), then destroys the popup.
        topParts.DOScale(Vector3.zero, 1).SetEase(Ease.InBack).SetDelay(.2f);
        topParts.DOMove(new Vector3(.9f, -1.5f, 0), 1).SetDelay(.2f).OnComplete(()=> {
            Destroy(gameObject);
        });
    }
}
