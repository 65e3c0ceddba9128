/*
 * Opening story for level 2, built on LevelStoryBase. StartStory waits 0.2 seconds through
 * DelayCall, then StartAnimation and ShowArmature start the base dialogue coroutine. The other
 * overrides forward to the base, and once the story finishes the object destroys itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Level2
{
    public class LevelStartStory : LevelStoryBase
    {

        protected override void Start()
        {
            base.Start();
        }

        #region Start
        public override void StartStory()
        {
            base.StartStory();

            StartCoroutine(DelayCall(0.2f, StartAnimation));
        }

        protected override void ReadData()
        {
            base.ReadData();
        }

        #endregion

        protected override void OnInteraction(SpriteTouch touch)
        {
            base.OnInteraction(touch);
        }

        void StartAnimation()
        {
            ShowArmature();
        }

        void ShowArmature()
        {
            StartCoroutine(StartDialogue());
        }

        protected override IEnumerator StartDialogue()
        {
            return base.StartDialogue();
        }

        protected override void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
        {
            base.CheckRoleAnimation(data);
        }

        public override void Skip()
        {
            base.Skip();
        }

        public override void SkipAll()
        {
            base.SkipAll();
        }

        protected override void OnStoryFinish()
        {
            base.OnStoryFinish();
            // Runs after the base finish handling. Unity removes the object at the end of the
            // current frame.
            Destroy(gameObject);
        }
    }
}
