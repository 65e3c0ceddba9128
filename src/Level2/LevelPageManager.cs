/*
 * Level 2 page manager. On Awake it stores itself in the static Instance and takes the
 * level-specific UI and view controllers from the base ones. Once loading is removed it starts the
 * game: it shows the block layer, activates the view, registers a preload-finished handler and
 * then starts the preload. That handler removes the block layer, shows the UI after 0.5 seconds
 * and starts the view's game.
 */
using UnityEngine;
using DG.Tweening;

namespace Level2
{
    public class LevelPageManager : GamePageManager
    {

        #region Singleton
        public static LevelPageManager Instance;
        #endregion

        #region UI

        [Space]
        public GameUIController uiController;

        #endregion
        public GameViewController gameViewController;

        protected override void Awake()
        {
            base.Awake();

            // Each Awake overwrites the static, so the last instance to wake is the one reachable
            // through Instance.
            Instance = this;

            uiController = baseGameUIController.GetComponent<GameUIController>();
            gameViewController = baseGameViewController.GetComponent<GameViewController>();
        }

        protected override void Init()
        {
        }

        protected override int GetLevelIndex()
        {
            // The level number is the last character of this type's namespace, so "Level2" gives
            // 2. A namespace ending in a non-digit makes int.Parse throw, and a level such as 12
            // reads as 2.
            string levelNamespace = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Namespace;
            return int.Parse(levelNamespace.Substring(levelNamespace.Length - 1, 1));
        }

        protected override void PreLoadComplete()
        {
            base.PreLoadComplete();
        }

        protected override void OnLoadingRemoved()
        {
            base.OnLoadingRemoved();

            StartGame();
        }

        public void StartGame()
        {
            BlockLayer.Show("BlockLayer2");
            gameViewController.gameObject.SetActive(true);
            // Each call of StartGame subscribes one more handler to OnPreloaded.
            gameViewController.OnPreloaded += () =>
             {
                 BlockLayer.Remove(0f);

                 uiController.StartCoroutine(uiController.ShowUI(0.5f));
                 gameViewController.StartGame();
             };
            gameViewController.StartPreLoad();
        }

        protected override void OnUnlockContents()
        {
            uiController.UnlockToolsAndDecoras();
        }
    }
}
