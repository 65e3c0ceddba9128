/*
 * Page manager for this level. In Awake it publishes itself as the static instance and fetches the
 * typed UI and view controllers from the base references. When the loading screen is removed,
 * StartGame blocks input, activates the view and preloads it. When preloading completes, it
 * removes the block, shows the UI and starts the view's game.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Level3
{
	public class LevelPageManager : GamePageManager {

		/// <summary>
		/// Set in Awake. Other classes reach the level through it, so it holds the most recently
		/// awakened manager.
		/// </summary>
		public static LevelPageManager Instance;

		[Space]
		public GameUIController uiController;
		public GameViewController gameViewController;


		protected override void Awake ()
		{
			base.Awake();
			Instance = this;
			uiController  = baseGameUIController.GetComponent<GameUIController>();
			gameViewController = baseGameViewController.GetComponent<GameViewController>();
		}

		protected override void Init ()
		{
			
		}

		protected override int GetLevelIndex()
		{
			string levelNamespace = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace;
			// Takes the last character of the declaring namespace as the level number, so "Level3"
			// gives 3. The namespace must end in a digit, otherwise int.Parse throws a
			// FormatException.
			return int.Parse(levelNamespace.Substring(levelNamespace.Length - 1, 1));
		}

		protected override void PreLoadComplete ()
		{

			base.PreLoadComplete();
		}

		protected override void OnLoadingRemoved ()
		{
			base.OnLoadingRemoved ();
			StartGame ();
		}
			
		public void StartGame()
		{
			BlockLayer.Show("BlockLayer2");
			gameViewController.gameObject.SetActive(true);
			// The handler is attached before StartPreLoad, so it is in place when preloading
			// completes. Each call to StartGame adds one more handler.
			gameViewController.OnPreloaded+=()=>{
				BlockLayer.Remove();
				uiController.StartCoroutine(uiController.ShowUI());
				gameViewController.StartGame();
			};
			gameViewController.StartPreLoad();
		}

		protected override void OnUnlockContents ()
		{
			uiController.UnlockToolsAndDecoras ();
		}
	}
}
