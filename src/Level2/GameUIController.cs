using UnityEngine;

namespace Level2
{
    /// <summary>
    /// Level 2 UI: sets its tools up hidden as the view shows them; the rest comes from
    /// BaseGameUIController.
    /// </summary>
    public class GameUIController : BaseGameUIController
    {
        protected override void Awake()
        {
            base.Awake();

            // The view shows the powder tool with a plain show and every other tool with a jump.
            foreach (var item in tools)
            {
                if (item.name == "PowderTool")
                    SetupTransform<UGUIDrag>(item, false);
                else
                    SetupJumpTransform<UGUIDrag>(item, false);
            }
        }
    }
}
