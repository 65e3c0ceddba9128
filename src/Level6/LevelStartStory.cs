/*
 * A Level6 story that freezes its main skeleton on a fixed animation from Awake. When started, it
 * waits 0.2 seconds and then runs the base dialogue coroutine. When finished, it destroys its own
 * GameObject.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Level6
{
	public class LevelStartStory : LevelStoryBase
	{
		protected override void Awake()
		{
			base.Awake();
			// Sets the main skeleton to animation 115, non-looping, with a time scale of 0, so
			// that pose holds from Awake onwards.
			this.mainSkAnimation.state.SetAnimation(0, "115", false);
			this.mainSkAnimation.timeScale = 0f;
		}

		protected override void Start()
		{
			base.Start();
		}

		public override void StartStory()
		{
			base.StartStory();
			base.StartCoroutine(base.DelayCall(0.2f, this.StartAnimation));
		}

		protected override void ReadData()
		{
			base.ReadData();
		}

		protected override void OnInteraction(SpriteTouch touch)
		{
			base.OnInteraction(touch);
		}

		private void StartAnimation()
		{
			this.ShowArmature();
		}

		private void ShowArmature()
		{
			base.StartCoroutine(this.StartDialogue());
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
			// The object is destroyed after the base finish handling returns, so the story cannot
			// be replayed.
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
