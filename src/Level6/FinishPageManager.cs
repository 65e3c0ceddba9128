/*
 * Runs the closing Level6 scene. After loading is removed, it shows the scene lock, preloads the
 * finish view and plays its story. When the summary ends, the view calls SetLevelComplete through
 * the static Instance, which saves the completion count and loads the map page.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Level6
{
	public class FinishPageManager : GamePageManager
	{
		protected override void Awake()
		{
			base.Awake();
			FinishPageManager.Instance = this;
			// Controllers are found by GameObject name, so the scene needs objects named Canvas
			// and GameView that carry these components.
			this.uiController = GameObject.Find("Canvas").GetComponent<FinishUIController>();
			this.gameViewController = GameObject.Find("GameView").GetComponent<FinishGameViewController>();
		}

		protected override void Init()
		{
		}

		protected override int GetLevelIndex()
		{
			string text = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
			return int.Parse(text.Substring(text.Length - 1, 1));
		}

		protected override void OnLoadingRemoved()
		{
			base.OnLoadingRemoved();
			string text = "Level" + base.currentLevelIndex;
			// Unlike Level5, there is no level that skips the scene lock here.
			base.ShowSceneLock(text, delegate
			{
				this.StartFinish();
			});
		}

		public void StartFinish()
		{
			BlockLayer.Show("BlockLayer2");
			this.gameViewController.gameObject.SetActive(true);
			this.gameViewController.OnPreloaded += delegate()
			{
				BlockLayer.Remove(0f);
				this.gameViewController.ShowStory(delegate()
				{
					this.uiController.StartCoroutine(this.uiController.ShowUI(2f));
				});
			};
			this.gameViewController.StartPreLoad();
		}

		/// <summary>
		/// Both unlock hooks are empty, so finishing here unlocks no tools, decorations or levels.
		/// </summary>
		protected override void OnUnlockContents()
		{
		}

		protected override void OnUnlockLevels()
		{
		}

		public override void SetLevelComplete()
		{
			base.StartCoroutine(this.ShowLevelComplete());
		}

		private IEnumerator ShowLevelComplete()
		{
			// Input stays blocked through the one second wait, and the count is saved before
			// MapPage loads; the map page reads it to decide on the rating popup.
			BlockLayer.Show("BlockLayer2");
			UnlockManager.instance.SaveLvCompleteCount();
			yield return new WaitForSeconds(1f);
			BlockLayer.Remove(0f);
			Loading.Create("MapPage", 0f);
		}

		public static FinishPageManager Instance;

		[Space]
		public FinishUIController uiController;

		public FinishGameViewController gameViewController;
	}
}
