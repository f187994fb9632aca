/*
 * Runs a makeup minigame: the character slides in and blinks on a loop, and drag tools that hover
 * over collider zones advance hairstyles, fade stains, or trace a tween path that opens an eye or
 * lip popup. Those popups call RefreshEyeStyle and RefreshMouthStyle back to copy their textures,
 * sprites and diamond decorations onto the character. Progress is shared through the STEP_2,
 * STEP_3 and STEP_5 flags on MakeupPageManager, each set once before CheckLevelComplete is called.
 * BlockLayer is shown when a tool starts its return and removed in the matching tween-over
 * handler, so input stays blocked until that handler runs.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using GameCore.GameData;
using UnityEngine.EventSystems;
using UGUIDraging;


public class MakeupGameViewController:BaseView
{
	[Space]
	public Transform bella;
	public Transform schoolBag;//书包

	public Material bellaMat1;
	public Material bellaMat2;

	[Header("头发部分")]
	public GameObject[] hairs;//七种状态
	public GameObject[] BackHair;//背后头发
	public RenderTexturePainter hair;
	/// <summary>
	/// Counts hover calls on the hair zone; every 70 calls advance m_hairShowIndex, the index of
	/// the visible entry in hairs.
	/// </summary>
	int m_hoverHairTick = 0;
	int m_hairShowIndex = 0;
	public SpriteRenderer hairLight;//染发

	[Header("眼睛部分")]
	public RenderTexturePainter leftEyeShadow;
	public RenderTexturePainter rightEyeshadow;
	public SpriteRenderer leftEyelash;
	public SpriteRenderer rightEyelash;
	public SpriteRenderer leftSticker;
	public SpriteRenderer rightSticker;
	public Transform eyeContainer;
	public Transform mouthContainer;

	[Header("腮红部分")]
	public SpriteRenderer blusher;//腮红

	[Header("嘴巴部分")]
	public SpriteRenderer mouthLight;
	public SpriteRenderer mouthSticker;
	public RenderTexturePainter lipstickCanvas;

	[Header("工具")]
	public GameObject hairColorTool;

	[Header("眨眼")]
	public Transform CloseEye;
	public GameObject[] CloseEyeHideObj;


	public MakeupGameViewController ()
	{
		
	}

	/// <summary>
	/// Slides bella to local x 0.9 over 0.4 seconds with an overshoot ease, then starts the endless
	/// blink coroutine.
	/// </summary>
	public void Showbella()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		this.bella.DOLocalMoveX (0.9f, 0.4f, false).SetEase (Ease.OutBack);
		StartCoroutine (EyeCloseControl ());
	}

	override protected void PreLoadComplete()
	{
		base.PreLoadComplete ();
		// Only the hair painter is initialized here; the eye and lipstick painters are initialized
		// lazily in the Refresh methods.
		this.hair.Init ();
	}

	/// <summary>
	/// Indexed directly by ChangeHairColor, so every index passed there must be within this array.
	/// </summary>
	public Color[] hairLightColor;




	//点击发饰 换发饰
	public void OnHoverHair(CollisionTriggerTool tool)
	{
		// Called on every hover tick while the tool stays on the hair collider; with seven hairs
		// the last style appears after 6 × 70 = 420 ticks.
		m_hoverHairTick++;
		if (m_hoverHairTick == 70) {
			m_hairShowIndex++;
			m_hoverHairTick = 0;

			// The index keeps growing every 70 ticks after the last style, but this guard stops
			// any further array access; hiding index - 1 assumes hairs[0] is the style visible at
			// start.
			if (m_hairShowIndex <= hairs.Length - 1) {
				MakeupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3 (0.69f, 2.82f, 0f);
				MakeupPageManager.Instance.quanpingsmallParticle.Play ();
				AudioManager.Instance.PlaySoundEffect ("UI/shiny");
				hairs [m_hairShowIndex - 1].SetActive (false);
				hairs [m_hairShowIndex].SetActive (true);

				// BackHair may be shorter than hairs, so each back-hair change is bounds-checked
				// on its own.
				if (m_hairShowIndex - 1 < BackHair.Length) {
					BackHair [m_hairShowIndex - 1].SetActive (false);
				}
				if (m_hairShowIndex < BackHair.Length) {
					BackHair [m_hairShowIndex].SetActive (true);
				}

				if (m_hairShowIndex == hairs.Length - 1) {
					// Removing before adding keeps exactly one subscription even if this branch
					// runs again.
					tool.drager.OnTweenOverAction -= OnTool1Back;
					tool.drager.OnTweenOverAction += OnTool1Back;

					//获得七种发型鼓励部分
					tool.startDragVoicePath = null;
				}
			}
		}
	}


	/// <summary>
	/// When the hairstyle tool finishes tweening back, it is destroyed, the hair color tool
	/// appears, and a hand tip runs from that tool to 1.6 units above the hair painter over 1.5.
	/// </summary>
	void OnTool1Back(UGUIDrag drager)
	{
		this.hairColorTool.gameObject.SetActive (true);
		GameObject.Destroy (drager.gameObject);

		MakeupPageManager.Instance.uiController.ShowHandTip(hairColorTool.transform.position,hair.transform.position+Vector3.up*1.6f,1.5f);
	}




	//画染色部分
	public void OnHairLightComplete(ScribbleTool tool)
	{
		print ("complete");
		// Once scribbling completes, the painter canvas is hidden and hairLight, the sprite
		// ChangeHairColor tints, is shown instead.
		tool.painterCanvas.ShowScribbleComplete ();
		tool.painterCanvas.gameObject.SetActive (false);
		hairLight.gameObject.SetActive (true);

		UGUIDrag drager = tool.drager;

		// Wires the tool so its next drag end blocks input and its return tween opens the hair
		// color bar.
		drager.OnEndDragAction -= OnColorHairToolEndDrag;
		drager.OnEndDragAction += OnColorHairToolEndDrag;

		drager.OnTweenOverAction -= OnColorHairToolTweenBack;
		drager.OnTweenOverAction += OnColorHairToolTweenBack;

		if (tool.draggingTip) {
			tool.draggingTip.SetActive (false);
			tool.draggingTip = null;
		}

		MakeupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3 (0.69f, 2.82f, 0f);
		MakeupPageManager.Instance.quanpingsmallParticle.Play ();
		AudioManager.Instance.PlaySoundEffect ("UI/shiny");

		tool.startDragVoicePath = null;

	}

	/// <summary>
	/// Unsubscribes itself, so only the first drag end after completion shows the block;
	/// OnColorHairToolTweenBack stays subscribed and runs on every later return.
	/// </summary>
	void OnColorHairToolEndDrag(UGUIDrag drager, PointerEventData eventData)
	{
		drager.OnEndDragAction -= OnColorHairToolEndDrag;

		BlockLayer.Show ("BlockLayer2");
	}

	void OnColorHairToolTweenBack(UGUIDrag drager)
	{
		BlockLayer.Remove ();

		MakeupPageManager.Instance.uiController.ShowSecondBar (MakeupPageManager.Instance.uiController.colorHairIcons);

	}

	
	/// <summary>
	/// Tints hairLight with the chosen color, then plays one of three praise lines at random.
	/// </summary>
	public void ChangeHairColor(int index)
	{
		this.hairLight.color = this.hairLightColor[index];
		//播放音效 漂亮 好看

		GamePageManager.gamePageInstance.SetSounds (new string[]{ "lv1/nice","lv1/satisfying","lv1/amazing"});
		GamePageManager.gamePageInstance.PlayRandomSound ();
	}

	public void OnHoverEyeshadowZone(CollisionTriggerTool tool)
	{
		// Turns off the trigger and dragging so the tool cannot re-enter the zone or be grabbed
		// while it follows the path.
		tool.enabled = false;

		tool.SetDragEnable (false);

		// The tool visits the collider's first four children in order, 0.4 seconds each (1.6
		// seconds total), so the zone needs at least four children.
		Sequence s = DOTween.Sequence ();
		Transform colliderT = tool.currentCollider.transform;
		s.Append (tool.drager.dragTarget.DOMove (colliderT.GetChild (0).position, 0.4f));
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(1).position,0.4f));
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(2).position,0.4f));
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(3).position,0.4f));

		s.Play ();

		BlockLayer.Show ("BlockLayer2");


		// After the path, the tool returns home with the popup handler attached, and the trigger
		// and dragging are re-enabled.
		s.OnComplete (() => {
			tool.drager.OnTweenOverAction-= OnEyeShadowToolBack;
			tool.drager.OnTweenOverAction+= OnEyeShadowToolBack;
			tool.drager.BackPosition(-1);

			tool.SetDragEnable(true);
			tool.enabled = true;
		});
	}

	/// <summary>
	/// Unsubscribes itself so the popup opens once per path, lifts the block, and passes the tool's
	/// drag target to the eye popup.
	/// </summary>
	void OnEyeShadowToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnEyeShadowToolBack;
		BlockLayer.Remove ();
		BasePopUp.Show<MakeupEyePopupController> ("MakeupEyePopup", drager.dragTarget);
	}

	/// <summary>
	/// Copies the popup's choices to both eyes: the painters share the popup's canvas texture and
	/// mask, and both stickers and lashes take its sprites.
	/// </summary>
	public void RefreshEyeStyle(MakeupEyePopupController ctr)
	{
		if (!this.rightEyeshadow.isInited) {
			this.rightEyeshadow.Init();
		}
		if (!this.leftEyeShadow.isInited) {
			this.leftEyeShadow.Init();
		}

		leftEyeShadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;
		rightEyeshadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;

		leftEyeShadow.canvasMat.SetFloat ("_BlendSrc", 1);
		rightEyeshadow.canvasMat.SetFloat ("_BlendSrc", 1);

		leftEyeShadow.maskTexture = ctr.eyeshadowPaint.maskTexture;
		rightEyeshadow.maskTexture = ctr.eyeshadowPaint.maskTexture;

		leftSticker.sprite = ctr.stick.sprite;
		rightSticker.sprite = ctr.stick.sprite;

		leftEyelash.sprite = ctr.eyelash.sprite;
		rightEyelash.sprite = ctr.eyelash.sprite;


		// Children are gathered first and destroyed afterwards, so the loop never indexes a
		// hierarchy that shrinks under it; DestroyImmediate clears them before the new copies are
		// added.
		List<GameObject> changeGos = new List<GameObject> ();
		for(int i = 0;i<eyeContainer.childCount;i++)
		{
			changeGos.Add (eyeContainer.GetChild (i).gameObject);
		}
		for(int i = 0;i<changeGos.Count;i++)
		{
			GameObject.DestroyImmediate (changeGos [i]);
		}

		// Requires a child named Diamods; its renderers get their sorting reset and lose
		// Collider2D and SpriteDrag on the popup's own objects, so the copies below are static
		// decoration.
		Transform diamods = ctr.eyeContainer.Find ("Diamods");
		SpriteRenderer[] comps = diamods.GetComponentsInChildren<SpriteRenderer> (true);
		foreach(SpriteRenderer comp in comps)
		{
			comp.sortingLayerName = "Default";
			comp.sortingOrder = 0;
			GameObject.DestroyImmediate (comp.GetComponent<Collider2D> ());
			GameObject.DestroyImmediate (comp.GetComponent<SpriteDrag> ());
		}
		// Two copies: the left one mirrored with x scale -1 at (-2.76, 0.22, -0.9), the right one
		// unmirrored at (2.45, 0.36, -0.9); localPosition overrides the world position kept when
		// parenting.
		Transform temp = GameObject.Instantiate (diamods);
		temp.parent = eyeContainer;
		temp.localScale = new Vector3 (-1, 1, 1);
		temp.localPosition = new Vector3 (-2.76f, 0.22f, -0.9f);

		temp = GameObject.Instantiate (diamods);
		temp.parent = eyeContainer;
		temp.localScale = Vector3.one;
		temp.localPosition = new Vector3 (2.45f, 0.36f, -0.9f);

		// Only the first refresh marks step 2 and checks completion with the magic sound; later
		// refreshes play the shiny sound instead.
		if (!MakeupPageManager.Instance.STEP_2) {
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.STEP_2 = true;
			MakeupPageManager.Instance.CheckLevelComplete (true);

			AudioManager.Instance.PlaySoundEffect ("UI/magic");

		} else {
			AudioManager.Instance.PlaySoundEffect ("UI/shiny");

		}
		MakeupPageManager.Instance.togetherParticle.transform.position = new Vector3 (0.71f, 1.51f, 0);
		MakeupPageManager.Instance.togetherParticle.Play();
	}

	/// <summary>
	/// Same four-point path as the eye zone, but the return opens the lipstick popup.
	/// </summary>
	public void OnHoverMouthZone(CollisionTriggerTool tool)
	{
		tool.SetDragEnable (false);
		tool.enabled = false;

		Sequence s = DOTween.Sequence ();
		Transform colliderT = tool.currentCollider.transform;
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(0).position,0.4f));
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(1).position,0.4f));
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(2).position,0.4f));
		s.Append (tool.drager.dragTarget.DOMove(colliderT.GetChild(3).position,0.4f));

		s.Play ();

		BlockLayer.Show ("BlockLayer2");


		s.OnComplete (() => {
			tool.drager.OnTweenOverAction-= OnLipstickToolBack;
			tool.drager.OnTweenOverAction+= OnLipstickToolBack;
			tool.drager.BackPosition(-1);

			tool.SetDragEnable(true);
				tool.enabled = true;
		});
	}

	void OnLipstickToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnLipstickToolBack;
		BlockLayer.Remove ();
		BasePopUp.Show<MakeupLisptickPopupController> ("MakeupMouthPopup", drager.dragTarget);
	}


	/// <summary>
	/// The lipstick canvas shares the popup's texture, and mouthLight masks with that same texture
	/// so the highlight follows the painted lips.
	/// </summary>
	public void RefreshMouthStyle(MakeupLisptickPopupController ctr)
	{
		if (!this.lipstickCanvas.isInited) {
			this.lipstickCanvas.Init ();
		}
		lipstickCanvas.canvasMat.mainTexture = ctr.lisptickPaint.canvasMat.mainTexture;
		lipstickCanvas.canvasMat.SetFloat ("_BlendSrc", 1); 
		lipstickCanvas.maskTexture = ctr.lisptickPaint.maskTexture;

		this.mouthSticker.sprite = ctr.sticker.sprite;

		mouthLight.material.SetTexture ("_MaskTex", lipstickCanvas.canvasMat.mainTexture);

		List<GameObject> changeGos = new List<GameObject> ();
		for(int i = 0;i<mouthContainer.childCount;i++)
		{
			changeGos.Add (mouthContainer.GetChild (i).gameObject);
		}
		for(int i = 0;i<changeGos.Count;i++)
		{
			GameObject.DestroyImmediate (changeGos [i]);
		}

		Transform diamods = ctr.mouthContainer.Find ("Diamods");
		SpriteRenderer[] comps = diamods.GetComponentsInChildren<SpriteRenderer> (true);
		foreach(SpriteRenderer comp in comps)
		{
			comp.sortingLayerName = "Default";
			comp.sortingOrder = 0;
			GameObject.DestroyImmediate (comp.GetComponent<Collider2D> ());
			GameObject.DestroyImmediate (comp.GetComponent<SpriteDrag> ());
		}
		// A single copy of the decorations, placed unscaled at the mouth container's origin.
		Transform temp = GameObject.Instantiate (diamods);
		temp.parent = mouthContainer;
		temp.localScale = Vector3.one;
		temp.localPosition = Vector3.zero;

		if (!MakeupPageManager.Instance.STEP_5) {
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.STEP_5 = true;
			MakeupPageManager.Instance.CheckLevelComplete (true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic");

		} else {
			AudioManager.Instance.PlaySoundEffect ("UI/shiny");

		}
		MakeupPageManager.Instance.togetherParticle.transform.position = new Vector3 (0.74f, 0.54f, 0);
		MakeupPageManager.Instance.togetherParticle.Play();
	}

	//腮红
	public void ChangeBlusher(GameObject go)
	{
		// Takes the text after the last underscore, e.g. "blusher_3" gives "3" and the path
		// "Level1/blusher/blusher_3.png"; with no underscore, LastIndexOf returns -1 and the whole
		// name is used.
		string id = go.name.Substring (go.name.LastIndexOf ("_") + 1);
		string path = "Level1/blusher/blusher_"+ id+".png";
		StartCoroutine(LoadSpriteAndReplace (path, this.blusher));

		GamePageManager.gamePageInstance.SetSounds (new string[]{ "lv1/perfect", "lv1/amazing", "lv1/stunning"});
		GamePageManager.gamePageInstance.PlayRandomSound ();
	}


	//卸妆
	public void CleanComplete(ScribbleCleanTool tool)
	{
		if (!MakeupPageManager.Instance.STEP_3) {
			tool.painterCanvas [0].ShowScribbleComplete ();
			AudioManager.Instance.PlaySoundEffect ("lv1/howlong");
			MakeupPageManager.Instance.STEP_3 = true;
			MakeupPageManager.Instance.CheckLevelComplete (true);

			MakeupPageManager.Instance.quanpingParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/magic");

		}
	}

	/// <summary>
	/// Hides the open-eye objects and shows CloseEye for 0.1 seconds, then restores them for 3
	/// seconds, repeating until the coroutine stops.
	/// </summary>
	IEnumerator EyeCloseControl()
	{
		while (true) {
			foreach(GameObject o in CloseEyeHideObj)
			{
				o.SetActive (false);
			}
			CloseEye.gameObject.SetActive (true);
			yield return new WaitForSeconds (0.1f);
			foreach(GameObject o in CloseEyeHideObj)
			{
				o.SetActive (true);
			}
			CloseEye.gameObject.SetActive (false);

			yield return new WaitForSeconds (3);
		}
	}


	/// <summary>
	/// Counts stains fully wiped away; the step is awarded when this reaches two.
	/// </summary>
	int tool3Count = 0;
	public void OnCleanHover(CollisionTriggerTool tool)
	{
		// Each hover tick lowers the stain's alpha by 0.015, so from an alpha of 1 it takes about
		// 60 ticks to drop below 0.1 and be destroyed.
		SpriteRenderer s = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color c = s.color;
		c.a -= 0.015f;
		s.color = c;

		if (c.a < 0.1f) {
			MakeupPageManager.Instance.quanpingsmallParticle.transform.position = s.transform.position;
			MakeupPageManager.Instance.quanpingsmallParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny");

			GameObject.Destroy (s.gameObject);
			tool3Count++;
			// Fires only at exactly two; the particle and magic sound play even if CleanComplete
			// already set STEP_3, and later stains never retrigger this.
			if (tool3Count == 2) {
				if (!MakeupPageManager.Instance.STEP_3) {
					MakeupPageManager.Instance.STEP_3 = true;
					AudioManager.Instance.PlaySoundEffect ("lv1/howlong");
					MakeupPageManager.Instance.CheckLevelComplete (true);
				}
				MakeupPageManager.Instance.quanpingParticle.Play ();
				AudioManager.Instance.PlaySoundEffect ("UI/magic");

			}

		}
	}


}
