/*
 * Page manager for level 4. Awake publishes the static instance and fetches the typed UI and view
 * controllers from the base references. Once the loading screen is removed, StartGame blocks
 * input, activates and preloads the view, then removes the block, shows the UI and starts the
 * view's game when preloading ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Level4 {
	public class LevelPageManager : GamePageManager {

		/// <summary>
		/// Set in Awake. GameViewController and SlimeBubbleClick reach the level's UI and particles
		/// through it.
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
			// The last character of the namespace is the level number, so "Level4" gives 4. A
			// namespace not ending in a digit makes int.Parse throw.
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
			// The handler is attached before StartPreLoad so it catches completion. Each call to
			// StartGame adds one more handler.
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
