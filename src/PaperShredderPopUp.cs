using System.Collections;
using DG.Tweening;
using UnityEngine;

// The papers (children of papers, each dragged with a CollisionTriggerTool onto the shredder)
// go into the shredder; when all are in, it closes and the library's paper step completes.
public class PaperShredderPopUp : BasePopUp
{
    public Transform papers;

    int m_Total;
    int m_Shredded;

    protected override void OnStart()
    {
        base.OnStart();
        m_Total = papers.childCount;
    }

    public void OnPaperInShredder(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.drager.enabled = false;
        Transform paper = tool.drager.dragTarget;
        paper.DOMove(tool.currentCollider.transform.position, 0.3f);
        paper.DOScaleY(0, 0.6f).SetDelay(0.3f).OnComplete(() => paper.gameObject.SetActive(false));
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        m_Shredded++;
        if (m_Shredded == m_Total)
        {
            StartCoroutine(CloseLater());
        }
    }

    IEnumerator CloseLater()
    {
        yield return new WaitForSeconds(1f);
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        LibraryPageManager.Instance.gameViewController.OnCompleteCleanPaper();
    }
}
