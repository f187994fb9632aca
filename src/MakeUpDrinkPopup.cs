/*
 * Runs the drink-mixing popup, where the player pours up to three coloured layers into a cup from
 * a scrolling LoopView. A click picks a colour from the item's name, tints the falling-water node
 * and starts a pouring coroutine that fills the current layer's image. Dragging and clicks on the
 * list stay off until the pour ends and the layer counter moves on. After the third layer a straw
 * animation plays, the three layer sprites are handed to the canteen view and the popup closes.
 * Closing also returns the DrinkMenu drag item through the canteen UI controller.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MakeUpDrinkPopup : BasePopUp
{
    public LoopView loopView;

    public Image[] WaterSprite;
    public Transform DropWaterAnimNode;

    public Color32[] WaterColor;

    public Sprite[] WaterColorSprite;

    //SG1134000/Straw
    public Transform Cup;

    public string[] Sounds;

    public GameObject Tips;

    public Image Bg;
    public Image[] DrinkBg;

    private int WaterIndex = 0;
    private Vector3 DropWaterStartPos;

    private int SelectTime = 0;
    private Transform CurrentClick;

    private float PastTime;
    // Use this for initialization
    protected override IEnumerator Start()
    {
        // The start position is kept so every pour restarts from the same spot after the previous
        // one moved the node down.
        DropWaterStartPos = DropWaterAnimNode.localPosition;

        onCloseAnimCompleteEvent.AddListener(() =>
        {
            SchoolCanteenPageManager.Instance.schoolCanteenUIContoller.BackDragItem("DrinkMenu");
        });

        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Bg.sprite = loadedSprite["Level4/bg_5_1.jpg"];
        for (int i = 0; i < DrinkBg.Length; i++)
        {
            DrinkBg[i].sprite = loadedSprite["Level4/external_" + (i + 1) + ".png"];
        }
    }

    void Update()
    {
    }


    public void OnClickWaterOpen(Transform obj)
    {
        Tips.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0);
        SelectTime++;
        // An extra random voice plays on every second click, drawn from Sounds[0] to Sounds[2], so
        // at least three sounds are needed.
        if (SelectTime % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect(Sounds[UnityEngine.Random.Range(0, 3)], 1, 0);
        }

         
        // Item names must look like "prefix_N" with N counted from 1; for example "Water_3" gives
        // index 2. A name without a number after the underscore throws here.
        var index = int.Parse(obj.gameObject.name.Split('_')[1]) - 1;

        //判断加入的量是否足够
        if (WaterIndex > 2)
        {
            return;
        }

        if (loopView.OnClickPositionCheck(obj))
        {
            CurrentClick = obj;
            loopView.EnableItem(false);
            DropWaterAnimNode.GetComponent<Image>().color = WaterColor[index];
            // Layer sprites are stored in rows of six per layer, so colour index 2 on the second
            // layer (WaterIndex 1) uses sprite 8.
            WaterSprite[WaterIndex].sprite = WaterColorSprite[index + WaterIndex * 6];
            StartCoroutine(PlayWaterAnim(index));
        }
    }

    IEnumerator PlayWaterAnim(int index)
    {
        loopView.CanDrag = false;
        CurrentClick.GetComponentInChildren<ToolIconButton>().enabled = false;
        PastTime = 0;
        DropWaterAnimNode.localPosition = DropWaterStartPos;
        DropWaterAnimNode.localScale = new Vector3(0.8f, 0, 1);
        DropWaterAnimNode.gameObject.SetActive(true);
        DropWaterAnimNode.DOScaleY(1, 1f);
        AudioManager.Instance.PlaySoundEffect("lv4/drink_use", 1, 0);
        yield return new WaitForSeconds(0.7f);

        // The fill rises by 0.1 every 0.1 s, so a layer starting empty fills in about ten steps,
        // roughly one second after the 0.7 s lead-in.
        while (true)
        {
            PastTime += 0.1f;
            if (WaterSprite[WaterIndex].fillAmount >= 1)
            {
                break;
            }
            else
            {
                WaterSprite[WaterIndex].fillAmount = PastTime;
                yield return new WaitForSeconds(0.1f);
            }
            
        }

        DropWaterAnimNode.DOScaleY(0, 0.1f);
        DropWaterAnimNode.DOLocalMoveY(-120, 0.1f).OnComplete(() =>
        {
            DropWaterAnimNode.gameObject.SetActive(true);
            // Complete runs while WaterIndex is still 2, which is before the increment that
            // reaches 3 and blocks further pours.
            if (WaterIndex == 2)
            {
                Complete();
            }
            WaterIndex++;
            loopView.CanDrag = true;
            loopView.EnableItem(true);
        });
    }

    void Complete()
    {
        Cup.Find("Straw").gameObject.SetActive(true);
        // The straw first rises into view, then sinks into the cup, and only then are the drink
        // sprites passed on and the popup closed.
        Cup.Find("Straw").DOLocalMove(new Vector3(30, 149, 0), 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("lv4/drink_pick", 1, 0);
            Cup.Find("Straw").DOLocalMove(new Vector3(32, 40, 0), 0.7f).SetEase(Ease.InOutBack).OnComplete(() =>
            {
                SchoolCanteenPageManager.Instance.quanpingParticle.Play();
                SchoolCanteenPageManager.Instance.schoolCanteenViewController.ShowDrink(WaterSprite[0].sprite, WaterSprite[1].sprite, WaterSprite[2].sprite);
                Close();
            });
        });
    }

    public override void Close()
    {
        base.Close();
    }
}
