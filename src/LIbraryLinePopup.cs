/*
 * Popup for a line-connecting task. Each connection calls OnCollisionCheck with its index, which
 * swaps the line for its completed version, plays effects at particlePos[index] and counts the
 * connection. After the sixth connection it waits a second, closes and reports to the library game
 * view. Close also sends the line icon back every time.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LIbraryLinePopup : BasePopUp
{
    public GameObject[] LineObj;
    public GameObject[] LineCompleteObj;
    public Vector3[] particlePos;
    /// <summary>
    /// Counts connections; it never decreases, and a repeated index is counted again.
    /// </summary>
    private int completeNum = 0;

    public void OnCollisionCheck(int index)
    {
        completeNum++;
        int num = completeNum;
        LineObj[index].SetActive(false);
        LineCompleteObj[index].SetActive(true);

        AudioManager.Instance.PlaySoundEffect("lv3/Welding", 1.0f, 0f);
        // The shared small particle is moved to this line's spot before it plays, so index must be
        // valid in all three arrays.
        LibraryPageManager.Instance.quanpingsmallParticle.transform.localPosition = particlePos[index];
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1.0f, 0f);
        LibraryPageManager.Instance.quanpingsmallParticle.Play();

        LineCompleteObj[index].transform.DOScaleX(1f, 1f).OnComplete(() =>
        {
            // The count taken when this line was made, so "nice" plays once, for the second line.
            if (num == 2)
            {
                AudioManager.Instance.PlaySoundEffect("lv3/nice", 1.0f, 0f);
            }
        });

        // The sixth connection starts completion, and any further call starts it again.
        if (completeNum >= 6)
        {
            StartCoroutine(OnComplete());
        }
    }

    IEnumerator OnComplete()
    {
        yield return new WaitForSeconds(1f);
        // Close runs first, so BackLineIcon is called before OnCompleteLine.
        Close();
        LibraryPageManager.Instance.gameViewController.OnCompleteLine();
    }

    /// <summary>
    /// Every close, from completion or otherwise, restores the line icon.
    /// </summary>
    public override void Close()
    {
        base.Close();
        LibraryPageManager.Instance.gameViewController.BackLineIcon();
    } 
}
