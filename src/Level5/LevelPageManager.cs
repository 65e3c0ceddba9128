/*
 * Boots the Level5 scene and registers itself as the static Instance. Once loading is removed, it
 * shows the scene lock, except for Level1, and then starts the game. Starting preloads the view,
 * plays the opening story, and then slides in the UI.
 */
using System.Reflection;
using DG.Tweening;
using UnityEngine;

namespace Level5
{
	public class LevelPageManager : GamePageManager
	{
		protected override void Awake()
		{
			base.Awake();
			LevelPageManager.Instance = this;
			this.uiController = this.baseGameUIController.GetComponent<GameUIController>();
			this.gameViewController = this.baseGameViewController.GetComponent<GameViewController>();
		}

		protected override void Init()
		{
		}

		protected override int GetLevelIndex()
		{
			string text = MethodBase.GetCurrentMethod().DeclaringType.Namespace;
			// Reads only the last character of the namespace: Level5 gives 5.
			return int.Parse(text.Substring(text.Length - 1, 1));
		}

		protected override void OnLoadingRemoved()
		{
			base.OnLoadingRemoved();
			string text = "Level" + base.currentLevelIndex;
			// Level1 starts directly, and every other level waits for the scene lock's callback.
			if (text == "Level1")
			{
				this.StartGame();
				return;
			}
			base.ShowSceneLock(text, delegate
			{
				this.StartGame();
			});
		}

		public void StartGame()
		{
			BlockLayer.Show("BlockLayer2");
			this.gameViewController.gameObject.SetActive(true);
			// The handler is attached before StartPreLoad so the preload-complete signal is not
			// missed, and input stays blocked until that signal arrives.
			this.gameViewController.OnPreloaded += delegate()
			{
				BlockLayer.Remove(0f);
				this.gameViewController.ShowStory(delegate()
				{
					this.uiController.StartCoroutine(this.uiController.ShowUI(0.5f));
				});
			};
			this.gameViewController.StartPreLoad();
		}

		protected override void OnUnlockContents()
		{
			this.uiController.UnlockToolsAndDecoras();
		}

		public static LevelPageManager Instance;

		[Space]
		public GameUIController uiController;

		public GameViewController gameViewController;
	}
}
