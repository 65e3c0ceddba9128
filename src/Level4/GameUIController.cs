/*
 * UI controller for level 4; its Awake only defers to BaseGameUIController.
 */
using UnityEngine;

namespace Level4 {
	public class GameUIController : BaseGameUIController {
		protected override void Awake ()
		{
			base.Awake ();
		}
	}

}
