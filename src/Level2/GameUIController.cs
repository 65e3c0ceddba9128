using UnityEngine;

namespace Level2
{
    /// <summary>
    /// Level 2 UI; all behaviour comes from BaseGameUIController.
    /// </summary>
    public class GameUIController : BaseGameUIController
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
