/*
 * When painting on the mystery paper completes, stops and returns the drag, then after timed
 * pauses plays the small particle, hides this popup and reopens the level UI.
 */
using UnityEngine;
using System.Collections;

public class LibraryMisteryPaperPopUp : MonoBehaviour {

    public void OnPainterPaperComPlete(UGUIDraging.UGUIDrag drag)
    {
        drag.canDrag = false;
        drag.BackPosition();
        StartCoroutine(ShowComplete());

    }

    IEnumerator ShowComplete()
    {
        yield return new WaitForSeconds(3f);
        LibraryPageManager.Instance.quanpingsmallParticle.Play();
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        // Started on the manager, since this object was just deactivated and its own coroutines
        // would not run.
        LibraryPageManager.Instance.StartCoroutine(LibraryPageManager.Instance.uiController.ShowUI(0f));
    }
}
