/*
 * Plays the closing story shortly after being asked, then shows the summary panel. Finishing or
 * skipping that summary asks FinishPageManager to mark the level complete, which saves progress
 * and loads the map page.
 */
using System;
using DG.Tweening;
using Level6;
using UnityEngine;

public class FinishGameViewController : BaseView
{
	private void Start()
	{
	}

	public void ShowStory(Action callBack)
	{
		base.StartCoroutine(this.DelayCallBack(0.1f, delegate
		{
			this.story.StartStory();
			// The end handler is attached after StartStory is called, so the summary only appears
			// if the story raises OnStoryEnd later rather than during StartStory.
			this.story.OnStoryEnd += delegate()
			{
				this.ShowNextSummary();
				callBack();
			};
		}));
	}

	private void ShowNextSummary()
	{
		// Finishing and skipping lead to the same completion call, and the handlers are added
		// again on every call.
		this.nextSummary.OnFinished += delegate()
		{
			this.OnGameDone();
		};
		this.nextSummary.OnSkiped += delegate()
		{
			this.OnGameDone();
		};
		this.nextSummary.gameObject.SetActive(true);
		this.nextSummary.Show();
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
	}

	private void ShowMagicParticle()
	{
		Transform prefab = Resources.Load<Transform>("MagicParticle");
		Transform magicParticle = UnityEngine.Object.Instantiate<Transform>(prefab);
		magicParticle.gameObject.SetActive(true);
	}

	public void OnGameDone()
	{
		FinishPageManager.Instance.SetLevelComplete();
	}

	[Space]
	public LevelStartStory story;

	public SummaryDisplayUI nextSummary;
}
