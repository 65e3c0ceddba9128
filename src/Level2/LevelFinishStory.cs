/*
 * Closing story for level 2, built on LevelStoryBase. On Start it hooks the played-animation
 * callback so the heart particles play for animation "41" and the flowers for "39". StartStory
 * waits 0.2 seconds through DelayCall, then StartAnimation and ShowArmature start the base
 * dialogue coroutine. The other overrides only forward to the base.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Level2
{
    public class LevelFinishStory : LevelStoryBase
    {

        #region UnityComponents

        public ParticleSystem heartParticle;
        public ParticleSystem flowerParticle;

        #endregion
        protected override void Start()
        {
            base.Start();


            // Names are matched as exact strings, and any other animation name plays no particles.
            OnPlayAnimationCallBack += (GameObject arg1, string animName) =>
            {
                if (animName == "41")
                    heartParticle.Play();
                else if (animName == "39")
                    flowerParticle.Play();
            };
        }

        public override void StartStory()
        {
            base.StartStory();

            // The delay and the chain through StartAnimation and ShowArmature end in the
            // StartDialogue coroutine.
            StartCoroutine(DelayCall(0.2f, StartAnimation));
        }

        protected override void ReadData()
        {
            base.ReadData();
        }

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
        }
    }
}
