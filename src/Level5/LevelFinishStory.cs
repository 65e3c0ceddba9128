/*
 * A Level5 story that waits 0.2 seconds after being started and then runs the base class's
 * dialogue coroutine. Its other overrides only defer to the base, and when the story finishes its
 * GameObject is destroyed.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Level5
{
	public class LevelFinishStory : LevelStoryBase
	{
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
			// The object is destroyed only after base.OnStoryFinish returns, so it cannot be
			// started again afterwards.
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
