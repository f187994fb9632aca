/*
 * Handles the spa scene's tools. Each tool callback plays its effect, and when a tool's task is
 * done it subscribes a handler to the dragger's OnTweenOverAction. When the tool then returns,
 * that handler sets the matching SpaPageManager STEP flag and calls CheckLevelComplete, and the
 * flag check keeps the effects from repeating. When tool 5 returns it swaps itself for its sibling
 * "Tool6", whose return sets STEP_4. STEP_1 can be set both by Tool1Back and by OnTool1Hover.
 */
using UnityEngine;
using DG.Tweening;
using UGUIDraging;

public class SpaPageViewController : BaseView
{
    [Space]
    public Transform bella;
    public SpriteRenderer faceDiry;
    public Transform waterPrefab;
    public RenderTexturePainter makeupDirty;
    public FoamTool foamTool;
    public GameObject Hair1;
    public GameObject Hair2;
    public GameObject Hair3;
    public GameObject HairTile;
    public GameObject BackHair1;
    public GameObject BackHair2;

    private int m_hairShowIndex = 3;

    public void Init ()
    {
        makeupDirty.Init();
    }

    public void ShowBella ()
    {
        bella.DOLocalMoveX(0.45f, 0.4f).SetEase(Ease.OutBack);
    }

    //tool1--------------------------------
    private int m_TearCount;
    /// <summary>
    /// Each call lowers the hovered sprite's alpha by 0.01, so a fully opaque tear takes roughly 90
    /// calls to fall below 0.1 and be destroyed. The second destroyed tear arms Tool1Back.
    /// </summary>
    public void OnHoverTear (CollisionTriggerTool tool)
    {
        SpriteRenderer flushSpr = tool.currentCollider.GetComponent<SpriteRenderer>();
        Color color = flushSpr.color;
        color.a -= 0.01f;
        flushSpr.color = color;
        if(color.a < 0.1f)
        {
            SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            SpaPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            m_TearCount++;
            Destroy(flushSpr.gameObject);
            if(m_TearCount == 2)
            {
                // Removing the handler before adding it keeps exactly one subscription, even if
                // this point is reached again.
                tool.drager.OnTweenOverAction -= Tool1Back;
                tool.drager.OnTweenOverAction += Tool1Back;
            }
        }
    }

