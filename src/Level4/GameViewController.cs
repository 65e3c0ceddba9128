/*
 * Runs the slime play screen for level 4. Awake reads the chosen shape and interaction from
 * RoleManager, picks the slime variant, disables the spring joints, starts that interaction's
 * music and picks a background; for Rollup and Needle it hides the main armature in favour of
 * their own armatures. StartGame, called by the page manager after preloading, shows the slime and
 * wires up the handler for the current interaction, which routes touches through
 * SpriteLayerInputManager's messageReceiver and shows hints. Each handler reports finished actions
 * to OnProcessSlime, which shows the next-step button leading to an interaction-choice popup.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

namespace Level4 {
	public class GameViewController : BaseGameViewController {
		/// <summary>
		/// Shown by ShowStretchHand once both hands have arrived, and hidden when either hand's
		/// drag ends.
		/// </summary>
		public GameObject handIndicator;
		/// <summary>
		/// Shown while waiting for the first click or jiggle, and hidden as soon as the player
		/// acts.
		/// </summary>
		public GameObject rollIndicator;

		/// <summary>
		/// hitParticle1 is played by SlimeBubbleClick on each accepted press; hitParticle4 is
		/// played by OnJiggle and by the end of a stretch drag.
		/// </summary>
		public ParticleSystem hitParticle1;
		public ParticleSystem hitParticle2;
		public ParticleSystem hitParticle3;
		public ParticleSystem hitParticle4;
		public ParticleSystem hitParticle5;
		public ParticleSystem hitParticle6;
		public ParticleSystem hitParticle7;


		[Space]
		public DisplayGameObjects slimeShapes;

		[Space]
		public SlimeClick slimeInteraction1Click;

		[Space][Header("动态获取")]
		public SpriteDrag slimeInteraction2Jiggle;

		[Space]
		public SlimeRollup slimeInteraction3Rollup;
		[HideInInspector]
		public SlimeSquish slimeInteraction3Squish;

		[Space]
		public SlimeLolipopClick slimeInteraction5LolipopClick;
		[HideInInspector]
		public SlimePress slimeInteraction4Press;

		[Space]
		public SlimeHand slimeInteraction5StretchLeftHand;
		public SlimeHand slimeInteraction5StretchRightHand;

		[Space]
		public SlimeNeedleClick slimeInteraction6NeedleClick;

		[Space]
		public SlimeBubbleClick slimeInteraction7BubbleClick;

		[Space]
		public SlimeSticky slimeInteraction6Sticky;

		[Space]
		public SlimeSlice slimeInteraction7Slice;

		/// <summary>
		/// currentColorIndex is RoleManager's shape index. realColorIndex shifts it by interaction:
		/// Jiggle1 adds 0, Lolipop5 adds 16 and every other interaction adds 8. For example, shape
		/// 3 with Needle6 gives 11.
		/// </summary>
		public int currentColorIndex;
		public int realColorIndex;

		// Use this for initialization
		void Awake ()
		{
			
			currentColorIndex = RoleManager.Instance.currentShapeIndex;
			if(RoleManager.Instance.currentInteraction== RoleManager.SlimeInteraction.Jiggle1)
			{
				realColorIndex = currentColorIndex;
			}
			else if(RoleManager.Instance.currentInteraction==RoleManager.SlimeInteraction.Lolipop5)
			{
				realColorIndex = currentColorIndex+16;
			}
			else
			{
				realColorIndex = currentColorIndex+8;
			}
			// realColorIndex is used as a child index under the "slime" slot, so it must be below
			// that slot's child count.
			ChangeSlime(realColorIndex);
			GameUIController.SetupTransform<SlimeHand>(slimeInteraction5StretchLeftHand,false);
			GameUIController.SetupTransform<SlimeHand>(slimeInteraction5StretchRightHand,false);

			//加载关节
			workJoints = new List<SpringJoint2D>();
			// Every SpringJoint2D under "root" starts disabled; ShowStretchHand turns them back
			// on.
			foreach(var joint in mainArmature.transform.Find("root").GetComponentsInChildren<SpringJoint2D>())
			{
				workJoints.Add(joint);
				joint.enabled=false;
			}

			//play music
			string musicName = "bgm_a"+((int)RoleManager.Instance.currentInteraction).ToString();
			Debug.Log(musicName);
			AudioManager.Instance.PlayBgMusic(musicName,true);

			//change bg
			int bgIndex =(currentColorIndex%7==0)?1:0;
			bg.GetComponent<DisplaySpriteFrames>().displayIndex=bgIndex;

			//setup rollup
			if(RoleManager.Instance.currentInteraction==RoleManager.SlimeInteraction.Rollup3)
			{
				//setup slimeArmature
				mainArmature.gameObject.SetActive(false);
				slimeInteraction3Rollup.slimeArmature.transform.localScale = Vector3.one*1;
				foreach(var slot in slimeInteraction3Rollup.slimeArmature.slots)
				{
					// A slot changes its display only if it has more children than the shape
					// index, which keeps the index in range. Slots with fewer children keep their
					// current display.
					if(slot.transform.childCount>RoleManager.Instance.currentShapeIndex)
					{
						slot.displayIndex = RoleManager.Instance.currentShapeIndex;
					}
				}
			}

			//setup needle
			if(RoleManager.Instance.currentInteraction==RoleManager.SlimeInteraction.Needle6)
			{
				//setup slimeArmature
				mainArmature.gameObject.SetActive(false);
				// The needle armature is shown at scale 1.41, while the rollup armature uses scale
				// 1.
				slimeInteraction6NeedleClick.slimeArmature.transform.localScale = Vector3.one*1.41f;
				foreach(var slot in slimeInteraction6NeedleClick.slimeArmature.slots)
				{
					if(slot.transform.childCount>RoleManager.Instance.currentShapeIndex)
					{
						slot.displayIndex = RoleManager.Instance.currentShapeIndex;
					}
				}
			}
		}

		private void ChangeSlime(int index)
		{
			Debug.Log("ChangeSlime: "+index);
			// The child's name at this index becomes the sprite mesh set on "z". Lolipop5 with
			// shape 0 needs at least 17 children, otherwise GetChild throws.
			var shape = mainArmature.GetSlot("slime").transform.GetChild(index).name;
			Debug.Log(shape);
			mainArmature.ChangeSpriteMesh("z",shape);
		}

		protected override void Start ()
		{
			base.Start();
		}
			
		/// <summary>
		/// Chooses the shape display and then the handler for the interaction. An interaction not
		/// listed in the switch gets no handler, so OnProcessSlime is never reached.
		/// </summary>
		void SetupSlimeInteraction()
		{
			//display slime
			slimeShapes.displayIndex = realColorIndex;

			//setup interject handle
			switch(RoleManager.Instance.currentInteraction)
			{
			case RoleManager.SlimeInteraction.Jiggle1:
				ShowJiggleHand();
				break;
			case RoleManager.SlimeInteraction.Click2:
				ShowClickHand();
				break;
			case RoleManager.SlimeInteraction.Rollup3:
				ShowRollupHand();
				break;
			case RoleManager.SlimeInteraction.Slice4:
				ShowSliceHand();
				break;
			case RoleManager.SlimeInteraction.Lolipop5:
				ShowLolipopHand();
				break;
			case RoleManager.SlimeInteraction.Needle6:
				ShowNeedleHand();
				break;
			case RoleManager.SlimeInteraction.Bubble7:
				ShowBubbleHand();
				break;
			}
		}


		//点击泡泡史莱姆
		void ShowClickHand()
		{
			// Touches go to the click component. The hand slides 7.68 units left over 0.5 seconds,
			// and only when the slide completes are touches enabled, so presses during the slide
			// are ignored.
			GetComponent<SpriteLayerInputManager>().messageReceiver = slimeInteraction1Click.gameObject;
			slimeInteraction1Click.clickHand.DOLocalMoveX(-7.68f,0.5f).SetRelative().OnComplete(()=> {
				slimeInteraction1Click.UpdateOriginalPosition();
				slimeInteraction1Click.touchEnable = true;

				rollIndicator.gameObject.SetActive(true);
			});

			// Every click hides the indicator and counts as one action.
			slimeInteraction1Click.OnClick += () => {
				rollIndicator.gameObject.SetActive(false);
				OnProcessSlime();
			};

		}

		//Slide
		void ShowJiggleHand()
		{
			// Disables and unhooks the previous drag target, so repeated calls neither stack
			// handlers nor leave an old shape draggable.
			if(slimeInteraction2Jiggle!=null)
			{
				slimeInteraction2Jiggle.enabled = false;
				slimeInteraction2Jiggle.OnPrevBeginDragAction -= OnJiggle;
			}
			rollIndicator.gameObject.SetActive(true);
			// Takes the child at displayIndex, which SetupSlimeInteraction set to realColorIndex.
			var target = slimeShapes.transform.GetChild(slimeShapes.displayIndex);
			slimeInteraction2Jiggle = target.GetComponent<SpriteDrag>();
			slimeInteraction2Jiggle.enabled = true;


			slimeInteraction2Jiggle.OnPrevBeginDragAction+= OnJiggle;
			slimeInteraction2Jiggle.backDuring = 0.3f;
			//启用节点位置
			List<DistanceJoint2D> disJoints = new List<DistanceJoint2D>();
			foreach(Transform childJoint in mainArmature.transform.Find("root"))
			{
				// Each direct child of "root" whose name contains "_center" must carry a
				// DistanceJoint2D. These joints are tied to the target body with zero distance and
				// start disabled.
				if(childJoint.name.Contains("_center"))
				{
					var disJoint = childJoint.GetComponent<DistanceJoint2D>();
					disJoint.connectedBody = target.GetComponent<Rigidbody2D>();
					disJoint.distance = 0;
					disJoint.enabled = false;
					disJoint.connectedAnchor = disJoint.transform.position-target.position;//equal zero
					disJoints.Add(disJoint);
				}
			}
			//给放手的Slider时间结算位置
			StartCoroutine(DelayCallBack(0.01f,()=>{

				// All the collected joints are enabled together after the 0.01-second delay.
				foreach(var joint in disJoints)
				{
					joint.enabled=true;
				}
			}));


		}

		/// <summary>
		/// Runs before each drag begins. Every drag plays the sound and particles, restarts the
		/// punch and counts as one action.
		/// </summary>
		void OnJiggle(SpriteDrag drag)
		{
			AudioManager.Instance.PlaySoundEffect("press1");
			LevelPageManager.Instance.PlayQuanpingsmallParticleAt(drag,true);
			hitParticle4.Play ();

			// DOKill(true) completes any running tween on the transform first, so a new punch
			// starts from the finished scale instead of stacking.
			mainArmature.transform.DOKill (true);
			// The punch offset is random: x within ±0.5 and y within ±0.3. Duration is 0.5 to 0.8
			// seconds and vibrato is an integer from 0 to 2, because the integer Random.Range
			// excludes its maximum.
			var scaleA = new Vector3(UnityEngine.Random.Range(-0.5f,0.5f),UnityEngine.Random.Range(-0.3f,0.3f),0);
			mainArmature.transform.DOPunchScale(scaleA,UnityEngine.Random.Range(0.5f,0.8f),UnityEngine.Random.Range(0,3),1f);
		
			rollIndicator.gameObject.SetActive(false);
			OnProcessSlime();
		}

		//Slide
		void ShowRollupHand()
		{
			mainArmature.gameObject.SetActive(false);
			slimeInteraction3Rollup.slimeArmature.transform.localScale = Vector3.one*1;

			GetComponent<SpriteLayerInputManager>().messageReceiver = slimeInteraction3Rollup.gameObject;
			slimeInteraction3Rollup.touchEnable = true;
			LevelPageManager.Instance.uiController.ShowHandClickTip(slimeShapes.transform.position);
			LevelPageManager.Instance.uiController.handClickTip.Find("circle").gameObject.SetActive(true);

			// The roll start disables touch so a roll cannot restart mid-roll. The roll end
			// re-enables it, clears the hint and counts one action.
			slimeInteraction3Rollup.OnRollStart += () => {
				AudioManager.Instance.PlaySoundEffect("roll");
				slimeInteraction3Rollup.touchEnable = false;
			};

			slimeInteraction3Rollup.OnRollEnd += () => {
				slimeInteraction3Rollup.touchEnable = true;
				LevelPageManager.Instance.uiController.HideHandClickTip();
				LevelPageManager.Instance.uiController.handClickTip.Find("circle").gameObject.SetActive(false);
				OnProcessSlime();
			};

		}

		//SlideAndClick
		void ShowLolipopHand()
		{
			// Lolipop keeps the main armature visible; Awake hides it only for Rollup and Needle.
			mainArmature.gameObject.SetActive(true);

			GetComponent<SpriteLayerInputManager>().messageReceiver = slimeInteraction5LolipopClick.gameObject;
			slimeInteraction5LolipopClick.touchEnable = true;
			LevelPageManager.Instance.uiController.ShowHandClickTip(slimeShapes.transform.position);

			slimeInteraction5LolipopClick.OnClick += () => {
				LevelPageManager.Instance.uiController.HideHandClickTip();
				OnProcessSlime();
			};

		}

		/// <summary>
		/// Blocks input while both hands animate in. Only the right hand's completion callback
		/// records both positions, enables the spring joints, shows the indicator and lifts the
		/// block.
		/// </summary>
		void ShowStretchHand()
		{

			BlockLayer.Show("BlockLayer2");
			GameUIController.ShowTransform(slimeInteraction5StretchLeftHand,null,true);
			GameUIController.ShowTransform(slimeInteraction5StretchRightHand,() => {
				slimeInteraction5StretchLeftHand.UpdateOriginalPosition();
				slimeInteraction5StretchRightHand.UpdateOriginalPosition();
				foreach(var joint in workJoints)
				{
					Debug.Log(joint.name);
					joint.enabled=true;
				}
				handIndicator.gameObject.SetActive(true);
				BlockLayer.Remove();
			},true);

			// One action is shared by both hands. Its punch uses x and y within ±0.3, a duration
			// of 0.7 to 1.2 seconds and a vibrato of 1 or 2.
			Action DragBeginAction = () => {
				mainArmature.transform.DOKill (true);
				var scaleA = new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),UnityEngine.Random.Range(-0.3f,0.3f),0);
				mainArmature.transform.DOPunchScale(scaleA,UnityEngine.Random.Range(0.7f,1.2f),UnityEngine.Random.Range(1,3),1f);
			};
			slimeInteraction5StretchLeftHand.OnDragBegin += DragBeginAction;
			slimeInteraction5StretchRightHand.OnDragBegin += DragBeginAction;

			Action DragEndAction =  () => {
				handIndicator.gameObject.SetActive(false);
				hitParticle4.Play ();
				OnProcessSlime();
			};
			slimeInteraction5StretchLeftHand.OnDragEnd += DragEndAction;
			slimeInteraction5StretchRightHand.OnDragEnd += DragEndAction;
			// Turns off the circle colliders under "root" and hides the slime shapes.
			foreach(var child in mainArmature.transform.Find("root").GetComponentsInChildren<CircleCollider2D>())
			{
				child.enabled = false;
			}
			slimeShapes.gameObject.SetActive(false);



		}

		void ShowNeedleHand()
		{
			// A click turns touch off. Touch comes back, and the action is counted, only when the
			// needle animation finishes, so pokes cannot overlap.
			GetComponent<SpriteLayerInputManager>().messageReceiver = slimeInteraction6NeedleClick.gameObject;
			slimeInteraction6NeedleClick.touchEnable = true;
			LevelPageManager.Instance.uiController.ShowHandClickTip(slimeShapes.transform.position);
			slimeInteraction6NeedleClick.OnClick += () => {
				slimeInteraction6NeedleClick.touchEnable = false;
				LevelPageManager.Instance.uiController.HideHandClickTip();
			};

			slimeInteraction6NeedleClick.OnSlimeAnimationStart += () => {

			};

			slimeInteraction6NeedleClick.OnSlimeAnimationDone += () => {
				slimeInteraction6NeedleClick.touchEnable = true;
				OnProcessSlime();
			};
		}

		void ShowBubbleHand()
		{
			// Works like the needle flow, but also toggles the hint's circle and plays a particle
			// at the bubble when the animation is done.
			GetComponent<SpriteLayerInputManager>().messageReceiver = slimeInteraction7BubbleClick.gameObject;
			slimeInteraction7BubbleClick.touchEnable = true;
			LevelPageManager.Instance.uiController.ShowHandClickTip(slimeShapes.transform.position);
			LevelPageManager.Instance.uiController.handClickTip.Find("circle").gameObject.SetActive(true);
			slimeInteraction7BubbleClick.OnClick += () => {
				slimeInteraction7BubbleClick.touchEnable = false;
				LevelPageManager.Instance.uiController.handClickTip.Find("circle").gameObject.SetActive(false);
				LevelPageManager.Instance.uiController.HideHandClickTip();
			};

			slimeInteraction7BubbleClick.OnSlimeAnimationStart += () => {

			};

			slimeInteraction7BubbleClick.OnSlimeAnimationDone += () => {
				LevelPageManager.Instance.PlayQuanpingsmallParticleAt(slimeInteraction7BubbleClick,false);
				slimeInteraction7BubbleClick.touchEnable = true;
				OnProcessSlime();
			};
		}

		void ShowSliceHand()
		{
			// Every press counts as an action, and touch stays enabled throughout.
			GetComponent<SpriteLayerInputManager>().messageReceiver = slimeInteraction7Slice.gameObject;
			slimeInteraction7Slice.touchEnable = true;
			LevelPageManager.Instance.uiController.ShowHandClickTip(slimeShapes.transform.position);
			slimeInteraction7Slice.OnPress += () => {
				LevelPageManager.Instance.uiController.HideHandClickTip();
				OnProcessSlime();
			};
		}

		List<SpringJoint2D> workJoints;
		/// <summary>
		/// With a threshold of 1, the first action shows the next-step button. Later actions push
		/// processCount past 1, so the == test never matches again and the button is shown once per
		/// instance.
		/// </summary>
		const int CheckDoneProcessCount = 1;
		int processCount;


		void OnProcessSlime()
		{
			if(++processCount== CheckDoneProcessCount)
			{
				LevelPageManager.Instance.uiController.ShowNextStepBtn(() => {
					LevelPageManager.Instance.uiController.HideHandClickTip();
					UnlockManager.instance.SaveLvCompleteCount();

					// Shape index 7 opens the rainbow popup; every other shape opens the fluffy
					// one.
					if(RoleManager.Instance.currentShapeIndex==7)
					{
						LevelPageManager.Instance.uiController.ShowSecondPopup<ChooseSlimeInteractionPopupConrtoller>("SlimeInteractionRainbowChoosePopup",transform);
					}
					else
					{
						LevelPageManager.Instance.uiController.ShowSecondPopup<ChooseSlimeInteractionPopupConrtoller>("SlimeInteractionFluffyChoosePopup",transform);
					}
				});
			}
			// A random sound plays on every action, including those after the threshold.
			LevelPageManager.Instance.PlayRandomSoundImmediately();
		}

		public void StartGame()
		{
			// Called by LevelPageManager once preloading is done, after the UI has started
			// showing.
			SetupSlimeInteraction();
		}

		/// <summary>
		/// The override is empty and makes no base call, so no base behaviour runs here.
		/// </summary>
		protected override void OnAllToolsDone ()
		{
		}

		protected override void OnGameDone ()
		{
			base.OnGameDone ();
		}
	}

}
