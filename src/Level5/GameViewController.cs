/*
 * Drives the Level5 scene view. It starts the opening story shortly after being asked and offers
 * zooms by tweening the container and background transforms. Once every tool is done, it waits
 * briefly and then reports the game finished to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Level5
{
	public class GameViewController : BaseGameViewController
	{
		private void Start()
		{
		}

		public void ShowStory(Action callBack)
		{
			base.StartCoroutine(base.DelayCallBack(0.1f, delegate
			{
				// The handler is subscribed before StartStory, so callBack still runs even if the
				// story ends at once, and it stays attached for any later story end.
				this.story.OnStoryEnd += callBack;
				this.story.StartStory();
			}));
		}

		protected override void PreLoadComplete()
		{
			base.PreLoadComplete();
		}

		public void ZoomInBody()
		{
			this.container.DOScale(1.5f, 0.4f).SetEase(Ease.OutQuart);
			this.container.DOLocalMove(new Vector3(-0.31f, 2.64f, 0f), 0.4f, false).SetEase(Ease.OutQuart);
		}

		public void ZoomInHead(Action callback = null)
		{
			float duration = 2f;
			Ease type = Ease.OutQuad;
			this.container.DOScale(1.3f, duration).SetEase(type);
			// Only the container's move tween carries the callback. The scale and background
			// tweens share the same 2 second duration, so they end together.
			this.container.DOLocalMove(new Vector3(0.2f, -0.5f, 0f), duration, false).SetEase(type).OnComplete(delegate
			{
				if (callback != null)
				{
					callback();
				}
			});
			this.bg.DOScale(1.2f, duration).SetEase(type);
			this.bg.DOLocalMove(new Vector3(0.2f, 0.5f, 0f), duration, false).SetEase(type);
		}

		public void ZoomOut(Action callback = null)
		{
			float duration = 1.2f;
			Ease type = Ease.OutQuad;
			this.container.DOScale(1f, duration).SetEase(type);
			// The zoom returns both transforms to scale 1 at the local origin, and the callback
			// again hangs only on the container's move.
			this.container.DOLocalMove(Vector3.zero, duration, false).SetEase(type).OnComplete(delegate
			{
				if (callback != null)
				{
					callback();
				}
			});
			this.bg.DOScale(1f, duration).SetEase(type);
			this.bg.DOLocalMove(Vector3.zero, duration, false).SetEase(type);
		}

		protected override void OnAllToolsDone()
		{
			base.StartCoroutine(this.StartFinishStory());
		}

		/// <summary>
		/// Running this as a coroutine keeps the 0.7 second wait from blocking, and OnGameDone runs
		/// once the wait ends.
		/// </summary>
		private IEnumerator StartFinishStory()
		{
			yield return new WaitForSeconds(0.7f);
			this.OnGameDone();
		}

		protected override void OnGameDone()
		{
			base.OnGameDone();
		}

		[Space]
		public LevelStartStory story;
	}
}
