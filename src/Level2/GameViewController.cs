/*
 * Runs a fixed, strictly ordered crafting sequence on two bone armatures, one tool at a time. Each
 * step's completion callback hides the finished tool and shows the next one. The steps run: glue,
 * foam, closing and starting the machine, seven color tools, eye water, oil, then a switch to the
 * second bowl for powder, water and stirring, a switch back for the bowl pour, and a final machine
 * run that ends in OnAllToolsDone. SetupTools pairs tool names with target names. The color choice
 * is shared through nowColorTool and currentSelectedIndex, and the stirring state is kept on
 * stirSpoonDisplay.
 */
using System;
using System.Collections.Generic;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace Level2
{
    public class GameViewController : BaseGameViewController
    {
        /// <summary>
        /// Armature for the second bowl. It is shown from the end of the oil step until the
        /// stirring finishes, and the powder, water and stir steps act on it.
        /// </summary>
        public Bone2D.Armature secondMixArmature;
        /// <summary>
        /// Machine buttons. Start disables all three, and each is enabled only when
        /// StartCloseMachine or StartWorkMachine reaches its step.
        /// </summary>
        public SpriteTouch closeMachineBtn;
        public SpriteTouch openMachineBtn;
        public SpriteTouch startworkMachineBtn;
        /// <summary>
        /// Color tool picked last in OnColorClick. StartAddColor reads it, so a click must come
        /// before the next-step button fires.
        /// </summary>
        UIToolCompleteCheck nowColorTool;
        /// <summary>
        /// Zero-based sibling index of the picked color tool's parent. StartAddColor uses it as the
        /// display index for every color slot.
        /// </summary>
        int currentSelectedIndex;

        /// <summary>
        /// Sprite-frame display of the stir spoon, cached on the first stir hover. Frame 1 means
        /// stirring is running and frame 0 means idle.
        /// </summary>
        DisplaySpriteFrames stirSpoonDisplay;

        /// <summary>
        /// Both armatures go through SetupTransform in Awake, so it runs before Start and before
        /// StartGame shows either of them.
        /// </summary>
        void Awake()
        {
            SetupTransform(secondMixArmature.transform);
            SetupTransform(mainArmature.transform);
        }

        protected override void Start()
        {
            base.Start();

            // The buttons stay untouchable until their step in the sequence turns them on.
            closeMachineBtn.touchEnable = false;
            openMachineBtn.touchEnable = false;
            startworkMachineBtn.touchEnable = false;
        }

        /// <summary>
        /// Entry point of the level. The machine armature appears at once, tools are set up after
        /// 0.5 s, and the first tool arrives after 1 s.
        /// </summary>
        public void StartGame()
        {
            ShowTransform(mainArmature);
            AudioManager.Instance.PlaySoundEffect("machine_in");

            // SetupTools is scheduled at 0.5 s, ahead of the 1 s step below that reads GlueTool
            // from allToolsDic.
            StartCoroutine(DelayCallBack(0.5f, () =>
            {
                SetupTools();
            }));

            // The block layer is shown before GlueTool jumps in and removed only in the jump's
            // completion callback, together with the voice line and hand tip.
            StartCoroutine(DelayCallBack(1f, () =>
            {
                BlockLayer.Show("BlockLayer2");
                var dragTool = allToolsDic["GlueTool"];
                ShowJumpTransform(dragTool, () =>
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/4");
                    LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(dragTool);
                    BlockLayer.Remove(0);
                }, true);
            }));
        }


        /// <summary>
        /// Pairs tools with targets by array position, so tool i is bound to collider i. Both
        /// arrays hold 15 entries and must stay the same length and order when a tool is added.
        /// </summary>
        void SetupTools()
        {
            var toolNames = new string[]{
                "GlueTool",
                "ShaveFoamTool",
                "1ColorTool",
                "2ColorTool",
                "3ColorTool",
                "4ColorTool",
                "5ColorTool",
                "6ColorTool",
                "7ColorTool",
                "EyeWaterTool",
                "OilTool",
                "PowderTool",
                "WaterTool",
                "StirSpoonTool",
                "BowlPourTool",
            };
            // All seven color tools map to the same ColorTarget, so any of them can pour into the
            // bowl.
            var colliderNames = new string[]{
                "GlueTarget",
                "CreamTarget",
                "ColorTarget",
                "ColorTarget",
                "ColorTarget",
                "ColorTarget",
                "ColorTarget",
                "ColorTarget",
                "ColorTarget",
                "EyeWaterTarget",
                "OilTarget",
                "PowderTarget",
                "BowlWaterTarget",
                "SpoonTarget",
                "MixLastTarget",
            };

            SetupCollisionTriggerToolTarget(toolNames, colliderNames);
        }


        /// <summary>
        /// Shakes the second bowl, which the powder, water and stir steps use in place of the main
        /// bowl's front bone.
        /// </summary>
        void SecondBowlShakeAnimation()
        {
            PlayShakeAnimation(secondMixArmature.transform);
        }


        /// <summary>
        /// Only the stir spoon reacts to the start of a drag: it raises the progress indicator
        /// keyed by the tool's name. OnToolsEnd hides it again.
        /// </summary>
        void OnToolsStart(CollisionTriggerTool tool)
        {


            Debug.Log(tool.name + " OnToolsStart");
            if (tool.name == "GlueTool")
            {
            }
            else if (tool.name == "StirSpoonTool")
            {

                Messenger.DispatchEvent("event_show_progress_indicator", tool.name);
            }
        }


        /// <summary>
        /// Called when a drag ends. Glue, foam and color tools return to their "1_standby"
        /// animation. The stir spoon stops stirring and hides its progress indicator.
        /// </summary>
        void OnToolsEnd(CollisionTriggerTool tool)
        {
            // Looked up for every tool but used only in branches for tools that carry an armature.
            var armatureInTool = tool.GetComponentInChildren<Bone2D.Armature>();
            Debug.Log(tool.name + " OnToolsEnd");
            if (tool.name == "GlueTool")
            {
                armatureInTool.PlayAnimation("1_standby");
            }
            else if (tool.name == "ShaveFoamTool")
            {
                armatureInTool.PlayAnimation("1_standby");
            }
            else if (tool.name.Contains("Color"))
            {
                // Matches every name containing "Color", so all seven color tools share this
                // branch. The glue and foam tools are tested first.
                armatureInTool.PlayAnimation("1_standby");
            }
            else if (tool.name == "StirSpoonTool")
            {

                // Resets the spoon frame, particles and stir music in the same way as leaving the
                // target mid-stir.
                OnToolStirSpoonHoverOut(tool);
                Messenger.DispatchEvent("event_hide_progress_indicator");
            }
        }

        /// <summary>
        /// Glue step. The tool opens at once, switches to its pouring animation when the pour
        /// starts, and closes when it is done. The done callback advances the sequence to the foam
        /// tool.
        /// </summary>
        public void OnToolGlueHover(CollisionTriggerTool tool)
        {

            var currentTarget = tool.currentCollider.transform;
            var toolArmature = tool.GetComponentInChildren<Armature>();
            toolArmature.PlayAnimation("2_glue_open");
            // The same PourHandleConfig pattern repeats in every pour step. Offsets, loop count
            // and pour time are tuned per tool, and the callbacks carry the step-to-step logic.
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(2f, 0.1f, 0);
            config.startOffset = new Vector2(0.7f, 0.1f);
            config.endOffset = new Vector2(0.3f, 0.5f);
            // The fade slot is the nearest Bone2D Slot above the hit collider, so the target
            // collider must sit under the slot it fills.
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.horizontalMoveLoopCount = 8;
            config.pourAnimTime = 5;
            config.enableScaleSlot = true;
            config.slotStartPosition = new Vector2(-0.05f, -0.13f);
            config.slotStartScale = new Vector2(0.9f, 0.32f);
            config.pourLoopSoundName = "add_glue";



            // Delegates are added with += on a fresh config, so each hover gets its own single
            // start and done handler.
            config.pourStartCallBack += () =>
            {
                toolArmature.PlayAnimation("3_glue_in");
            };

            config.pourDoneCallBack += () =>
            {



                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();
                // Looks up the bowl's front bone by path on every call. If a bone in
                // "root/bone/bowl_front" is renamed, Find returns null.
                PlayShakeAnimation(mainArmature.transform.Find("root/bone/bowl_front"));
                toolArmature.PlayAnimation("4_glue_cloes");

                // Waits 0.3 s so the close animation can start before the tool is hidden. The next
                // tool appears only after the hide completes.
                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {
                        string nextToolName = "ShaveFoamTool";

                        ShowJumpTransform(allToolsDic[nextToolName], () =>
                        {
                            LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
                        }, true);
                    }, true);




                }));
            };

            // The sequence moves on only through pourDoneCallBack above, so nothing advances
            // unless HandleMoveToTargetAndPour invokes it.
            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }



        /// <summary>
        /// Foam step. After pouring, the tool hides and the player must press close, then start.
        /// The "3_mix1" run ends by revealing the seven color tools.
        /// </summary>
        public void OnToolShaveFoamHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;
            var toolArmature = tool.GetComponentInChildren<Armature>();
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(1.3f, 0.1f, 0);
            config.startOffset = new Vector2(0.3f, 0.1f);
            config.endOffset = new Vector2(0.1f, 0.2f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.horizontalMoveLoopCount = 8;
            config.pourAnimTime = 4;
            config.enableScaleSlot = true;
            // A zero start scale lets the foam slot grow from nothing during the 4 s pour.
            config.slotStartScale = Vector2.zero;
            config.pourLoopSoundName = "add_cream";
            toolArmature.PlayAnimation("2_foam_open");
            config.pourStartCallBack += () =>
            {
                toolArmature.PlayAnimation("3_foam_p");
            };

            config.pourDoneCallBack += () =>
            {
                toolArmature.PlayAnimation("4_foam_cloes");
                PlayShakeAnimation(mainArmature.transform.Find("root/bone/bowl_front"));


                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();


                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {
                        // Two button presses are chained: StartWorkMachine is only armed after the
                        // close animation's callback, so the start button cannot be used first.
                        StartCloseMachine(() =>
                        {

                            StartWorkMachine(() =>
                            {



                                LevelPageManager.Instance.PlayRandomBigParticle();
                                LevelPageManager.Instance.PlayRandomSoundImmediately();

                                ShowColorTools();

                            }, "3_mix1");
                        });


                    }, true);




                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }

        /// <summary>
        /// Points the hand tip at the close button and enables it. The first press hides the tip,
        /// plays "2_cloes" on the machine and calls callBack when that animation ends.
        /// </summary>
        void StartCloseMachine(Action callBack)
        {
            LevelPageManager.Instance.uiController.ShowHandClickTip(closeMachineBtn.transform.position);
            closeMachineBtn.touchEnable = true;
            // The listener removes all listeners when it runs, so a second press does nothing and
            // the closing animation plays only once.
            closeMachineBtn.onDown.AddListener(() =>
            {
                AudioManager.Instance.PlaySoundEffect("machine");
                LevelPageManager.Instance.uiController.HideHandClickTip();
                mainArmature.PlayAnimation("2_cloes", () =>
                {
                    callBack();
                });

                // Runs inside the listener, after PlayAnimation has been started, so the callback
                // already passed to the animation is unaffected.
                closeMachineBtn.onDown.RemoveAllListeners();
            });
        }

        /// <summary>
        /// Arms the start button for a single machine run with the given animation. It is called
        /// three times, with "3_mix1", "4_mix1" and "5_mix1", each time with a different
        /// continuation.
        /// </summary>
        void StartWorkMachine(Action callBack, string workAnimationName)
        {
            LevelPageManager.Instance.uiController.ShowHandClickTip(startworkMachineBtn.transform.position);
            startworkMachineBtn.touchEnable = true;
            startworkMachineBtn.onDown.AddListener(() =>
            {
                AudioManager.Instance.PlaySoundEffect("UI/button");
                LevelPageManager.Instance.PlayHitParticleAt(startworkMachineBtn);
                LevelPageManager.Instance.uiController.HideHandClickTip();
                // The machine's particle effect is the first ParticleSystem found under
                // mainArmature. It plays for exactly the length of the work animation.
                mainArmature.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("machine_work");
                mainArmature.PlayAnimation(workAnimationName, () =>
                {
                    mainArmature.GetComponentInChildren<ParticleSystem>().Stop();
                    callBack();
                });

                // Clearing the listeners after each press keeps continuations from earlier calls
                // from stacking. Otherwise the third run would also fire the first two callbacks.
                startworkMachineBtn.onDown.RemoveAllListeners();
            });
            // The voice line plays when the button is armed, not when it is pressed.
            AudioManager.Instance.PlaySoundEffect("Vo/6");
        }

        /// <summary>
        /// Shows color tools "1ColorTool" to "7ColorTool" one after another. Tool i jumps in after
        /// 0.3 × (i − 1) s, so tool 1 appears at 0 s and tool 7 at 1.8 s.
        /// </summary>
        void ShowColorTools()
        {
            AudioManager.Instance.PlaySoundEffect("Vo/5", 1f, 0.5f);
            BlockLayer.Show("BlockLayer2");
            var intervalTime = 0.3f;
            // toolName and dragTool are declared inside the loop body, so each delayed lambda
            // captures its own tool, not the last one.
            for (int i = 1; i < 8; i++)
            {
                var toolName = i.ToString() + "ColorTool";
                var dragTool = allToolsDic[toolName];
                // Tool 1 appears at once. For tool 4, for example, the delay is 0.3 × 3 = 0.9 s.
                StartCoroutine(DelayCallBack(intervalTime * (i - 1), () =>
                {
                    ShowJumpTransform(dragTool, null, true);
                }));
            }

            // Runs right after the loop schedules the jumps, before any delayed jump has fired.
            BlockLayer.Remove(2);
        }

        /// <summary>
        /// Applies the picked color, then clears the other choices. All seven color slots on the
        /// machine armature switch to display index currentSelectedIndex. The picked tool flies to
        /// a fixed pour position and the rest are hidden.
        /// </summary>
        void StartAddColor()
        {
            // The index must exist in each of these slots' display lists. Picking the third tool,
            // for example, sets index 2 on all seven slots.
            mainArmature.ChangeSlotDisplayIndex("mix2_colors1", currentSelectedIndex);
            mainArmature.ChangeSlotDisplayIndex("mix2_colors2", currentSelectedIndex);
            mainArmature.ChangeSlotDisplayIndex("mix2_colors3", currentSelectedIndex);
            mainArmature.ChangeSlotDisplayIndex("mix3_colors1", currentSelectedIndex);
            mainArmature.ChangeSlotDisplayIndex("mix3_colors2", currentSelectedIndex);
            mainArmature.ChangeSlotDisplayIndex("mix3_colors3", currentSelectedIndex);
            mainArmature.ChangeSlotDisplayIndex("colors_in", currentSelectedIndex);

            // Finds the sibling tools by going up two levels from the picked tool, so all color
            // tools must share that grandparent.
            var tools = nowColorTool.transform.parent.parent.GetComponentsInChildren<UIToolCompleteCheck>();
            for (int i = 0; i < tools.Length; i++)
            {
                var checkTool = tools[i];
                if (nowColorTool == checkTool)
                {

                    checkTool.clickTool = false;
                    checkTool.touchEnable = false;
                    // Touch is turned off while the tool waits 0.5 s and then moves for 0.5 s to
                    // world position (1.4, 2.8). It is turned back on, with the hand tip, only
                    // when the move completes.
                    checkTool.transform.DOMove(new Vector3(1.4f, 2.8f, 0f), 0.5f).OnComplete(() =>
                  {


                      checkTool.touchEnable = true;
                      LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(nowColorTool);


                  }).SetDelay(0.5f);


                }
                else
                {
                    // Every unpicked color tool is hidden, leaving only the picked one to drag.
                    HideTransform(checkTool.transform, null, true);
                }
            }

        }

        /// <summary>
        /// Records the clicked color tool and highlights it. Its parent is scaled to 1.1 and raised
        /// to local Y 30. Every other tool's parent goes back to 0.9 scale and Y 0, all over 0.2 s,
        /// and the next-step button then calls StartAddColor.
        /// </summary>
        void OnColorClick(UIToolCompleteCheck tool)
        {
            nowColorTool = tool;

            // Goes through all siblings on each click, so picking another color moves the earlier
            // highlight back down.
            foreach (var item in tool.transform.parent.parent.GetComponentsInChildren<UIToolCompleteCheck>())
            {
                if (tool == item)
                {
                    item.transform.parent.DOScale(Vector3.one * 1.1f, 0.2f);
                    item.transform.parent.DOLocalMoveY(30f, 0.2f);
                }
                else
                {
                    item.transform.parent.DOScale(Vector3.one * 0.9f, 0.2f);
                    item.transform.parent.DOLocalMoveY(0f, 0.2f);
                }
            }

            // The color index comes from hierarchy order, not from the tool's name: the first
            // child under the shared grandparent is index 0.
            currentSelectedIndex = tool.transform.parent.GetSiblingIndex();
            // The same index is written to RoleManager, so later scenes read the color picked
            // here.
            RoleManager.Instance.currentShapeIndex = currentSelectedIndex;
            // The button is set up again on every click. Whatever StartAddColor does, it reads the
            // state from the most recent click.
            LevelPageManager.Instance.uiController.ShowNextStepBtn(() =>
            {
                StartAddColor();
            });
        }


        /// <summary>
        /// Shared pour logic for all seven color tools. It has no horizontal sway and a 3 s pour,
        /// and the slot grows from zero scale. It is followed by the "4_mix1" machine run and then
        /// the eye water tool.
        /// </summary>
        void OnToolColorHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;
            var toolArmature = tool.GetComponentInChildren<Armature>();
            // Passing true includes inactive objects, which is why the particle is activated
            // before Play below.
            var pourParticle = tool.GetComponentInChildren<ParticleSystem>(true);
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(1.3f, 1, 0);
            config.startOffset = new Vector2(0.7f, 0.1f);
            config.endOffset = new Vector2(0.3f, 0.5f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.enableHorizontalMove = false;
            config.pourAnimTime = 3;
            config.enableScaleSlot = true;
            config.slotStartScale = Vector2.zero;
            config.pourLoopSoundName = "add_color";
            toolArmature.PlayAnimation("2_open");
            config.pourStartCallBack += () =>
            {
                toolArmature.PlayAnimation("3_pour");

                // Not every color tool needs a particle. The null checks let tools without one
                // pour normally.
                if (pourParticle)
                {
                    pourParticle.gameObject.SetActive(true);
                    pourParticle.Play();
                }

            };

            config.pourDoneCallBack += () =>
            {
                if (pourParticle)
                {
                    pourParticle.Stop();
                }


                PlayShakeAnimation(mainArmature.transform.Find("root/bone/bowl_front"));
                LevelPageManager.Instance.PlayRandomBigParticle();
                LevelPageManager.Instance.PlayRandomSoundImmediately();


                toolArmature.PlayAnimation("4_cloes");

                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {
                        // Pouring a color arms the start button again, and the eye water tool
                        // appears only after the "4_mix1" run ends.
                        StartWorkMachine(() =>
                        {

                            string nextToolName = "EyeWaterTool";
                            ShowJumpTransform(allToolsDic[nextToolName], () =>
                            {
                                LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
                            }, true);
                        }, "4_mix1");
                    }, true);
                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }


        /// <summary>
        /// Eye water step. The tool has no armature animation and only tilts to pourRotation 152
        /// during a 3 s pour. The done callback brings in the oil tool.
        /// </summary>
        public void OnToolEyeWaterHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(0.5f, 1, 0);
            config.startOffset = new Vector2(1.5f, 1.3f);
            config.endOffset = new Vector2(-1.5f, 1.8f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.enableHorizontalMove = false;
            // The start and end offsets cross from +1.5 to −1.5 on x, so the pour sweeps across
            // the bowl.
            config.pourRotation = 152;
            config.pourAnimTime = 3;
            config.pourLoopSoundName = "add_color";
            config.pourStartCallBack += () =>
            {
            };

            config.pourDoneCallBack += () =>
            {
                PlayShakeAnimation(mainArmature.transform.Find("root/bone/bowl_front"));
                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();
                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {
                        string nextToolName = "OilTool";
                        ShowJumpTransform(allToolsDic[nextToolName], () =>
                        {
                            LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
                        }, true);
                    }, true);
                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }



        /// <summary>
        /// Oil step. It is the last step on the main bowl: after a 0.5 s pause the machine leaves,
        /// the second bowl appears and the powder tool is shown.
        /// </summary>
        public void OnToolOilHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;
            var toolArmature = tool.GetComponentInChildren<Armature>();
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(1.2f, 1, 0);
            config.startOffset = new Vector2(1.5f, 0.3f);
            config.endOffset = new Vector2(-1.5f, 0.8f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.enableHorizontalMove = false;
            config.pourAnimTime = 3;
            config.pourLoopSoundName = "add_color";
            toolArmature.PlayAnimation("2_open");

            config.pourStartCallBack += () =>
            {
                toolArmature.PlayAnimation("3_pour");
            };

            config.pourDoneCallBack += () =>
            {
                toolArmature.PlayAnimation("4_cloes");


                PlayShakeAnimation(mainArmature.transform.Find("root/bone/bowl_front"));
                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();

                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {

                        // The extra 0.5 s after hiding the tool separates the oil animation from
                        // the bowl switch.
                        StartCoroutine(DelayCallBack(0.5f, () =>
                        {
                            // The main armature jumps out while the second bowl appears. They are
                            // swapped back in the stirring step.
                            HideJumpTransform(mainArmature, null, true);
                            ShowTransform(secondMixArmature, null, true);



                            string nextToolName = "PowderTool";
                            // The powder tool uses ShowTransform instead of ShowJumpTransform, so
                            // it appears without the jump used for other tools.
                            var powderTool = allToolsDic[nextToolName].GetComponent<CollisionTriggerTool>();
                            ShowTransform(powderTool, () =>
                            {
                                LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(powderTool);
                            }, true);
                        }));
                    }, true);
                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }


        /// <summary>
        /// Scissor step, which SetupTools does not list. The tool moves to its target, plays the
        /// scissor sound three times with different third arguments, and cuts. The cut piece, the
        /// collider's parent, jumps and spins away and is then deactivated.
        /// </summary>
        public void OnToolScissorHover(CollisionTriggerTool tool)
        {


            var toolArmature = tool.GetComponentInChildren<Armature>();
            CommonToolLogicManager.Instance.HandleMoveToTarget(tool, () =>
            {


                // The same sound is requested three times in a row, with third arguments 0, 0.5
                // and 1.
                AudioManager.Instance.PlaySoundEffect("scissors");
                AudioManager.Instance.PlaySoundEffect("scissors", 1f, 0.5f);
                AudioManager.Instance.PlaySoundEffect("scissors", 1f, 1);

                toolArmature.PlayAnimation("2_work", () =>
                {
                    // A DOTween relative jump to (+1, −1) with power 5, one bounce and 0.5 s, run
                    // together with a 360° relative spin. The parent object is disabled when the
                    // jump completes.
                    tool.currentCollider.transform.parent.DOJump(new Vector3(1f, -1f, 0), 5, 1, 0.5f).SetRelative().OnComplete(() =>
                    {
                        tool.currentCollider.transform.parent.gameObject.SetActive(false);
                    });
                    tool.currentCollider.transform.parent.DORotate(new Vector3(0, 0, 360), 0.5f).SetRelative();
                }, 0);

                // The tool drifts by (−0.5, +0.5) over 1.6 s. When that ends, it hides and the
                // powder tool becomes clickable.
                tool.transform.DOMove(new Vector3(-0.5f, 0.5f, 0), 1.6f).SetRelative().OnComplete(() =>
                {
                    HideTransform(tool, null, true);

                    var powderTool = allToolsDic["PowderTool"].GetComponent<CollisionTriggerTool>();


                    // Turning on raycastTarget lets the powder tool's Image receive pointer input
                    // from this point on.
                    var image = powderTool.GetComponent<Image>();
                    image.raycastTarget = true;
                    LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(powderTool);
                });
            }, 0.5f);

        }


        /// <summary>
        /// Powder step on the second bowl. The tool tilts to −56° and sways for eight loops during
        /// a 5 s pour. It uses the one-shot pourSoundName instead of the loop sound, and its done
        /// callback brings in the water tool.
        /// </summary>
        public void OnToolPowderHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(-1f, 1, 0);
            config.startOffset = new Vector2(-0.5f, 1f);
            config.endOffset = new Vector2(0.5f, 1.5f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.horizontalMoveLoopCount = 8;
            config.pourRotation = -56;
            config.pourAnimTime = 5;
            config.pourSoundName = "add_powder";
            config.slotStartScale = Vector3.zero;
            config.pourStartCallBack += () =>
            {
            };

            config.pourDoneCallBack += () =>
            {
                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();
                // Shakes the second bowl, not bowl_front, since the main armature is hidden at
                // this stage.
                SecondBowlShakeAnimation();
                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {
                        ShowJumpTransform(allToolsDic["WaterTool"], () =>
                        {
                            LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic["WaterTool"]);
                        }, true);
                    }, true);
                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }
        /// <summary>
        /// Water step on the second bowl. The tool tilts to 56° with no sway. The done callback
        /// brings in the stir spoon and plays its voice line.
        /// </summary>
        public void OnToolWaterHover(CollisionTriggerTool tool)
        {

            var currentTarget = tool.currentCollider.transform;
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(1f, 1, 0);
            config.startOffset = new Vector2(1.5f, 0.3f);
            config.endOffset = new Vector2(-1.5f, 1.5f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.enableHorizontalMove = false;
            config.pourRotation = 56;
            config.pourAnimTime = 5;
            config.pourSoundName = "pour_soap";

            config.pourStartCallBack += () =>
            {
                // The slot's current display is scaled from zero to full over 5 s, the same length
                // as pourAnimTime, so the water grows in step with the pour.
                config.fadeSlot.currentDisplay.transform.localScale = Vector3.zero;
                config.fadeSlot.currentDisplay.transform.DOScale(Vector3.one, 5f);
            };

            config.pourDoneCallBack += () =>
            {
                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();
                SecondBowlShakeAnimation();

                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {





                        string nextToolName = "StirSpoonTool";
                        ShowJumpTransform(allToolsDic[nextToolName], () =>
                        {
                            LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
                        }, true);


                        AudioManager.Instance.PlaySoundEffect("Vo/7");

                    }, true);
                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }


        /// <summary>
        /// Stops stirring when the spoon leaves the target. The check on displayIndex 1 makes
        /// repeated hover-outs harmless, and the null check covers hover-outs before any stir hover
        /// has cached the display.
        /// </summary>
        public void OnToolStirSpoonHoverOut(CollisionTriggerTool tool)
        {
            if (stirSpoonDisplay && stirSpoonDisplay.displayIndex == 1)
            {
                stirSpoonDisplay.displayIndex = 0;
                secondMixArmature.GetComponentInChildren<ParticleSystem>().Stop();

                AudioManager.Instance.StopMusicByPath("stir");
            }
        }


        /// <summary>
        /// Called on each stir hover. The first hover starts particles and the looping "stir"
        /// music. Every call feeds HandleDisplaySlot and HandleEraseSlot and reports progress. When
        /// the slot is complete, the spoon returns and the scene switches back to the main armature
        /// for the bowl pour.
        /// </summary>
        public void OnToolStirSpoonHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;

            // The hint arrow under the target is hidden on the first hover. The null check keeps
            // later calls working after it is disabled.
            var arrow = currentTarget.Find("Arrow");
            if (arrow)
            {
                arrow.gameObject.SetActive(false);
            }

            // Cached lazily here because the spoon is first available when it hovers.
            // OnToolStirSpoonHoverOut depends on this value.
            if (stirSpoonDisplay == null)
            {
                stirSpoonDisplay = tool.GetComponentInChildren<DisplaySpriteFrames>();
            }



            // Frame 0 to 1 works as a latch: particles and music start once per stir session, not
            // on every hover call. The hover-out resets it.
            if (stirSpoonDisplay.displayIndex == 0)
            {
                stirSpoonDisplay.displayIndex = 1;
                secondMixArmature.GetComponentInChildren<ParticleSystem>().Play();

                AudioManager.Instance.PlayMusic("stir", 1f, true, false);



            }

            var fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();

            // Each call advances the slot display by a 0.005 step. The callback runs once the slot
            // is complete, and it disables dragging first so later hovers cannot trigger it again.
            CommonToolLogicManager.Instance.HandleDisplaySlot(fadeSlot, () =>
            {
                tool.SetDragEnable(false);
                SecondBowlShakeAnimation();


                LevelPageManager.Instance.PlayRandomSoundImmediately();
                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);

                LevelPageManager.Instance.PlayRandomBigParticle();
                StartCoroutine(DelayCallBack(0.5f, () =>
                {
                    // The spoon first tweens back to its drag start, and the one-shot tween-over
                    // handler then hides it and swaps the bowls.
                    tool.drager.BackPosition();
                    tool.drager.OnTweenOverActionOnce += (obj) =>
                    {
                        HideTransform(tool, () =>
                        {
                            ShowJumpTransform(mainArmature, () =>
                            {

                                string nextToolName = "BowlPourTool";
                                ShowJumpTransform(allToolsDic[nextToolName], () =>
                                {
                                    LevelPageManager.Instance.uiController.ShowCollisionTriggerToolHandTip(allToolsDic[nextToolName]);
                                }, true);
                            }, true);



                            // The second bowl hides at the same time the main armature jumps back
                            // in, and the bowl pour tool waits for that jump to finish.
                            HideTransform(secondMixArmature, null, true);


                        }, true);
                    };
                }));
            }, 0.005f);




            // The borax and water layers in the second bowl fade by 0.004 per call, slightly
            // slower than the 0.005 step of the stirred slot.
            CommonToolLogicManager.Instance.HandleEraseSlot(secondMixArmature.GetSlot("borax_in"), null, 0.004f);
            CommonToolLogicManager.Instance.HandleEraseSlot(secondMixArmature.GetSlot("water_in"), null, 0.004f);

            // The slot's alpha is used directly as the 0 to 1 progress.
            float progress = fadeSlot.color.a;
            // Progress goes to the indicator keyed by the spoon's name, the same key shown in
            // OnToolsStart.
            Messenger.DispatchEvent("event_set_progress_indicator_progress", tool.name, progress); 
            // Plays a sound only when the progress lands on a multiple of 20 percent, rounded to
            // two places. For example, alpha 0.4 gives 40, and 40 % 20 is 0.
            if (Math.Round(progress * 100, 2) % 20 == 0)
                LevelPageManager.Instance.PlayRandomSoundImmediately();

        }


        /// <summary>
        /// Bowl pour step back on the main machine. After a 3 s pour it arms the start button for
        /// "5_mix1", and 1 s after that run ends the level finishes through OnAllToolsDone.
        /// </summary>
        public void OnToolBowlPourHover(CollisionTriggerTool tool)
        {


            var currentTarget = tool.currentCollider.transform;
            var toolArmature = tool.GetComponentInChildren<Armature>();
            var config = new CommonToolLogicManager.PourHandleConfig();
            config.handleMoveOffset = new Vector3(1.8f, 1, 0);
            config.startOffset = new Vector2(0.7f, 0.1f);
            config.endOffset = new Vector2(0.3f, 0.5f);
            config.fadeSlot = currentTarget.GetComponentInParent<Bone2D.Slot>();
            config.enableHorizontalMove = false;
            config.pourAnimTime = 3;
            config.enableScaleSlot = true;
            config.slotStartScale = Vector2.zero;
            config.pourSoundName = "pour_paste";
            toolArmature.PlayAnimation("2_open");

            config.pourStartCallBack += () =>
            {
                toolArmature.PlayAnimation("3_borax_pour");
            };

            config.pourDoneCallBack += () =>
            {
                toolArmature.PlayAnimation("4_cloes");

                LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                LevelPageManager.Instance.PlayRandomSoundImmediately();
                PlayShakeAnimation(mainArmature.transform.Find("root/bone/bowl_front"));
                StartCoroutine(DelayCallBack(0.3f, () =>
                {
                    HideTransform(tool, () =>
                    {

                        StartWorkMachine(() =>
                        {
                            LevelPageManager.Instance.PlayRandomSoundImmediately();
                            LevelPageManager.Instance.PlayQuanpingBigParticleAt(currentTarget);
                            LevelPageManager.Instance.PlayRandomBigParticle();
                            // The 1 s delay lets the final particles and sound play before the
                            // completion popup.
                            StartCoroutine(DelayCallBack(1f, () =>
                            {
                                OnAllToolsDone();
                            }));
                        }, "5_mix1");
                    }, true);
                }));
            };

            CommonToolLogicManager.Instance.HandleMoveToTargetAndPour(tool, config);
        }


        /// <summary>
        /// Seven name-specific hover entry points that all forward to OnToolColorHover, one per
        /// tool name in SetupTools.
        /// </summary>
        public void OnTool1ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }
        public void OnTool2ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }
        public void OnTool3ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }
        public void OnTool4ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }
        public void OnTool5ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }
        public void OnTool6ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }
        public void OnTool7ColorHover(CollisionTriggerTool tool)
        {
            OnToolColorHover(tool);
        }




        /// <summary>
        /// Seven click entry points, one per color tool, all forwarding to OnColorClick. The chosen
        /// color is worked out there from hierarchy order.
        /// </summary>
        public void OnTool1ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }
        public void OnTool2ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }
        public void OnTool3ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }
        public void OnTool4ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }
        public void OnTool5ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }
        public void OnTool6ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }
        public void OnTool7ColorClick(UIToolCompleteCheck tool)
        {
            OnColorClick(tool);
        }



        /// <summary>
        /// Ends the level by showing the slime choice popup under this object's transform, preceded
        /// by an interstitial ad with loading only when ads have not been removed by purchase.
        /// </summary>
        protected override void OnAllToolsDone()
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.adsPlugin.ShowInterstitialWithLoading();
            }
            // The popup opens right after the ad call returns, since nothing here waits for the ad
            // to close.
            LevelPageManager.Instance.uiController.ShowSecondPopup<ChooseSlimeInteractionPopupConrtoller>("SlimeInteractionFluffyChoosePopup", transform);
        }

        /// <summary>
        /// Adds nothing of its own and defers entirely to the base implementation.
        /// </summary>
        protected override void OnGameDone()
        {
            base.OnGameDone();
        }
    }
}
