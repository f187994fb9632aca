/*
 * Runs the library level's puzzle scene: touch handlers light the room, open the mystery paper and
 * drive the garbage-cleaning animation, while callbacks from dragged tools finish each puzzle
 * step. State shared between methods includes `IsOpenLight`, which the paper click waits for, and
 * the `moveNum` and `cleanNum` counters. Each completion callback sets its `STEP_n` flag on
 * `LibraryPageManager.Instance` only the first time and calls `CheckLevelComplete`. Steps then
 * unlock in a chain: the paper enables the Book tool, the book enables Line, and the line enables
 * Light. The key popup reports back through `OnCompleteKey`.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using UGUIDraging;

public class LibraryGameViewController : BaseView
{
  /// <summary>
  /// Sprites covering the room; `OpenLight` makes them fully transparent but keeps their RGB.
  /// </summary>
  public SpriteRenderer[] DarkObjs;
    public GameObject Paper;
    public GameObject Paper2;
    public GameObject MisteryPaper;
    public GameObject Book;
    public GameObject Book2;    
    public GameObject PaperUI;
    public GameObject DarkBg;
    public GameObject scenes;
    public GameObject Pen;
    public GameObject PenNotice;
    /// <summary>
    /// Becomes true only after `OpenLight`'s one-second wait, so the paper box cannot be opened
    /// while the room is still dark.
    /// </summary>
    bool IsOpenLight = false;
    /// <summary>
    /// Nothing in this class resets this, so `ShowPaper` can run at most once.
    /// </summary>
    bool IsClickPaper = false;
    /// <summary>
    /// Counts presses on "light" and is never reset; `OnUp` acts only when it is 3 or more.
    /// </summary>
    int moveNum = 0;
    Vector3 start;
    int cleanNum=0;
    /// <summary>
    /// Opens the paper only on the first press of "PaperBox" after the light is on; later presses
    /// fall through.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if(evt.pressObject==null)
         return;
        if (!IsClickPaper&&evt.pressObject.gameObject.name.Equals("PaperBox")&&IsOpenLight)
        {
            LibraryPageManager.Instance.paperNotice.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            IsClickPaper = true;
            StartCoroutine(ShowPaper());
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        }
    }
    public void OnDragPenStart()
    {
        Pen.GetComponent<Animation>().enabled = false;
        Pen.GetComponent<Image>().color = Color.white;
        PenNotice.SetActive(false);
    }
    /// <summary>
    /// PaperUI appears one second before the paper animation ends; with a 2.5 s clip, for example,
    /// it shows after 1.5 s.
    /// </summary>
    IEnumerator ShowPaper()
    {
        AudioManager.Instance.PlaySoundEffect("lv3/ashley7");
        var anim=MisteryPaper.GetComponent<Animation>();
        anim.Rewind();
        anim.Play();
        yield return new WaitForSeconds(anim.clip.length-1);
        MisteryPaper.SetActive(false);
        PaperUI.SetActive(true);
    }
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if(evt.pressObject==null)
         return;
        if(evt.pressObject.gameObject.name.Equals("light"))
        {
            moveNum++;
            LibraryPageManager.Instance.lightNotice.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("lv3/Light Room Door Open 01");
            start = evt.position;
        }
    }
    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
       if(evt.pressObject==null)
         return;
        // The first two releases do nothing, and the third press-and-release opens the light.
        // Example: presses raise `moveNum` to 1, 2, then 3, and only the release after 3 passes.
        if (evt.pressObject.gameObject.name.Equals("light") && moveNum >= 3)
        {
            // The Animation lives on the pressed object's parent. Hiding the pressed object stops
            // it from being pressed again, and the paper hint returns a second later.
            StartCoroutine(OpenLight(evt.pressObject.transform.parent.gameObject));
            evt.pressObject.gameObject.SetActive(false);
            StartCoroutine(closePaperNotice());
        }
    }
    /// <summary>
    /// Scale and local position tween together with one duration and ease, so the zoom stays
    /// centred on `endPos`; `ZoomOut` undoes it in 0.4 s.
    /// </summary>
    public void ZoomIn(float scale,Vector3 endPos,float duration)
    {
        scenes.transform.DOScale(scale, duration).SetEase(Ease.OutQuart);
        scenes.transform.DOLocalMove(endPos, duration).SetEase(Ease.OutQuart);
    }

    public void ZoomOut()
    {
        scenes.transform.DOScale(1f, 0.4f).SetEase(Ease.OutQuart);
        scenes.transform.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart);
    }
    IEnumerator closePaperNotice()
    {
        yield return new WaitForSeconds(1f);
        LibraryPageManager.Instance.paperNotice.SetActive(true);
    }
    /// <summary>
    /// The dark sprites clear one second after the parent's animation starts, and only then is
    /// `IsOpenLight` set.
    /// </summary>
    IEnumerator OpenLight(GameObject obj)
    {
        obj.GetComponent<Animation>().Rewind();
        obj.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(1f);
        foreach (SpriteRenderer item in DarkObjs)
        {
            var color = item.color;
            color.a = 0.0f;
            item.color = color;
        }
        IsOpenLight = true;
    }
    public void OnCompleteCleanPaper()
    {
        StartCoroutine(CoroutineCompleteCleanPaper());
    }
    /// <summary>
    /// Effects play on every completion, but the STEP_2 guard makes sure the progress check and the
    /// Book unlock happen only once.
    /// </summary>
    IEnumerator CoroutineCompleteCleanPaper()
    {
        AudioManager.Instance.PlaySoundEffect("lv3/nothinghere");
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        LibraryPageManager.Instance.quanpingParticle.Play();
        backShredIcon();
        Paper.SetActive(false);
        Paper2.SetActive(false);
        if (!LibraryPageManager.Instance.STEP_2)
        {
            LibraryPageManager.Instance.STEP_2 = true;
            LibraryPageManager.Instance.CheckLevelComplete();
            LibraryPageManager.Instance.uiController.EnableMenuItem("Book");
        }
    }
    /// <summary>
    /// Returns the shredder tool from `firstBar` to its slot and resets its send count. Turning on
    /// auto-back with a position tween makes later drops slide home by themselves.
    /// </summary>
    public void backShredIcon()
    {
        var tool=LibraryPageManager.Instance.uiController.firstBar.Find("paperShredder").GetComponent<CollisionTriggerTool>();
        tool.ResetSendCount();
        tool.drager.BackPosition();
        tool.drager.releaseAutoBack = true;
        tool.drager.backEffect = UGUIDrag.DragBackEffect.TweenPosition;
    }
    /// <summary>
    /// After 2 s the dark background flickers on, off, on, off at 0.3 s steps and ends on, about
    /// 3.2 s in all. The BlockLayer shown by `OnCompleteBook` keeps input blocked until this
    /// finishes.
    /// </summary>
    IEnumerator  closeLight()
    {
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("lv3/Welding");
        DarkBg.SetActive(true);
        yield return new WaitForSeconds(.3f);
        DarkBg.SetActive(false);
        yield return new WaitForSeconds(.3f);
        DarkBg.SetActive(true);
        yield return new WaitForSeconds(.3f);
        DarkBg.SetActive(false);
        yield return new WaitForSeconds(.3f);
        AudioManager.Instance.PlaySoundEffect("lv3/Welding");
        DarkBg.SetActive(true);
       
        BlockLayer.Remove();
    }
    /// <summary>
    /// Swaps Book for Book2. The first completion also starts the flicker that leaves the room dark
    /// until `OnCompleteLine` hides `DarkBg`.
    /// </summary>
    public void OnCompleteBook()
    {
        BackBookIcon();
        MisteryPaper.SetActive(false);
        Book2.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        LibraryPageManager.Instance.quanpingParticle.Play();
        Book.SetActive(false);
        if (!LibraryPageManager.Instance.STEP_3)
        {
            LibraryPageManager.Instance.STEP_3 = true;
            LibraryPageManager.Instance.CheckLevelComplete();
            BlockLayer.Show("BlockLayer2");
            StartCoroutine(closeLight());
            LibraryPageManager.Instance.uiController.EnableMenuItem("Line");
        }
    }
    /// <summary>
    /// The Book tool's drag is turned off, so it cannot be used again. The Line tool is re-enabled
    /// instead.
    /// </summary>
    public void BackBookIcon()
    {
        var tool = LibraryPageManager.Instance.uiController.firstBar.Find("Book").GetComponent<CollisionTriggerTool>();
        tool.ResetSendCount();
        tool.drager.enabled = false;
        tool.drager.BackPosition();
    }
    /// <summary>
    /// Hides the darkness left on by `closeLight`.
    /// </summary>
    public void OnCompleteLine()
    {
        BackLineIcon();
        DarkBg.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        LibraryPageManager.Instance.quanpingParticle.Play();
        if (!LibraryPageManager.Instance.STEP_4)
        {
            LibraryPageManager.Instance.STEP_4 = true;
            LibraryPageManager.Instance.CheckLevelComplete();
            LibraryPageManager.Instance.uiController.EnableMenuItem("Light");
        }
    }
    /// <summary>
    /// Re-enables the Line drag and reshows its target before returning it, then sets auto-back
    /// like the shredder.
    /// </summary>
    public void BackLineIcon()
    {
        var tool = LibraryPageManager.Instance.uiController.firstBar.Find("Line").GetComponent<CollisionTriggerTool>();
        tool.ResetSendCount();
        tool.drager.enabled = true;
        tool.drager.dragTarget.gameObject.SetActive(true);
        tool.drager.BackPosition();
        tool.drager.releaseAutoBack = true;
        tool.drager.backEffect = UGUIDrag.DragBackEffect.TweenPosition;
    }
    public Vector3[] GarbageParticlePos;
    /// <summary>
    /// Stops the looping sound the paint tool played, using its path. It then plays the small
    /// particle at a fixed local point and hands off to the closing sequence.
    /// </summary>
    public void OnCompletePaper(DragPaintTool tool)
    {
        AudioManager.Instance.StopMusicByPath(tool.dragingToolSoundPath);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        LibraryPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(-0.04f, 0.4f, 0f);
        LibraryPageManager.Instance.quanpingsmallParticle.Play();
        StartCoroutine(completePaperCoroutine());
    }
    /// <summary>
    /// After 3 s the mystery paper's open animation plays backwards. The paper box closes while the
    /// popup background shrinks and hides, and the pen drops into view.
    /// </summary>
    IEnumerator completePaperCoroutine()
    {
        yield return new WaitForSeconds(3f);       
        MisteryPaper.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        var anim = MisteryPaper.GetComponent<Animation>();
        anim.Rewind();
        // Speed -1 with the time set to the clip's end plays the clip in reverse from its last
        // frame.
        anim[anim.clip.name].speed = -1;
        anim[anim.clip.name].time = anim.clip.length;
        PaperUI.transform.Find("Container/Image").gameObject.SetActive(false);
        // The background's Y scale shrinks to 0 over 0.6 s after a 1 s delay, and PaperUI is
        // hidden only when this tween completes.
        PaperUI.transform.Find("Container/Bg").transform.DOScaleY(0f, .6f).SetDelay(1f).OnComplete(()=>{
          PaperUI.SetActive(false);
        });
        anim.Play();
        MisteryPaper.transform.Find("pen").gameObject.SetActive(true);
        MisteryPaper.transform.Find("pen").DOLocalMoveY(-2.43f, .5f).SetDelay(.5f);

        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("lv3/ashley8");
        // Started on the manager rather than this view, so the coroutine is not tied to this
        // view's GameObject staying active.
        LibraryPageManager.Instance.StartCoroutine(LibraryPageManager.Instance.uiController.ShowUI(2f));
    }
    /// <summary>
    /// Each call counts one cleaned pile. The broom moves beside the pile, 0.25 right of collider
    /// plus drag offset, in 0.2 s. It then wiggles to 20° and back three times, each 0.4 s, for 1.4
    /// s in all before the cleanup runs.
    /// </summary>
    public void OnCleanGarbage(CollisionTriggerTool tool)
    {
        cleanNum++;
        tool.drager.enabled = false;
        Transform target = tool.drager.dragTarget;
        target.GetComponentInChildren<ParticleSystem>().Play();
        var offset = tool.drager.orginToTriggerOffset;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(target.DOMove(tool.currentCollider.transform.position + offset + new Vector3(.25f, 0f, 0f), .2f));
        sequence.AppendCallback(() =>
        {
            AudioManager.Instance.PlaySoundEffect("lv2/blusher_use");
        });
        sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.2f));
        sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));
        sequence.Play();
        tool.HideDraggingTip();
        sequence.OnComplete(() =>
        {
            target.GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(tool.currentCollider.gameObject);
            // The dragging tip is picked by the last character of the pile's name, as a 1-based
            // digit; a name ending in 2 removes `draggingTips[1]`.
            Destroy(tool.draggingTips[int.Parse(tool.currentCollider.gameObject.name.Substring(tool.currentCollider.gameObject.name.Length - 1)) - 1].gameObject);
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();
            // The first two piles get the small sparkle at the broom. The third sets STEP_1 and
            // checks progress, and only once.
            if (cleanNum < 3)
            {
                LibraryPageManager.Instance.quanpingsmallParticle.transform.position = tool.drager.dragTarget.position;
                LibraryPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }
            if (cleanNum >= 3 && !LibraryPageManager.Instance.STEP_1)
            {
                LibraryPageManager.Instance.STEP_1 = true;
                LibraryPageManager.Instance.quanpingParticle.Play();
                LibraryPageManager.Instance.CheckLevelComplete();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
    }
    /// <summary>
    /// Same broom wiggle as `OnCleanGarbage`, but with a 0.5 offset. It removes only the pile, and
    /// its count comes from the caller. Progress is reported to `ClassRoomPageManager` rather than
    /// the library manager.
    /// </summary>
    public void PlayBesomCleanAnim(CollisionTriggerTool tool, int clearCount)
    {
        Transform col = tool.currentCollider.transform;
        int index = int.Parse(col.name[col.name.Length - 1].ToString());
        Transform target = tool.drager.dragTarget;
        target.GetComponentInChildren<ParticleSystem>().Play();
        var offset = tool.drager.orginToTriggerOffset;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(target.DOMove(col.position + offset + new Vector3(.5f, 0f, 0f), .2f));
        sequence.AppendCallback(() =>
        {
            AudioManager.Instance.PlaySoundEffect("lv2/blusher_use");
        });
        for (int i = 0; i < 3; i++)
        {
            sequence.Append(target.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.2f));
            sequence.Append(target.DOLocalRotate(Vector3.zero, 0.2f));
        }
        sequence.Play();
        tool.HideDraggingTip();
        sequence.OnComplete(() =>
        {
            target.GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(col.gameObject);
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();
            var manager = ClassRoomPageManager.Instance;
            if (clearCount < 3)
            {
                manager.quanpingsmallParticle.transform.position = tool.drager.dragTarget.position;
                manager.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }
            if (clearCount >= 3 && !manager.STEP_1)
            {
                manager.STEP_1 = true;
                manager.quanpingParticle.Play();
                manager.CheckLevelComplete();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
    }

     /// <summary>
     /// Finishes step 1 directly, without the pile count; the STEP_1 guard keeps the progress check
     /// to one call.
     /// </summary>
     public void OnCompleteCleanGarbage()
     {
        AudioManager.Instance.PlaySoundEffect("UI/magic");
         LibraryPageManager.Instance.quanpingParticle.Play();
         if (!LibraryPageManager.Instance.STEP_1)
         {
             LibraryPageManager.Instance.STEP_1 = true;
             LibraryPageManager.Instance.CheckLevelComplete();
         }
     }

    /// <summary>
    /// Called by the key popup once all keys are placed; it zooms the scene back and sets STEP_5
    /// once.
    /// </summary>
    public void OnCompleteKey()
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        ZoomOut();
        LibraryPageManager.Instance.quanpingParticle.Play();

        if (!LibraryPageManager.Instance.STEP_5)
        {
            LibraryPageManager.Instance.STEP_5 = true;
            LibraryPageManager.Instance.CheckLevelComplete();
        }
    }
    public void backLightIcon()
    {
    }
    /// <summary>
    /// Zooms to 1.5× toward (-1.77, 0.39) over 0.5 s while the Light tool is dragged;
    /// `OnDragLightEnd` restores the normal view.
    /// </summary>
    public void OnDragLightStart()
    {
        ZoomIn(1.5f, new Vector3(-1.77f, .39f, 0f), .5f);
    }
    public void OnDragLightEnd()
    {
        ZoomOut();
    }
}
