/*
 * Level 3 UI controller that sets up the level's tools and runs the pour-colour and rainbow
 * colour-choice sequences. Awake sorts tools by name: colour tools and the small slime tool
 * forward drop-hover events by SendMessage to the view controller. Colour tools also get a
 * HandleTarget that carries their parent's sibling index. Each show or hide sequence shows the
 * block layer first and removes it when its animation or coroutine ends. Unlocking also unlocks
 * every tool's CollisionTriggerTool.
 */
using UnityEngine;
using System.Collections;

using Bone2D;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Random = UnityEngine.Random;


namespace Level3
{


    public class GameUIController : BaseGameUIController
    {
        /// <summary>
        /// Holds the pour-colour tools. It is set up hidden in Awake and shown or hidden as a
        /// whole.
        /// </summary>
        public RectTransform pourColorsParent;
        /// <summary>
        /// Rainbow choice root. The parent of each Armature under it is one entry, and its child
        /// "BG" holds the backdrop image.
        /// </summary>
        public RectTransform chooseColorUI;

        protected override void Awake()
        {
            base.Awake();

            // Names are tested in order, so any name containing "ColorTool" takes the first branch
            // before the exact "SmallSlimeTool" check.
            foreach (var item in tools)
            {
                if (item.name.Contains("ColorTool"))
                {
                    SetupJumpTransform<UGUIDrag>(item, true);
                    var colorTool = item.GetComponent<CollisionTriggerTool>();
                    colorTool.onHoverDropCollisionsEvt.AddListener(() =>
                    {
                        // SendMessage finds OnColorToolDropHover by name at run time, so a renamed
                        // or missing method gives a run-time error log rather than a compile
                        // error.
                        LevelPageManager.Instance.gameViewController.SendMessage("OnColorToolDropHover", colorTool);
                    });

                    var handleTarget = item.gameObject.AddComponent<HandleTarget>();
                    // The position of the tool's parent among its siblings tells colour tools
                    // apart, so a parent at index 2 stores 2.
                    handleTarget.userInteger = item.transform.parent.GetSiblingIndex();
                }
                else if (item.name == "SmallSlimeTool")
                {
                    var smallSlimeTool = item.GetComponent<CollisionTriggerTool>();
                    smallSlimeTool.onHoverDropCollisionsEvt.AddListener(() =>
                    {
                        LevelPageManager.Instance.gameViewController.SendMessage("OnSmallSlimeToolDropHover", smallSlimeTool);
                    });

                    SetupJumpTransform<UGUIDrag>(item, false);
                }
                else
                {
                    SetupJumpTransform<UGUIDrag>(item, false);

                }

            }

            // Starts hidden (false) until ShowPourColorTools reveals it.
            SetupTransform<RectTransform>(pourColorsParent, false);
        }

        public void ShowPourColorTools()
        {
            BlockLayer.Show("BlockLayer2");
            // The tools start their entrance only after the container's show animation calls back.
            ShowTransform<RectTransform>(pourColorsParent, () =>
            {
                StartCoroutine(_ShowPourColorTools());
            }, true);
        }

        IEnumerator _ShowPourColorTools()
        {
            // The six tools are looked up by the names "1PourColorTool" to "6PourColorTool", 0.3 s
            // apart, so the sixth starts about 1.5 s after the first.
            for (int i = 1; i <= 6; i++)
            {
                string toolName = i.ToString() + "PourColorTool";
                ShowJumpTransform<UGUIDrag>(LevelPageManager.Instance.gameViewController.allToolsDic[toolName], null, true);
                yield return new WaitForSeconds(0.3f);
            }

            // Removed right after the last tool starts its jump, not when that jump ends.
            BlockLayer.Remove(0f);
        }

        public void HidePourColorTools()
        {
            BlockLayer.Show("BlockLayer2");
            HideTransform<RectTransform>(pourColorsParent, () =>
            {
                BlockLayer.Remove(0f);
            }, true, false);
        }

        public void ShowRainbowChooseUI()
        {
            StartCoroutine(_ShowRainbowChooseUI());
        }

        IEnumerator _ShowRainbowChooseUI()
        {
            BlockLayer.Show("BlockLayer2");
            yield return new WaitForSeconds(0.5f);
            // Passing true includes inactive objects, so the entries are found before
            // chooseColorUI is activated below.
            Armature[] armatures = chooseColorUI.GetComponentsInChildren<Armature>(true);
            yield return new WaitForEndOfFrame();
            chooseColorUI.gameObject.SetActive(true);
            foreach (Armature armature in armatures)
            {
                // Each entry gets a random speed between 0.5 and 1.5, so the entries do not
                // animate in step.
                armature.animator.speed = Random.Range(0.5f, 1.5f);
                ShowTransform<Transform>(armature.transform.parent, null, true);
                Debug.Log(armature.transform.parent.name);
                // Entries appear 0.3 s apart, so with five entries the last starts 1.2 s after the
                // first.
                yield return new WaitForSeconds(0.3f);
            }
            BlockLayer.Remove(0f);
        }

        public void HideRainbowChooseUI(Transform choosedTransform, Action callback)
        {
            StartCoroutine(_HideRainbowChooseUI(choosedTransform, callback));
        }

        IEnumerator _HideRainbowChooseUI(Transform choosedTransform, Action callback)
        {
            BlockLayer.Show("BlockLayer2");
            Armature[] armatures = chooseColorUI.GetComponentsInChildren<Armature>(true);
            foreach (Armature armature in armatures)
            {
                // Every entry but the chosen one is hidden. The chosen one moves to the world
                // origin over 1 s after a 0.5 s delay, and its animation doubles in speed.
                if (armature.transform.parent != choosedTransform)
                {
                    HideTransform<Transform>(armature.transform.parent, null, true, false);
                }
                else
                {
                    choosedTransform.DOMove(Vector3.zero, 1f).SetDelay(0.5f);
                    armature.animator.speed *= 2f;
                }
                // The wait also runs on the chosen entry's turn, so the stagger stays even.
                yield return new WaitForSeconds(0.3f);
            }
            LevelPageManager.Instance.PlayQuanpingsmallParticleAt<Transform>(choosedTransform, false);
            yield return new WaitForSeconds(1f);
            // After the 1 s pause the backdrop fades over 0.5 s while the chosen entry hides. 0.7
            // s later the UI is deactivated, the callback runs and the block layer is removed, so
            // callback must not be null.
            chooseColorUI.Find("BG").GetComponent<Image>().DOFade(0f, 0.5f);
            HideTransform<Transform>(choosedTransform, null, true, false);
            yield return new WaitForSeconds(0.7f);
            chooseColorUI.gameObject.SetActive(false);
            callback();
            BlockLayer.Remove(0f);
        }

        public override void UnlockToolsAndDecoras()
        {
            base.UnlockToolsAndDecoras();
            foreach (var item in tools)
            {
                // The Unity null check skips tools without a CollisionTriggerTool.
                var collisionTool = item.GetComponent<CollisionTriggerTool>();
                if (collisionTool)
                    collisionTool.Unlock();
            }
        }
    }
}
