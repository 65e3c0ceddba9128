/*
 * Level5 game UI controller whose Awake only defers to the base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Level5
{
	public class GameUIController : BaseGameUIController
	{
		protected override void Awake()
		{
			base.Awake();
		}
	}
}
