/*
 * Runs a slime-making level as a fixed chain of drag tools. Each completion handler hides the
 * finished tool and shows the next one: glue, water, a first stir, activator and a second stir,
 * then a slide to a second view. There, slime is dropped into small bowls, colours are poured in
 * and each bowl is tapped. Next, coloured slime is poured into a box, and the lid and box contents
 * are tapped until OnAllToolsDone opens a popup. State shared across steps lives in fields: the
 * pourWaveMat wave parameters, the stir spoon display with its wind-down tween, and pourDoneCount,
 * which counts bowls up and then down.
 */
using UnityEngine;
using System.Collections;
using System;
using GameUtils;
using DG.Tweening;
using Bone2D;
using System.Collections.Generic;

namespace Level3
{
	public class GameViewController : BaseGameViewController {

		public Transform firstView;
		public Transform secondView;

		public Transform smallBowlsParent;
		
		/// <summary>
		/// One shared material is assigned to each poured-into display, so every _Amplitude/_Speed
		/// change reaches all those renderers at once. The values used are 0.0005/7.5 while
		/// waiting, 0.004/20 while pouring or stirring, and 0.002 then 0.001 after a pour.
		/// </summary>
		public Material pourWaveMat;

		public ParticleSystem hitParticle;
		public ParticleSystem hit2Particle;

		/// <summary>
		/// Each child of these parents is expected to carry a ParticleSystem; PlayRandomHitParticle
		/// picks one child at random.
		/// </summary>
		public Transform randomBoxHitParticleParent;
		public Transform randomSmallbowlHitParticleParent;

		Transform bigBowlWhite;
		
		/// <summary>
		/// Winds the mixing animator's speed down to 0 after stirring stops. It is null whenever no
		/// wind-down is running, which StopStir checks so it never starts a second one.
		/// </summary>
		Tween endStirTween;
		/// <summary>
		/// DisplaySpriteFrames of the spoon in use: index 1 marks an active stir session and 0 an
		/// idle one. It is cached on the first stir hover and cleared after the activator pour, so
		/// the second spoon's own display is fetched.
		/// </summary>
		DisplaySpriteFrames stirSpoonDisplay;
		
		Transform bigBowl;
		Transform boxArmatureTransform;

		/// <summary>
		/// Raised once per colour pour whose tool finishes hiding, then lowered once per small bowl
		/// tapped to completion, so it returns to 0 when every poured bowl is done.
		/// </summary>
		int pourDoneCount;

		/// <summary>
		/// Box slots filled by the colour slime tool, collected so OnBoxLidClick can clear all of
		/// them together when the lid opens.
		/// </summary>
		List<Slot> colorSlots = new List<Slot>();

		void Awake() {
			StartCoroutine(SetupTransform());
		}
		
		IEnumerator SetupTransform() {
			// Waits until the end of the first frame before preparing mainArmature for its
			// jump-in.
			yield return new WaitForEndOfFrame();
			SetupJumpTransform(mainArmature, false);
		}
		
		protected override void Start () {
			base.Start();
		}

		void SetupTools() {
			// Parallel to targetNames: the tool at index i pairs with the target at index i, so
			// both arrays must keep the same length (13) and order. All six pour colour tools
			// share one target name.
			string[] toolNames = new string[]{
				"ClearGlueTool",
				"WaterTool",
				"StirSpoon1Tool",
				"ActivatorTool",
				"StirSpoon2Tool",
				"SmallSlimeTool",
				"1PourColorTool",
				"2PourColorTool",
				"3PourColorTool",
				"4PourColorTool",
				"5PourColorTool",
				"6PourColorTool",
				"ColorSlimeTool"
			};
			
			string[] targetNames = new string[]{
				"GlueTarget",
				"WaterTarget",
				"Mix1Target",
				"ActivatorTarget",
				"Mix2Target",
				"SmallSlimeTarget",
				"PourColorTarget",
				"PourColorTarget",
				"PourColorTarget",
				"PourColorTarget",
				"PourColorTarget",
				"PourColorTarget",
				"BoxClickTarget"
			};
			
			SetupCollisionTriggerToolTarget(toolNames, targetNames);
		}

		public void StartGame () {
			RoleManager.Instance.currentShapeIndex = 7;
			foreach (Transform t in smallBowlsParent) {
				SetupJumpTransform(t, false);
			}
			// Tools are registered and the main bowl jumps in after 0.5 s. The first tool appears
			// at 1 s, with BlockLayer up until its jump completes, and then gets the hand tip.
			StartCoroutine(DelayCallBack(0.5f, delegate {
				SetupTools();
				ShowJumpTransform(mainArmature, null, false);
				AudioManager.Instance.PlaySoundEffect("bowl_in");
			}));
			StartCoroutine(DelayCallBack(1f, delegate {
				BlockLayer.Show();
				string nextToolName = "ClearGlueTool";
				ShowJumpTransform(allToolsDic[nextToolName], ()=> {
					BlockLayer.Remove();
					LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
				});
				AudioManager.Instance.PlaySoundEffect("Vo/4");
			}));

			// The mix animation starts at speed 0, so it holds its first frame. The stir hovers
			// set speed 1 while stirring, and StopStir's tween brings it back to 0.
			mainArmature.animator.Play("2_mix");
			mainArmature.animator.speed = 0f;
		}

		/// <summary>
		/// Called when a tool starts being used; only the stir spoons and the small slime tool
		/// react.
		/// </summary>
		void OnToolsStart (CollisionTriggerTool tool) {
			if (tool.name == "ClearGlueTool") {

			} else if (tool.name.Contains("StirSpoon")) {
				// The indicator is keyed by the tool name, which the stir hovers reuse when they
				// report progress.
				Messenger.DispatchEvent("event_show_progress_indicator", tool.name);
			} else if (tool.name == "SmallSlimeTool") {
				// The white slime transform is looked up once on first use and then kept.
				if (bigBowlWhite == null) {
					bigBowlWhite = secondView.Find("PourBowl/white");
				}
				if (bigBowlWhite) {
					// Sizes the white slime from targetColliderCount and its gap to
					// totalColliderCount. For example, with 2 of 6 the scale is 2*0.1+0.3 = 0.5
					// and local Y is -(6-2)*0.12-0.1 = -0.58.
					bigBowlWhite.DOScale(Vector3.one * ((tool.targetColliderCount * 0.1f + 0.3f)), 0.5f);
					bigBowlWhite.DOLocalMoveY(-(tool.totalColliderCount - tool.targetColliderCount) * 0.12f - 0.1f, 0.5f);
				}
			}
		}

