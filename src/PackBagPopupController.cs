/*
 * Runs the pack-the-bag popup. An item dropped on a container is moved into it and tweened to a
 * pose from ItemInfo, and the popup closes once ItemParent has no children left. DragMask is
 * active from the drop until that item's move ends. The hand tip plays one of eight random clips
 * at start and is hidden by ShadowItem.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UGUIDraging;

public class PackBagPopupController : BasePopUp {
    public GameObject    DragMask;
    public ItemAnimInfo[] ItemInfo;
    public Transform     ItemParent;
    public Transform     SchoolBag;
    public Transform     Basket;
    public Animation     HandTip;
    public Image         Bg;

    [System.Serializable]
    public class ItemAnimInfo {
        public Vector3 rotation;
        public Vector3 position;
        public Vector3 scale;
    }

    protected override IEnumerator Start() {
        HandTip.gameObject.SetActive(true);
        // Random.Range with int bounds excludes the maximum, so the clip is one of PackBag_0 to
        // PackBag_7.
        HandTip.Play("PackBag_" + Random.Range(0, 8));
        return base.Start();
    }

    protected override void OnStart() {
        base.OnStart();
        Bg.sprite = loadedSprite["Level2/lv2_0011.png"];
    }

    public void OnDragItemToContainer(Transform item) {
        // The item name must be prefix_index; "Item_5" gives i = 5 and the pose ItemInfo[5], and a
        // name without a numeric second part throws.
        string[] n    = item.name.Split('_');
        int      i    = int.Parse(n[1]);
        DragMask.SetActive(true);
        item.GetComponent<UGUIDrag>().enabled = false;
        Transform cont = item.GetComponent<CollisionTriggerTool>().colliders[0].transform;
        item.SetParent(cont);
        // Items with index 4 and above take sibling index i in the container; items 0 to 3 keep
        // append order and use a different particle position.
        if (i > 3)
            item.transform.SetSiblingIndex(i);
        if (i < 4) {
            MakeupPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(1.28f, -2.08f);
        }
        else {
            MakeupPageManager.Instance.quanpingsmallParticle.transform.localPosition = new Vector3(-1f, -2.25f);
        }
        PlayItemAnim(item, ItemInfo[i].position, ItemInfo[i].scale, ItemInfo[i].rotation);
    }


    void PlayItemAnim(Transform item, Vector3 pos, Vector3 scale, Vector3 rotation) {

        // Rotation runs first (0.5s), then scale and move run together (0.5s); the item has
        // already left ItemParent, so the child count reflects only the items still to place.
        item.DOLocalRotate(rotation, 0.5f).OnComplete(() => {
            item.DOScale(scale, 0.5f);
            item.DOLocalMove(pos, 0.5f).OnComplete(() => {
                DragMask.SetActive(false);
                MakeupPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                if (ItemParent.childCount == 0)
                    Complete();
            });
        });
    }

    public void ShadowItem(Transform item) {
        HandTip.gameObject.SetActive(false);
        var startPos = item.localPosition;
        // Shakes for 1s with strength 10, vibrato 10 and randomness 90, fading out; the start
        // position is restored afterward so repeated shakes do not drift.
        item.DOShakePosition(1f, 10f, 10, 90f, false, true).OnComplete(() => {
            item.localPosition = startPos;
        });
    }

    void Complete() {
        Close();
    }
}
