/*
 * Popup where books are dragged into matching slots. On start each book tweens to its entry in
 * booksPos and shrinks. Each drop calls OnBoxInBook, which strips the book's drag components and
 * snaps it into the slot named like the book. It also plays praise on every second drop, and at
 * the fifth drop it closes and reports to the library game view.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LibraryBookPopUp: BasePopUp
{
    public RectTransform[] books;
    public Vector3[] booksPos;
    public Vector3[] particlsPos;
    /// <summary>
    /// Number of books placed, which drives praise on even counts and completion at 5.
    /// </summary>
    private int num = 0;

    protected override void OnStart()
    {
        base.OnStart();
        // booksPos needs at least as many entries as books.
        for (int i = 0; i < books.Length; i++)
        {
            books[i].DOLocalMove(booksPos[i], 1);
            books[i].DOScale( new Vector3 (0.7f, 0.6f, 1f), 1);
        }

    }

    public void OnBoxInBook(CollisionTriggerTool tool)
    {
        // Only the last character of the name is parsed, so "Book3" gives 3 and particle spot 2;
        // numbers above 9 can't be read, and a non-digit makes int.Parse throw.
        int index = int.Parse(tool.drager.dragTarget.gameObject.name.Substring(tool.drager.dragTarget.gameObject.name.Length - 1));
        num++;
        GameObject dragBook = tool.drager.dragTarget.gameObject;

        // Removing the drag and trigger components keeps the book from being dragged or counted
        // again.
        DestroyObject(tool.drager);
        DestroyObject(tool);
        // The book moves under the child of its current parent that has its own name, and the
        // tween to local zero puts it on that transform.
        dragBook.transform.SetParent(dragBook.transform.parent.Find(dragBook.name));
        dragBook.transform.DOLocalMove(Vector3.zero, 0.3f).OnComplete(()=>
        {
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1.0f, 0f);
            LibraryPageManager.Instance.quanpingsmallParticle.transform.localPosition = particlsPos[index - 1];
            LibraryPageManager.Instance.quanpingsmallParticle.Play();
        });

        // On even counts (2 and 4) the three praise sounds are set and PlayRandomSound is called.
        if (num % 2 == 0)
        {
            GamePageManager.gamePageInstance.SetSounds("lv3/amazing", "lv3/cool", "lv3/good_job");
            GamePageManager.gamePageInstance.PlayRandomSound();
        }

        // The fifth book starts completion: after 1 s, Close sends back the book icon, then
        // OnCompleteBook runs.
        if (num >= 5)
        {
            StartCoroutine( OnComplete());
        }
    }

    IEnumerator OnComplete()
    {
        yield return new WaitForSeconds(1f);
        Close();
        LibraryPageManager.Instance.gameViewController.OnCompleteBook();
    }

    public override void Close()
    {
        base.Close();
        LibraryPageManager.Instance.gameViewController.BackBookIcon();
    }
}
