/*
 * A game UI controller that adds nothing to its base class's startup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FinishUIController : BaseGameUIController
{
	protected override void Awake()
	{
		base.Awake();
	}
}
