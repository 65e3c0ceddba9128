/*
 * Plays the level's closing story. Starting the story waits 0.2 seconds and then runs the base
 * dialogue coroutine through StartAnimation and ShowArmature. When the story finishes, the base
 * finish logic runs first and then the whole game object is destroyed. Every other override only
 * forwards to LevelStoryBase.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Ease = DG.Tweening.Ease;

namespace Level3
{
	public class LevelFinishStory : LevelStoryBase {

		protected override void Start ()
		{
			base.Start();
		}

		public override void StartStory ()
		{
			base.StartStory ();
			// DelayCall waits 0.2 seconds and then calls StartAnimation, which leads through
			// ShowArmature to the dialogue coroutine.
			StartCoroutine(DelayCall(0.2f,StartAnimation));
		}

		protected override void ReadData ()
		{
			base.ReadData ();
		}

		protected override void OnInteraction (SpriteTouch touch)
		{
			base.OnInteraction (touch);
		}

		void StartAnimation()
		{
			ShowArmature();
		}

		void ShowArmature()
		{
			StartCoroutine(StartDialogue());
		}

		protected override IEnumerator StartDialogue ()
		{
			return base.StartDialogue();
		}

		protected override void CheckRoleAnimation (SoundTimeLinePlayer.TimeLineData data)
		{
			base.CheckRoleAnimation (data);
		}

		public override void Skip ()
		{
			base.Skip ();
		}

		public override void SkipAll ()
		{
			base.SkipAll ();
		}

		protected override void OnStoryFinish ()
		{
			base.OnStoryFinish ();
			// Destroy comes after the base finish handling, so that handling still runs on a live
			// object.
			Destroy(gameObject);
		}
	}
}