		void OnToolsEnd (CollisionTriggerTool tool) {
			Armature toolArmature = tool.GetComponentInChildren<Armature>();
			if (tool.name == "ClearGlueTool") {
				toolArmature.PlayAnimation("1_standby");
			} else if (tool.name.Contains("StirSpoon")) {
				StopStir(true);
			} else if (tool.name == "SmallSlimeTool") {
				if (bigBowlWhite) {
					// For the same counts this settles 0.1 larger and 0.18 higher than
					// OnToolsStart: with 2 of 6 the scale is 0.6 and Y is -0.48+0.08 = -0.40.
					bigBowlWhite.DOScale(Vector3.one * ((tool.targetColliderCount * 0.1f + 0.4f)), 0.5f);
					bigBowlWhite.DOLocalMoveY(-(tool.totalColliderCount - tool.targetColliderCount) * 0.12f + 0.08f, 0.5f);
				}
			}
		}

		void StopStir (bool end) {
			// The whole session teardown runs only while the spoon shows index 1, so repeated
			// hover-outs after the first do nothing but the scale reset at the end.
			if (stirSpoonDisplay && stirSpoonDisplay.displayIndex == 1) {
				AudioManager.Instance.StopMusicByPath("stir");
				mainArmature.GetComponentInChildren<ParticleSystem>().Stop();
				stirSpoonDisplay.displayIndex = 0;
				pourWaveMat.SetFloat("_Speed", 7.5f);
				// The null check keeps a second wind-down from stacking on a running one;
				// OnComplete clears the field so the next session can start its own.
				if (endStirTween == null) {
					// Tweens animator speed from its current value to 0 over 3 s, so the mix
					// animation slows to a stop instead of freezing at once.
					endStirTween = DOTween.To(()=> {
						return mainArmature.animator.speed;
					}, speed=> {
						mainArmature.animator.speed = speed;
					}, 0f, 3f).OnComplete(() => {
						endStirTween = null;
					});
					pourWaveMat.DOFloat(0.001f, "_Amplitude", 2f).SetEase(Ease.Linear);
				}
				// end is true from OnToolsEnd and from a finished stir. Hover-out passes false, so
				// the progress indicator stays up while the player can return to the bowl.
				if (end) {
					Messenger.DispatchEvent("event_hide_progress_indicator");
				}
			}
			// Undoes the 1.1x zoom applied when stirring began; this runs even when no session was
			// active.
			bg.DOScale(Vector3.one, 0.5f);
			mainArmature.transform.DOScale(Vector3.one, 0.7f);
		}

		/// <summary>
		/// Builds a pour config for the glue bottle and hands it to HandleMoveToTargetAndPour. Its
		/// start and done callbacks animate the bottle armature and the wave material, then chain
		/// to the water tool.
		/// </summary>
		public void OnToolClearGlueHover(CollisionTriggerTool tool) {
			Transform currentTarget = tool.currentCollider.transform;
			// The target slot's display switches to the shared wave material, so the later
			// _Amplitude and _Speed changes ripple the poured liquid.
			SpriteRenderer sr = currentTarget.GetComponentInParent<Slot>().currentDisplay.GetComponent<SpriteRenderer>();
			if (sr) {
				sr.material = pourWaveMat;
			}
			pourWaveMat.SetFloat("_Amplitude", 0.0005f);
			pourWaveMat.SetFloat("_Speed", 7.5f);
			Armature toolArmature = tool.GetComponentInChildren<Armature>();
			toolArmature.PlayAnimation("2_open");
			CommonToolLogicManager.PourHandleConfig pourConfig = new CommonToolLogicManager.PourHandleConfig();
			pourConfig.handleMoveOffset = new Vector3(1.5f, 0.5f, 0);
			pourConfig.startOffset = new Vector2(0.3f, 0.1f);
			pourConfig.endOffset = new Vector2(0.3f, 0.5f);

			pourConfig.fadeSlot = currentTarget.GetComponentInParent<Slot>();
			pourConfig.horizontalMoveLoopCount = 8;
			pourConfig.pourAnimTime = 5;

			pourConfig.enableScaleSlot = true;
			pourConfig.slotStartPosition = new Vector2(-0.05f, -0.13f);
			pourConfig.slotStartScale = new Vector2(0.9f, 0.32f);

			pourConfig.pourLoopSoundName = "add_glue";

			pourConfig.pourStartCallBack += delegate {
				toolArmature.PlayAnimation("3_pour");
				pourWaveMat.SetFloat("_Amplitude", 0.004f);
				pourWaveMat.SetFloat("_Speed", 20);
			};
			pourConfig.pourDoneCallBack +=delegate {
				toolArmature.PlayAnimation("4_close");
				pourWaveMat.SetFloat("_Amplitude", 0.002f);
				pourWaveMat.SetFloat("_Speed", 7.5f);
				// After the pour, the wave calms in two steps (0.002 now, 0.001 after 0.3 s)
				// before the tool hides and the water tool jumps in.
				StartCoroutine(DelayCallBack(0.3f, delegate {
					pourWaveMat.SetFloat("_Amplitude", 0.001f);
					LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
					LevelPageManager.Instance.PlayRandomSoundImmediately();
					PlayScaleUpAndDownAnimation(mainArmature.transform);
					HideTransform(tool, ()=> {
						string nextToolName = "WaterTool";
						ShowJumpTransform(allToolsDic[nextToolName], ()=> {
							LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
						});
					},true);
				}));
			};
			CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, pourConfig);
		}

