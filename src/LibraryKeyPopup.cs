/*
 * Key-placing popup. On start each key grows to full size and moves to its slot. Each key dropped
 * on a slot plays its own clip and leaves its sprite on that slot. After the fifth it reports step
 * 5 through `OnCompleteKey` and closes, and closing restores the Light tool and zooms out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UGUIDraging;

public class LibraryKeyPopup : BasePopUp {

    public Animation keyAnim;
    public Vector3[] particlePos;
    int completeNum = 0;
    public Transform[] keys;
    public Vector3[] keyPos;
    protected override void OnStart()
    {
        base.OnStart();
        AudioManager.Instance.PlaySoundEffect("UI/cracking");
        // `keys[i]` moves to `keyPos[i]`, so `keyPos` needs at least as many entries as `keys`.
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i].DOScale(Vector3.one, .5f);
            keys[i].DOLocalMove(keyPos[i], 1.5f);
        }
    }

    public void OnKeyInCollision(CollisionTriggerTool tool)
    {
        string name = tool.drager.dragTarget.gameObject.name;
        // The last character of the key's name is a 1-based digit into `particlePos`; "key3" plays
        // at `particlePos[2]`.
        int index = int.Parse(name.Substring(name.Length - 1));

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        LibraryPageManager.Instance.quanpingsmallParticle.transform.localPosition = particlePos[index - 1];
        LibraryPageManager.Instance.quanpingsmallParticle.Play();
        StartCoroutine(PlayKeyAnimation(tool));
    }

    IEnumerator PlayKeyAnimation(CollisionTriggerTool tool)
    {
        completeNum++;
        var keyObj = tool.drager.dragTarget.gameObject;
        // Removing the drag component first stops the key being dragged again while its clip
        // plays.
        DestroyObject(tool.drager);
        keyAnim.Rewind(keyObj.name);
        keyAnim.Play(keyObj.name);

        // The clip shares the key's name. Once it ends, the slot takes the key's sprite and the
        // key is destroyed.
        yield return new WaitForSeconds(keyAnim.GetClip(keyObj.name).length);
        keyObj.SetActive(false);
        tool.currentCollider.GetComponent<Image>().sprite = keyObj.GetComponent<Image>().sprite;

        DestroyObject(keyObj);
        // Five placements finish the puzzle unless step 5 is already set. The counter resets and
        // the top key is shown fixed, then close follows after 3 s.
        if (completeNum >= 5 && !LibraryPageManager.Instance.STEP_5)
        {
            completeNum = 0;
            transform.Find("Container/Topkey/key4/Image (3)").GetComponent<Animation>().enabled = false;
            transform.Find("Container/Topkey/key4/Image (3)").GetComponent<Image>().color = Color.white;
            transform.Find("Container/Topkey/key4/Image (3)").gameObject.SetActive(true);
            yield return new WaitForSeconds(3f);

            AudioManager.Instance.PlaySoundEffect("lv3/ashleydone");
            LibraryPageManager.Instance.gameViewController.OnCompleteKey();
            Close();
        }
    }
    public override void Close()
    {
        base.Close();
        var menu = LibraryPageManager.Instance.uiController.firstBar.Find("Light").GetComponent<UGUIDrag>();
        menu.dragTarget.gameObject.SetActive(true);
        menu.enabled = true;
        menu.BackPosition();
        LibraryPageManager.Instance.gameViewController.ZoomOut();
    }
}