    void Tool1Back (UGUIDrag drager)
    {
        // The handler unsubscribes itself, so each arming runs only once.
        drager.OnTweenOverAction -= Tool1Back;
        if(!SpaPageManager.Instance.STEP_1)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_1 = true;
            SpaPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    private void OnTool3Back (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        if(!SpaPageManager.Instance.STEP_5)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_5 = true;
            SpaPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }
    //tool1--------------------------------

    //tool2--------------------------------
    private int m_EyeCount;
    /// <summary>
    /// Input is blocked and the tool is disabled while a chain of tweens runs. The held item moves
    /// above the eye and rotates 180°, then a water drop falls onto the eye. The eye fades out and
    /// is destroyed, and the tool comes back and is re-enabled.
    /// </summary>
    public void OnHoverEye (CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        tool.HideDraggingTip();
        tool.SetDragEnable(false);
        tool.enabled = false;

        Transform dragTarget = tool.drager.dragTarget;
        // The offset places the dragger's trigger point, not its pivot, 0.8 units above the eye.
        Vector3 originToTriggerOffset = tool.drager.orginToTriggerOffset;

        dragTarget.DOMove(tool.currentCollider.transform.position + originToTriggerOffset + Vector3.up * 0.8f, 0.3f).OnComplete(()=>
            {
                dragTarget.DORotate(new Vector3(0, 0, 180f), 0.5f).OnComplete(()=>
                    {
                        Transform drop = Instantiate<Transform>(waterPrefab);
                        drop.SetParent(this.transform);
                        drop.localScale = Vector3.one;
                        drop.position = tool.drager.triggerPos.position;
                        SpriteRenderer dropSpr = drop.GetComponent<SpriteRenderer>();
                        dropSpr.color = new Color(1, 1, 1, 0);
                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(dropSpr.DOFade(1, 0.2f));
                        // The drop fades in over 0.2s, waits 0.6s and fades out over 0.2s,
                        // matching its 1s fall.
                        sequence.AppendInterval(0.6f);
                        sequence.Append(dropSpr.DOFade(0, 0.2f));
                        sequence.Play();

                        AudioManager.Instance.PlaySoundEffect("lv5/waterDrop");
                        drop.DOMove(tool.currentCollider.transform.position, 1).OnComplete(()=>
                            {
                                SpriteRenderer eyeSpr = tool.currentCollider.GetComponent<SpriteRenderer>();
                                Sequence eyeSequence = DOTween.Sequence();
                                eyeSequence.Append(eyeSpr.DOFade(0.5f, 0.2f));
                                eyeSequence.AppendInterval(0.6f);
                                eyeSequence.Append(eyeSpr.DOFade(0, 0.2f));
                                eyeSequence.Play();
                                Transform eyeRed = tool.currentCollider.transform.Find("EyeRed");
                                // The red overlay fades while the eye sprite goes from 0.5 to 0
                                // alpha.
                                eyeRed.GetComponent<SpriteRenderer>().DOFade(0,0.6f).SetDelay(0.2f);
                                eyeSequence.OnComplete(()=>
                                    {
                                        SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                                        SpaPageManager.Instance.togetherParticle.Play();
                                        AudioManager.Instance.PlaySoundEffect("UI/shiny");
                                        // Destroying the eye object also removes its "EyeRed"
                                        // child.
                                        Destroy(tool.currentCollider.gameObject);
                                        m_EyeCount ++;
                                        // Only the second cleared eye arms OnTool2Back.
                                        if(m_EyeCount == 2)
                                        {
                                            tool.drager.OnTweenOverAction -= OnTool2Back;
                                            tool.drager.OnTweenOverAction += OnTool2Back;
                                        }

                                        tool.drager.BackPosition();
                                        tool.SetDragEnable(true);
                                        tool.enabled = true;

                                        // Releases the block layer shown at the start of the
                                        // chain.
                                        BlockLayer.Remove(0);
                                    });
                            });
                        // The drop is destroyed at 1.2s, after both its fade sequence and its 1s
                        // fall have finished.
                        Destroy(drop.gameObject, 1.2f);
                    });
            });
    }

    void OnTool2Back (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        if(!SpaPageManager.Instance.STEP_2)
        {
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.STEP_2 = true;
            SpaPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }
    //tool2--------------------------------

    //tool4
    public void OnTool4Complete (ScribbleCleanTool tool)
    {
        tool.enabled = false;
        UGUIDrag drager = tool.drager;
        SpaPageManager.Instance.togetherParticle.transform.position = faceDiry.transform.position;
        SpaPageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // This lambda is never unsubscribed, so it runs on every later return. The STEP_3 check
        // keeps those later returns from playing the effects again.
        drager.OnTweenOverAction += (UGUIDrag obj) =>
        {
            if(!SpaPageManager.Instance.STEP_3)
            {
                SpaPageManager.Instance.quanpingParticle.Play();
                SpaPageManager.Instance.STEP_3 = true;
                SpaPageManager.Instance.CheckLevelComplete();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        };
        Destroy(makeupDirty.gameObject);
    }
    //tool5
    private bool m_Tool5Com = false;
    public void OnTool5Complete (FoamTool tool)
    {
        tool.drager.OnTweenOverAction -= OnTool5Back;
        tool.drager.OnTweenOverAction += OnTool5Back;
        m_Tool5Com = true;
        // The check skips the fade if the dirt sprite has already been destroyed.
        if(faceDiry)
            faceDiry.DOFade(0, 0.5f);
        SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f,1.7f,0); 
        SpaPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    void OnTool5Back (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        // "Tool6" must be a sibling of the tool-5 dragger; otherwise Find returns null and reading
        // .gameObject throws. Tool 5 is hidden, and a hand tip points at Tool6.
        GameObject foamTool6 = drager.transform.parent.Find("Tool6").gameObject;
        foamTool6.SetActive(true);
        drager.gameObject.SetActive(false);
        SpaPageManager.Instance.uiController.ShowHandTip(foamTool6.transform.position, new Vector3(0.68f,0.89f,0),2);
    }
    //tool6
    public void CheckTool6Complete ()
    {
        if(!SpaPageManager.Instance.STEP_4)
        {
            SpaPageManager.Instance.STEP_4 = true;
            SpaPageManager.Instance.quanpingParticle.Play();
            SpaPageManager.Instance.CheckLevelComplete();
        }
    }

    public void OnTool6Complete (FoamCleanTool tool)
    {
        // Only the first foam tool's container is cleared. Its children are hidden by walking
        // backwards.
        Transform foamContainer = tool.foamTools[0].foamAddContainer;
        for(int i = foamContainer.childCount - 1;i >= 0;i --)
        {
            foamContainer.GetChild(i).gameObject.SetActive(false);
        }

        AudioManager.Instance.PlaySoundEffect("lv5/perfect");
        SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f,1.7f,0);
        SpaPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        tool.drager.OnTweenOverAction -= OnTool6Back;
        tool.drager.OnTweenOverAction += OnTool6Back;
    }

    void OnTool6Back (UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool6Back;
        CheckTool6Complete();
    }

    private int m_hoverHairTick = 0;
    /// <summary>
    /// Dragging is disabled during the 0.5s move to a fixed local position and unit scale. When
    /// that finishes, the item is hidden and sent back, Hair1–3 and BackHair2 are turned off,
    /// BackHair1 and HairTile are turned on, and STEP_1 is set once.
    /// </summary>
    public void OnTool1Hover (CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;

        tool.drager.dragTarget.transform.DOLocalMove(new Vector3(42,289.5f,0),0.5f);
        tool.drager.dragTarget.transform.DOScale(Vector3.one,0.5f).OnComplete(()=>{
            tool.drager.enabled = true;
            tool.drager.dragTarget.gameObject.SetActive(false);
            // OnTool1BackOver shows the item again when the return tween ends and removes itself.
            tool.drager.OnTweenOverAction += OnTool1BackOver;
            tool.drager.BackPosition();
            Hair1.SetActive(false);
            Hair2.SetActive(false);
            Hair3.SetActive(false);
            BackHair1.SetActive(true);
            BackHair2.SetActive(false);
            HairTile.SetActive(true);

            if(!SpaPageManager.Instance.STEP_1)
            {
                SpaPageManager.Instance.STEP_1 = true;
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                SpaPageManager.Instance.quanpingParticle.Play();
                SpaPageManager.Instance.CheckLevelComplete();
            }
        });
    }
    public void OnTool1BackOver(UGUIDrag drag)
    {
        drag.dragTarget.gameObject.SetActive(true);
        drag.OnTweenOverAction -= OnTool1BackOver;
    }

}