		/// <summary>
		/// Same pour pattern as the glue, but the jug tilts 56 degrees without side-to-side motion
		/// and plays a one-shot pour sound.
		/// </summary>
		public void OnToolWaterHover(CollisionTriggerTool tool) {
			Transform currentTarget = tool.currentCollider.transform;
			SpriteRenderer sr = currentTarget.GetComponentInParent<Slot>().currentDisplay.GetComponent<SpriteRenderer>();
			if (sr) {
				sr.material = pourWaveMat;
			}
			pourWaveMat.SetFloat("_Amplitude", 0.0005f);
			pourWaveMat.SetFloat("_Speed", 7.5f);
			CommonToolLogicManager.PourHandleConfig pourConfig = new CommonToolLogicManager.PourHandleConfig();
			pourConfig.handleMoveOffset = new Vector3(1, 1, 0);
			pourConfig.startOffset = new Vector2(1.5f, 0.3f);
			pourConfig.endOffset = new Vector2(-1.5f, 1.5f);
			pourConfig.fadeSlot = currentTarget.GetComponentInParent<Slot>();

			pourConfig.enableHorizontalMove = false;
			pourConfig.pourRotation = 56f;
			pourConfig.pourAnimTime = 5;
			pourConfig.pourSoundName = "pour_soap";
			pourConfig.pourStartCallBack += delegate {
				pourWaveMat.SetFloat("_Amplitude", 0.004f);
				pourWaveMat.SetFloat("_Speed", 20);
				// Jump display slot effect
				pourConfig.fadeSlot.currentDisplay.transform.localScale = Vector3.zero;
				// The 5 s grow matches pourAnimTime, so the water rises for exactly as long as the
				// pour lasts.
				pourConfig.fadeSlot.currentDisplay.transform.DOScale(Vector3.one, 5f);
			};
			pourConfig.pourDoneCallBack += delegate {
				pourWaveMat.SetFloat("_Amplitude", 0.002f);
				pourWaveMat.SetFloat("_Speed", 7.5f);
				LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
				LevelPageManager.Instance.PlayRandomSoundImmediately();
				PlayScaleUpAndDownAnimation(mainArmature.transform);
				StartCoroutine(DelayCallBack(0.3f, delegate {
					pourWaveMat.SetFloat("_Amplitude", 0.001f);
					HideTransform(tool, ()=> {
						AudioManager.Instance.PlaySoundEffect("Vo/7");
						string nextToolName = "StirSpoon1Tool";
						UGUIDrag nextTool = allToolsDic[nextToolName];
						ShowJumpTransform(nextTool, ()=> {
							LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(nextTool);
						});
					},true);
				}));
			};
			CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, pourConfig);
		}

		public void OnToolStirSpoon1HoverOut (CollisionTriggerTool tool) {
			// Leaving the target pauses stirring without hiding the indicator. The accumulated
			// time stays in the spoon's HandleTarget, so stirring resumes where it stopped.
			StopStir(false);
		}

		public void OnToolStirSpoon2HoverOut (CollisionTriggerTool tool) {
			StopStir(false);
		}
		
		/// <summary>
		/// Uses Time.deltaTime, so it expects a call on every frame the spoon is over the mix
		/// target, advancing the stir by elapsed time.
		/// </summary>
		public void OnToolStirSpoon1Hover (CollisionTriggerTool tool) {
			float heightScaleUnit = 0.01f;
			HandleTarget handleTarget = tool.GetComponent<HandleTarget>();
			// Added on the first hover, this HandleTarget holds the accumulated stir time in
			// userFloat and persists across hover-outs.
			if (handleTarget == null) {
				handleTarget = tool.gameObject.AddComponent<HandleTarget>();
			}
			Transform currentTarget = tool.currentCollider.transform;
			Transform arrow = currentTarget.Find("Arrow");
			if (arrow) {
				arrow.gameObject.SetActive(false);
			}
			SpriteRenderer sr = currentTarget.GetComponentInParent<Slot>().currentDisplay.GetComponent<SpriteRenderer>();
			if (sr) {
				sr.material = pourWaveMat;
			}

			if (stirSpoonDisplay == null) {
				stirSpoonDisplay = tool.GetComponentInChildren<DisplaySpriteFrames>();
			}
			// The first call of a session (display index 0) starts the stir loop, the particles
			// and a 1.1x zoom; later calls in the same session skip this.
			if (stirSpoonDisplay.displayIndex == 0) {
				stirSpoonDisplay.displayIndex = 1;
				AudioManager.Instance.PlayMusic("stir");
				mainArmature.GetComponentInChildren<ParticleSystem>().Play();
				bg.DOScale(Vector3.one * 1.1f, 0.5f);
				mainArmature.transform.DOScale(Vector3.one * 1.1f, 0.7f);
			}
			
			// Kill(true) completes a running wind-down, which sets animator speed to 0 and clears
			// the field via OnComplete. Speed is set to 1 only afterwards, so this order must
			// stay.
			if (endStirTween != null) {
				endStirTween.Kill(true);
			}
			mainArmature.animator.speed = 1f;
			pourWaveMat.SetFloat("_Amplitude", 0.004f);
			pourWaveMat.SetFloat("_Speed", 20);
			// userFloat grows by half the scaled time: one display frame per 2 s of stirring at
			// timeScale 1. With 5 children under the slot, stirring ends when userFloat reaches 4
			// (after 8 s), and progress is userFloat/4.
			handleTarget.userFloat += (Time.timeScale * Time.deltaTime / 2f);
			Slot slot = currentTarget.GetComponentInParent<Slot>();
			int displayIndex = (int)handleTarget.userFloat;
			// The slot's last child index is never shown here; reaching it ends the stir step.
			if (displayIndex < slot.transform.childCount - 1) {
				slot.displayIndex = displayIndex;
				float progress = handleTarget.userFloat / (slot.transform.childCount - 1);
				Messenger.DispatchEvent("event_set_progress_indicator_progress", tool.name, progress);
			} else {
				// Finished..
				StopStir(true);
				// Drag is disabled and the spoon is sent back; hiding it and showing the activator
				// wait for that return tween through OnTweenOverActionOnce.
				tool.SetDragEnable(false);
				tool.drager.BackPosition();
				tool.drager.OnTweenOverActionOnce += delegate {
					HideTransform(tool, ()=> {
						string nextToolName = "ActivatorTool";
						UGUIDrag nextTool = allToolsDic[nextToolName];
						ShowJumpTransform(nextTool, ()=> {
							LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(nextTool);
						});
					});
				};
				LevelPageManager.Instance.PlayRandomSoundImmediately();
				LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
				PlayScaleUpAndDownAnimation(mainArmature.transform);
				LevelPageManager.Instance.PlayRandomBigParticle();
			}
			// Runs on every call, finished or not: it passes 0.02 to HandleDisplaySlot for mix1
			// and 0.01 to HandleEraseSlot for glue_in and water, so the bowl contents shift in
			// step with stir time.
			CommonToolLogicManager.Instance.HandleDisplaySlot(mainArmature.GetSlot("mix1"), null, heightScaleUnit * 2);
			CommonToolLogicManager.Instance.HandleEraseSlot(mainArmature.GetSlot("glue_in"), null, heightScaleUnit);
			CommonToolLogicManager.Instance.HandleEraseSlot(mainArmature.GetSlot("water"), null, heightScaleUnit);
		}
		
		/// <summary>
		/// Uses the same per-frame stir accounting as the first spoon, with its own HandleTarget.
		/// Finishing this one swaps mix2 for slime and leads to the second view.
		/// </summary>
		public void OnToolStirSpoon2Hover (CollisionTriggerTool tool) {
			float heightScaleUnit = 0.01f;
			HandleTarget handleTarget = tool.GetComponent<HandleTarget>();
			if (handleTarget == null) {
				handleTarget = tool.gameObject.AddComponent<HandleTarget>();
			}
			Transform currentTarget = tool.currentCollider.transform;
			Transform arrow = currentTarget.Find("Arrow");
			if (arrow) {
				arrow.gameObject.SetActive(false);
			}
			SpriteRenderer sr = currentTarget.GetComponentInParent<Slot>().currentDisplay.GetComponent<SpriteRenderer>();
			if (sr) {
				sr.material = pourWaveMat;
			}

			if (stirSpoonDisplay == null) {
				stirSpoonDisplay = tool.GetComponentInChildren<DisplaySpriteFrames>();
			}
			if (stirSpoonDisplay.displayIndex == 0) {
				stirSpoonDisplay.displayIndex = 1;
				AudioManager.Instance.PlayMusic("stir");
				mainArmature.GetComponentInChildren<ParticleSystem>().Play();
				bg.DOScale(Vector3.one * 1.1f, 0.5f);
				mainArmature.transform.DOScale(Vector3.one * 1.1f, 0.7f);
			}
			
			if (endStirTween != null) {
				endStirTween.Kill(true);
			}
			mainArmature.animator.speed = 1f;
			pourWaveMat.SetFloat("_Amplitude", 0.004f);
			pourWaveMat.SetFloat("_Speed", 20);
			handleTarget.userFloat += (Time.timeScale * Time.deltaTime / 2f);
			Slot slot = currentTarget.GetComponentInParent<Slot>();
			int displayIndex = (int)handleTarget.userFloat;
			if (displayIndex < slot.transform.childCount - 1) {
				slot.displayIndex = displayIndex;
				float progress = handleTarget.userFloat / (slot.transform.childCount - 1);
				Messenger.DispatchEvent("event_set_progress_indicator_progress", tool.name, progress);
			} else {
				// Finished..
				StopStir(true);
				tool.SetDragEnable(false);
				tool.drager.BackPosition();
				tool.drager.OnTweenOverActionOnce += delegate {
					// The hide callback is empty; the next step is driven by the slime fade below.
					HideTransform(tool, ()=> {
					});
				};

				// Mix
				CommonToolLogicManager.DOFadeSlot(mainArmature.GetSlot("mix2"), new Color(1, 1, 1, 0), 1f, Ease.OutQuad);
				// Once slime has faded fully in, effects play. After 0.5 s the view slides to the
				// second scene, with an interstitial first unless ads were removed by purchase.
				CommonToolLogicManager.DOFadeSlot(mainArmature.GetSlot("slime"), new Color(1, 1, 1, 1), 1f, Ease.OutQuad).OnComplete(()=> {
					LevelPageManager.Instance.PlayRandomSoundImmediately();
					LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
					LevelPageManager.Instance.PlayRandomBigParticle();
					PlayScaleUpAndDownAnimation(mainArmature.transform);
					StartCoroutine(DelayCallBack(0.5f, ()=> {
						SwitchToSecondView();
						if (!PluginManager.Instance.IsAdRemovedByIAP) {
							PluginManager.Instance.adsPlugin.ShowInterstitialWithLoading();
						}
					}));
				});
			}
			// On every call, feeds mix2 and erases activator_in and mix1 by the same units as the
			// first stir.
			CommonToolLogicManager.Instance.HandleDisplaySlot(mainArmature.GetSlot("mix2"), null, heightScaleUnit * 2);
			CommonToolLogicManager.Instance.HandleEraseSlot(mainArmature.GetSlot("activator_in"), null, heightScaleUnit);
			CommonToolLogicManager.Instance.HandleEraseSlot(mainArmature.GetSlot("mix1"), null, heightScaleUnit);
		}

		/// <summary>
		/// Pours the activator with the glue bottle's timing and callbacks, but a smaller handle
		/// offset; on completion it chains to the second spoon.
		/// </summary>
		public void OnToolActivatorHover (CollisionTriggerTool tool) {
			Transform currentTarget = tool.currentCollider.transform;
			SpriteRenderer sr = currentTarget.GetComponentInParent<Slot>().currentDisplay.GetComponent<SpriteRenderer>();
			if (sr) {
				sr.material = pourWaveMat;
			}
			pourWaveMat.SetFloat("_Amplitude", 0.0005f);
			pourWaveMat.SetFloat("_Speed", 7.5f);
			Armature toolArmature = tool.GetComponentInChildren<Armature>();
			toolArmature.PlayAnimation("2_open");
			CommonToolLogicManager.PourHandleConfig pourConfig = new CommonToolLogicManager.PourHandleConfig();
			pourConfig.handleMoveOffset = new Vector3(0.5f, 0.5f, 0);
			pourConfig.startOffset = new Vector2(0.3f, 0.1f);
			pourConfig.endOffset = new Vector2(0.3f, 0.5f);

			pourConfig.fadeSlot = currentTarget.GetComponentInParent<Slot>();
			pourConfig.horizontalMoveLoopCount = 8;
			pourConfig.pourAnimTime = 5;

			pourConfig.enableScaleSlot = true;
			pourConfig.slotStartPosition = new Vector2(-0.05f, -0.13f);
			pourConfig.slotStartScale = new Vector2(0.9f, 0.32f);

			pourConfig.pourLoopSoundName = "add_glue";
			pourConfig.pourStartCallBack += delegate {
				toolArmature.PlayAnimation("3_pour");
				pourWaveMat.SetFloat("_Amplitude", 0.004f);
				pourWaveMat.SetFloat("_Speed", 20);
			};
			pourConfig.pourDoneCallBack +=delegate {
				toolArmature.PlayAnimation("4_close");
				pourWaveMat.SetFloat("_Amplitude", 0.002f);
				pourWaveMat.SetFloat("_Speed", 7.5f);
				LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
				LevelPageManager.Instance.PlayRandomSoundImmediately();
				PlayScaleUpAndDownAnimation(mainArmature.transform);
				StartCoroutine(DelayCallBack(0.3f, delegate {
					pourWaveMat.SetFloat("_Amplitude", 0.001f);
					HideTransform(tool, ()=> {
						string nextToolName = "StirSpoon2Tool";
						UGUIDrag nextTool = allToolsDic[nextToolName];
						ShowJumpTransform(nextTool, ()=> {
							LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(nextTool);
						});
						// Clearing the cache makes the second spoon's hover fetch its own
						// DisplaySpriteFrames instead of reusing the first spoon's.
						stirSpoonDisplay = null;
					});
				}));
			};
			CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, pourConfig);
		}

		/// <summary>
		/// Finds the second view's big bowl and box, resets Time.timeScale to 1, and slides both
		/// views 7.68 units left (relative) over 1 s after a 0.5 s delay. It then starts the bowl
		/// sequence.
		/// </summary>
		void SwitchToSecondView () {
			bigBowl = secondView.Find("PourBowl");
			boxArmatureTransform = secondView.Find("box");
			SetupJumpTransform(boxArmatureTransform, false);
			Time.timeScale = 1;
			firstView.transform.DOLocalMoveX(-7.68f, 1f).SetRelative().SetDelay(0.5f).SetEase(Ease.Linear);
			secondView.transform.DOLocalMoveX(-7.68f, 1f).SetRelative().SetDelay(0.5f).SetEase(Ease.Linear).OnComplete(()=> {
				// Do animation
				StartCoroutine(_SecondViewStartAnimation());
			});
		}

		IEnumerator _SecondViewStartAnimation () {
			// The small bowls jump in 0.3 s apart.
			foreach (Transform bowl in smallBowlsParent) {
				ShowJumpTransform(bowl, null,true);
				yield return new WaitForSeconds(0.3f);
			}
			// Waits for the big bowl to reach x 0 before placing the small slime tool on it, so
			// the tool starts where the bowl ends up.
			yield return bigBowl.DOMoveX(0, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
			UGUIDrag smallSlimeTool = allToolsDic["SmallSlimeTool"];
			smallSlimeTool.transform.position = bigBowl.transform.position;
			// The hand tip points from the big bowl to the first small bowl.
			LevelPageManager.Instance.uiController.ShowHandTip(bigBowl.transform.position, smallBowlsParent.GetChild(0).position);
		}

		void OnToolSmallSlimeHover (CollisionTriggerTool tool) {
			
		}

		/// <summary>
		/// Each drop fills one small bowl: its display pops up from scale 0 while the slot fades to
		/// white. The callback passed to RemoveCurrentCollider hides the tool and big bowl, then
		/// after 0.5 s shows the pour colour tools.
		/// </summary>
		void OnSmallSlimeToolDropHover (CollisionTriggerTool tool) {
			Transform currentTarget = tool.currentCollider.transform;
			Transform arrow = currentTarget.Find("Arrow");
			if (arrow) {
				arrow.gameObject.SetActive(false);
			}
			Slot slot = currentTarget.GetComponentInParent<Slot>();
			slot.currentDisplay.transform.localScale = Vector3.zero;
			CommonToolLogicManager.DOFadeSlot(slot, Color.white, 0.5f, Ease.OutQuad);
			slot.currentDisplay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

			tool.RemoveCurrentCollider(()=> {
				HideTransform(tool, null, true);
				HideTransform(bigBowl, null, true);
				StartCoroutine(DelayCallBack(0.5f, ()=> {
					LevelPageManager.Instance.PlayRandomBigParticle();
					AudioManager.Instance.PlaySoundEffect("Vo/5");
					LevelPageManager.Instance.uiController.ShowPourColorTools();
				}));
			}, true);

			// The tool is sent back so it can be dragged to the next bowl.
			tool.drager.BackPosition();

			PlayJumpAnimation(slot.armature.transform, 0.3f);
			LevelPageManager.Instance.PlayRandomSound();
			PlayRandomHitParticle(randomSmallbowlHitParticleParent, slot.currentDisplay.transform.position);
		}

		void OnColorToolDropHover (CollisionTriggerTool tool) {
			// The colour tool stays where it was dropped, with auto-back and drag both off. It
			// pours upside down (180 degrees) for 1 s.
			tool.drager.releaseAutoBack = false;
			tool.SetDragEnable(false);
			Transform currentTarget = tool.currentCollider.transform;
			ParticleSystem pourParticle = tool.GetComponentInChildren<ParticleSystem>(true);
			HandleTarget handleTarget = tool.GetComponent<HandleTarget>();
			CommonToolLogicManager.PourHandleConfig pourConfig = new CommonToolLogicManager.PourHandleConfig();
			pourConfig.handleMoveOffset = new Vector3(0, 0.6f, 0);
			pourConfig.startOffset = new Vector2(0f, 0.1f);
			pourConfig.endOffset = new Vector2(0, 0.3f);
			pourConfig.enableHorizontalMove = false;
			pourConfig.pourRotation = 180f;
			pourConfig.pourAnimTime = 1;

			pourConfig.enableScaleSlot = true;

			pourConfig.pourSoundName = "add_color";
			DisplaySpriteFrames smallColorDisplay = currentTarget.GetComponentInChildren<DisplaySpriteFrames>();
			smallColorDisplay.transform.localScale = Vector3.zero;
			// Reparenting to the target's parent keeps the colour display alive when currentTarget
			// is destroyed below.
			smallColorDisplay.transform.SetParent(currentTarget.parent);
			Slot colorSlot = currentTarget.GetComponentInParent<Slot>();
			Armature colorArmature = currentTarget.GetComponentInParent<Slot>().armature;
			// The colour index stored on the tool's HandleTarget selects both the bowl slot's
			// display and the small colour display.
			int colorIndex = handleTarget.userInteger;
			colorSlot.displayIndex = colorIndex;
			smallColorDisplay.displayIndex = colorIndex;
			// Bind HandleTarget
			HandleTarget armatureHandle = colorArmature.gameObject.AddComponent<HandleTarget>();
			armatureHandle.userInteger = handleTarget.userInteger;
			pourConfig.pourStartCallBack += delegate {
				smallColorDisplay.GetComponent<SpriteRenderer>().DOFade(1, 2f).SetDelay(0.5f);
				smallColorDisplay.transform.DOScale(Vector3.one, 2f).SetDelay(0.5f);
				
				if (pourParticle) {
					pourParticle.Play();
				}
			};
			pourConfig.pourDoneCallBack += delegate {
				if (pourParticle) {
					pourParticle.Stop();
				}
				HideTransform(tool, ()=> {
					// All done
					if (++pourDoneCount == smallBowlsParent.GetComponentsInChildren<SpriteTouch>().Length) {
						StartTouchSmallBowl();
					}
				});
				PlayShakeAnimation(colorSlot.armature.transform);
				LevelPageManager.Instance.PlayRandomBigParticle();
				LevelPageManager.Instance.PlayRandomSound();
				PlayRandomHitParticle(randomSmallbowlHitParticleParent, smallColorDisplay.transform.position);
			};
			// Destroying the target's object removes this bowl's drop collider, so no further
			// colour can be dropped on it.
			GameObject.Destroy(currentTarget.gameObject);
			CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, pourConfig);
		}

		void StartTouchSmallBowl () {
			// Enables tapping on every bowl. Each bowl gets a down listener, a SpriteTouchScale, a
			// fresh HandleTarget for its tap count, and its arrow shown.
			SpriteTouch[] touchs = smallBowlsParent.GetComponentsInChildren<SpriteTouch>();
			foreach (SpriteTouch touch in touchs) {
				touch.onDown.AddListener(()=> {
					OnSmallBowlTouch(touch);
				});
				touch.gameObject.AddComponent<SpriteTouchScale>();
				touch.gameObject.AddComponent<HandleTarget>();
				Transform arrow = touch.transform.Find("Arrow");
				if (arrow) {
					arrow.gameObject.SetActive(true);
				}
			} 
			LevelPageManager.Instance.uiController.ShowHandClickTip(touchs[0].transform.position);
			Messenger.DispatchEvent<string>("event_show_progress_indicator", "SmallBowlTouch");
		}

		/// <summary>
		/// Each tap shakes the bowl display and its bowl2_white slot with random strength. It also
		/// shifts the slot colour by (0,0,0,0.3) and the touch sprite alpha by -0.3, both relative.
		/// </summary>
		void OnSmallBowlTouch (SpriteTouch touch) {
			AudioManager.Instance.PlaySoundEffect("knead");
			LevelPageManager.Instance.uiController.HideHandClickTip();
			Slot slot = touch.GetComponentInParent<Slot>();
			Transform displayTransform = slot.currentDisplay.transform;
			HandleTarget handleTarget = touch.GetComponent<HandleTarget>();
			CommonToolLogicManager.DOFadeSlot(slot, new Color(0, 0, 0, 0.3f), 0.5f, Ease.OutQuad).SetDelay(0.5f).SetRelative();
			SpriteRenderer sr = touch.GetComponent<SpriteRenderer>();
			sr.DOFade(-0.3f, 0.5f).SetDelay(0.2f).SetRelative();
			// DOKill(true) completes a running shake, so a quick retap starts from the settled
			// scale instead of stacking shakes.
			displayTransform.DOKill(true);
			displayTransform.DOShakeScale(0.5f, new Vector3(UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.2f, 0.3f), 0), 10, 90, true);

			Transform slotTransform = slot.armature.GetSlot("bowl2_white").currentDisplay.transform;
			slotTransform.DOKill(true);
			slotTransform.DOShakeScale(0.5f, new Vector3(UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.2f, 0.3f), 0), 10, 90, true);

			// The tap that brings this bowl's count to 4 finishes it. Later taps still shake the
			// bowl, but the count has passed 4, so this block does not run again.
			if (++handleTarget.userInteger == 4) {
				Transform arrow = touch.transform.Find("Arrow");
				if (arrow) {
					arrow.gameObject.SetActive(false);
				}
				hit2Particle.transform.position = touch.transform.position;
				hit2Particle.Play();
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				// Each finished bowl lowers pourDoneCount by one. At 0, the bowls hide 0.3 s
				// apart, and 2 s later the box and colour slime tool appear.
				if (--pourDoneCount == 0) {
					// Hide all and show next tool
					int index = 0;
					Armature[] armatures = smallBowlsParent.GetComponentsInChildren<Armature>();
					foreach (Armature bowl in armatures) {
						HideTransform(bowl, null, true, true).SetDelay((index++) * 0.3f);
					}
					StartCoroutine(DelayCallBack(0.3f, delegate {
						Messenger.DispatchEvent("event_hide_progress_indicator");
					}));
					LevelPageManager.Instance.PlayRandomBigParticle();
					StartCoroutine(DelayCallBack(2, delegate { 
						ShowJumpTransform(boxArmatureTransform);
						BlockLayer.Show();
						string nextToolName = "ColorSlimeTool";
						ShowJumpTransform(allToolsDic[nextToolName], ()=> {
							BlockLayer.Remove();
							LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
							AudioManager.Instance.PlaySoundEffect("Vo/10");
						}).SetDelay(0.5f);
					}));
				}
				// Counts against six bowls, with integer subtraction before the float division.
				// After the first finished bowl pourDoneCount is 5, giving (6-5)/6 ≈ 0.17; at 0
				// the value is 1.
				float progress = (6 - pourDoneCount) / 6f;
				Messenger.DispatchEvent("event_set_progress_indicator_progress", "SmallBowlTouch", progress);
				LevelPageManager.Instance.PlayRandomSound();
			}
		}

		/// <summary>
		/// Pours the tool's current colour into the matching box slot, then loads its next colour
		/// through ResetColorSlimeColor and returns for another pour. When no colour remains, the
		/// box lid fades in and becomes tappable.
		/// </summary>
		void OnToolColorSlimeHover (CollisionTriggerTool tool) {
			Transform currentTarget = tool.currentCollider.transform;
			Armature armature = tool.GetComponentInChildren<Armature>();
			Slot displaySlot = armature.GetSlot("bow2l_color");
			// The target slot name is "box_" plus the LatterPart of the display name at "_", so
			// each colour display's name must match a box slot.
			string decorationName = displaySlot.currentDisplay.name.LatterPart("_");
			string boxSlotName = "box_" + decorationName;
			Armature targetArmature = currentTarget.GetComponentInParent<Slot>().armature;
			Slot targetDisplaySlot = targetArmature.GetSlot(boxSlotName);
			// Kept so OnBoxLidClick can clear every filled slot.
			colorSlots.Add(targetDisplaySlot);
			// The two terms sum to the target display's position minus the collider's position
			// (triggerPos cancels), so the handle moves onto that slot rather than onto the
			// collider.
			Vector3 offset = (tool.drager.triggerPos.position - tool.currentCollider.transform.position);
			offset += targetDisplaySlot.currentDisplay.transform.position - tool.drager.triggerPos.position;

			CommonToolLogicManager.PourHandleConfig pourConfig = new CommonToolLogicManager.PourHandleConfig();
			pourConfig.handleMoveOffset = new Vector3(offset.x, offset.y, 0);
			pourConfig.startOffset = new Vector2(0.4f, 0.7f);
			pourConfig.endOffset = new Vector2(0.3f, 0.5f);
			pourConfig.fadeSlot = targetDisplaySlot;
			pourConfig.horizontalMoveLoopCount = 3;
			pourConfig.pourRotation = 90f;
			pourConfig.pourAnimTime = 2;
			
			pourConfig.enableScaleSlot = true;
			pourConfig.slotStartPosition = new Vector2(-0.05f, -0.13f);
			pourConfig.slotStartScale = new Vector2(0.9f, 0.32f);
			
			pourConfig.pourLoopSoundName = "add_glue";
			pourConfig.pourStartCallBack += delegate {
				// The tool's colour fades out over 2 s, matching pourAnimTime.
				CommonToolLogicManager.DOFadeSlot(displaySlot, new Color(1, 1, 1, 0), 2f, Ease.OutQuad);
			};
			pourConfig.pourDoneCallBack +=delegate {
				LevelPageManager.Instance.PlayRandomBigParticle();
				PlayScaleUpAndDownAnimation(targetArmature.transform);
				StartCoroutine(DelayCallBack(0.3f, delegate {
					LevelPageManager.Instance.PlayRandomSoundImmediately();
					HideTransform(tool, delegate {
						// True means another colour is loaded. The tint resets to white to undo
						// the fade, drag is re-enabled and the tool returns for the next pour.
						if (ResetColorSlimeColor()) {
							displaySlot.color = Color.white;
							tool.SetDragEnable(true);
							tool.drager.BackPosition(UGUIDrag.DragBackEffect.TweenScale, 0.3f);
							LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(tool);
						} else {
							LevelPageManager.Instance.PlayRandomSoundImmediately();
							LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
							LevelPageManager.Instance.PlayRandomBigParticle();
							StartCoroutine(DelayCallBack(0.5f, ()=> {
								// The lid fades in first; only after that does it get its tap
								// listener, scale effect, counter and indicator.
								Slot boxLidSlot = targetArmature.GetSlot("box_lid");
								CommonToolLogicManager.DOFadeSlot(boxLidSlot, Color.white, 0.5f, Ease.OutQuad).OnComplete(() => {
									SpriteTouch boxLidTouch = boxLidSlot.GetComponentInChildren<SpriteTouch>();
									boxLidTouch.onDown.AddListener(()=> {
										OnBoxLidClick(boxLidTouch);
									});
									boxLidTouch.gameObject.AddComponent<SpriteTouchScale>();
									boxLidTouch.gameObject.AddComponent<HandleTarget>();
									Messenger.DispatchEvent("event_show_progress_indicator", boxLidTouch.name);
									LevelPageManager.Instance.uiController.ShowHandClickTip(boxLidTouch.transform.position);
								});
							}));
						}
					},true,false);
				}));
			};
			CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, pourConfig);
		}

		/// <summary>
		/// Advances the colour tool's bow2l_color slot to the next display and returns true, or
		/// returns false and leaves it unchanged on the last child. With three children, 0→1 and
		/// 1→2 return true; at 2 the check 3 &lt; 3 fails.
		/// </summary>
		bool ResetColorSlimeColor () {
			UGUIDrag colorTool = allToolsDic["ColorSlimeTool"];
			Armature armature = colorTool.GetComponentInChildren<Armature>();
			Slot slot = armature.GetSlot("bow2l_color");
			int displayIndex = slot.displayIndex;
			if (displayIndex + 1 < slot.transform.childCount) {
				slot.displayIndex = displayIndex + 1;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Five taps open the lid. Each tap raises the lid handle's userInteger and reports it over
		/// 5 as progress (3 taps give 0.6).
		/// </summary>
		void OnBoxLidClick(SpriteTouch boxLidTouch) {
			LevelPageManager.Instance.uiController.HideHandClickTip();
			GameObject touchGameObject = boxLidTouch.gameObject;
			BlockLayer.Show();
			BlockLayer.Remove(0.5f);
			PlayRandomHitParticle(randomBoxHitParticleParent, Camera.main.ScreenToWorldPoint(Input.mousePosition));
			AudioManager.Instance.PlaySoundEffect("UI/level_button");
			HandleTarget handle = boxLidTouch.GetComponent<HandleTarget>();
			float progress = ++handle.userInteger / 5f;
			Messenger.DispatchEvent("event_set_progress_indicator_progress", boxLidTouch.name, progress);
			boxArmatureTransform.DOKill(true);
			boxArmatureTransform.DOShakeScale(0.5f, new Vector3(UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.2f, 0.3f), 0), 10, 90, true);
			// On the fifth tap, the colour slots are cleared, the lid touch's first child fades in
			// and the lid grows and hides. The box hides 1 s later, and the tap listener switches
			// to the box colour phase.
			if (handle.userInteger == 5) {
				foreach (Slot slot in colorSlots) {
					slot.color = Color.clear;
				}
				boxLidTouch.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1f, 0.5f);
				Transform boxLid = touchGameObject.GetComponentInParent<Slot>().currentDisplay.transform;
				
				boxLid.DOScale(Vector3.one * 1.1f, 0.5f).OnComplete(()=> {
					HideTransform(boxLid, null,true,true);
				});

				// Moving the lid touch out from under the box keeps it in the scene when the box
				// is hidden next; the following phase's taps land on it.
				boxLidTouch.transform.SetParent(boxArmatureTransform.parent);
				
				HideTransform(boxArmatureTransform, null, true, true).SetDelay(1).OnComplete(()=> {
					LevelPageManager.Instance.PlayQuanpingBigParticleAt(boxLidTouch.transform);
					LevelPageManager.Instance.PlayRandomBigParticle();
				});
				// Removing the old listener first makes a tap call only OnBoxColorClick, not
				// OnBoxLidClick as well.
				boxLidTouch.onDown.RemoveAllListeners();
				boxLidTouch.onDown.AddListener(()=> {
					OnBoxColorClick(boxLidTouch);
				});
				BlockLayer.Show();
				StartCoroutine(DelayCallBack(0.5f, delegate {
					Messenger.DispatchEvent("event_hide_progress_indicator");
				}));
				StartCoroutine(DelayCallBack(1f, delegate {
					Messenger.DispatchEvent("event_show_progress_indicator", boxLidTouch.name + "BoxColor");
					// The counter restarts at 0 for the eight-tap colour phase, and BlockLayer
					// comes down only then.
					handle.userInteger = 0;
					LevelPageManager.Instance.uiController.ShowHandClickTip(boxLidTouch.transform.position);
					BlockLayer.Remove();
				}));
			}
			LevelPageManager.Instance.PlayRandomSound();
		}

		/// <summary>
		/// Eight taps step through the lid touch's children, and every second tap moves the visible
		/// child forward by one.
		/// </summary>
		void OnBoxColorClick(SpriteTouch boxLidTouch) {
			AudioManager.Instance.PlaySoundEffect("add_cream");
			LevelPageManager.Instance.uiController.HideHandClickTip();
			HandleTarget handle = boxLidTouch.GetComponent<HandleTarget>();
			BlockLayer.Show();
			BlockLayer.Remove(0.5f);
			PlayRandomHitParticle(randomBoxHitParticleParent, Camera.main.ScreenToWorldPoint(Input.mousePosition));
			float progress = ++handle.userInteger / 8f;
			Messenger.DispatchEvent("event_set_progress_indicator_progress", boxLidTouch.name + "BoxColor", progress);
			if (handle.userInteger % 2 == 0) {
				// An even tap n maps to child n/2-1. Tap 2 shows child 0 (already faded in at lid
				// opening); tap 4 fades child 0 out and child 1 in; tap 8 reaches child 3. Indices
				// past childCount are skipped.
				int currentDisplayIndex = handle.userInteger / 2 - 1;
				int last = currentDisplayIndex - 1;
				// The previous child fades out only when a current child exists, so the last shown
				// child stays visible if the children run out.
				if (last >= 0 && currentDisplayIndex < boxLidTouch.transform.childCount) {
					SpriteRenderer sr = boxLidTouch.transform.GetChild(last).GetComponent<SpriteRenderer>();
					sr.DOFade(0, 0.3f);
					AudioManager.Instance.PlaySoundEffect("knead");
				}
				if (currentDisplayIndex < boxLidTouch.transform.childCount) {
					SpriteRenderer sr = boxLidTouch.transform.GetChild(currentDisplayIndex).GetComponent<SpriteRenderer>();
					sr.DOFade(1f, 0.3f);
				}
			}
			// On the eighth tap the listeners are removed, so extra taps do nothing, and
			// OnAllToolsDone runs 1 s later.
			if (handle.userInteger == 8) {
				AudioManager.Instance.PlaySoundEffect("Vo/11", 1f, 1.5f);
				StartCoroutine(DelayCallBack(0.5f, delegate {
					Messenger.DispatchEvent("event_hide_progress_indicator");
				}));
				boxLidTouch.onDown.RemoveAllListeners();
				LevelPageManager.Instance.PlayQuanpingBigParticleAt(boxLidTouch);
				LevelPageManager.Instance.PlayRandomBigParticle();
				BlockLayer.Show();
				StartCoroutine(DelayCallBack(1f, delegate {
					BlockLayer.Remove(0.5f);
					OnAllToolsDone();
				}));
			}
			LevelPageManager.Instance.PlayRandomSound();
		}

		void OnPourColorHover (CollisionTriggerTool tool) {
		}
		/* 1 - 6 */
		public void OnTool1PourColorHover (CollisionTriggerTool tool) {
			OnPourColorHover(tool);
		}

		public void OnTool2PourColorHover (CollisionTriggerTool tool) {
			OnPourColorHover(tool);
		}

		public void OnTool3PourColorHover (CollisionTriggerTool tool) {
			OnPourColorHover(tool);
		}

		public void OnTool4PourColorHover (CollisionTriggerTool tool) {
			OnPourColorHover(tool);
		}

				
		public void OnTool5PourColorHover (CollisionTriggerTool tool) {
			OnPourColorHover(tool);
		}

				
		public void OnTool6PourColorHover (CollisionTriggerTool tool) {
			OnPourColorHover(tool);
		}

		/// <summary>
		/// Random.Range with ints excludes its upper bound, so the index covers children 0 to
		/// childCount-1. A null parent returns with no particle or sound.
		/// </summary>
		void PlayRandomHitParticle (Transform particleParent, Vector3 position) {
			if (particleParent == null)
				return;
			int randomIndex = UnityEngine.Random.Range(0, particleParent.childCount);
			ParticleSystem particle = particleParent.GetChild(randomIndex).GetComponent<ParticleSystem>();
			particle.transform.position = position;
			particle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		}

		/// <summary>
		/// Shows an interstitial unless ads were removed by purchase, then opens the slime
		/// interaction popup, passing this controller's transform.
		/// </summary>
		protected override void OnAllToolsDone () {
			if (!PluginManager.Instance.IsAdRemovedByIAP) {
				PluginManager.Instance.adsPlugin.ShowInterstitialWithLoading();
			}
			LevelPageManager.Instance.uiController.ShowSecondPopup<ChooseSlimeInteractionPopupConrtoller>("SlimeInteractionRainbowChoosePopup", transform);
		}

		protected override void OnGameDone() {
			base.OnGameDone();
		}
	}
}
