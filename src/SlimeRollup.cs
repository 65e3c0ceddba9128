/*
 * Drives a roll animation on the slime from touches on objects whose name holds the keyword. On
 * press, OnDown hides the hand tip, raises OnRollStart and plays "2_work". When that animation
 * completes, it raises OnRollEnd, goes back to "1_standby" and plays a particle at the pressed
 * object. On release, OnUp raises OnRollCancel.
 */
using System;
using Bone2D;
using DG.Tweening;
using UnityEngine;

public class SlimeRollup : MonoBehaviour
{
	#region public property
	public event Action OnRollEnd;
	public event Action OnRollStart;
	public event Action OnRollCancel;

	public Armature slimeArmature;
	public Armature rollupHand;
	public string clickColliderKeyword = "shape";
	#endregion

	#region private property
	private bool _touchEnable;
	#endregion

	public bool touchEnable
	{
		get => _touchEnable;
		set => _touchEnable = value;
	}
	private void Awake()
	{
		touchEnable = false;
	}

	private void SlimeRollupAnimation()
	{
		// Each axis is drawn from -0.2 to 0.2, and the vibrato is 1 or 2. Unlike the click
		// classes, it does not complete earlier tweens first.
		Vector3 scaleAnimationScale = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
        slimeArmature.transform.DOPunchScale(scaleAnimationScale, 1, UnityEngine.Random.Range(1, 3), 1);
	}

	#region click event hander
	private void OnDown(SpriteLayerInputManager.TouchEvent e)
	{
		if (!_touchEnable)
			return;
		if (e.pressObject == null) return;
		if (!e.pressObject.name.Contains(clickColliderKeyword)) return;
		Debug.Log(e.pressObject.name);
		{
			// disable click_hand_tip
			Level4.LevelPageManager.Instance.uiController.HideHandClickTip();
			OnRollStart?.Invoke();
			slimeArmature.PlayAnimation("2_work", () =>
			{
				OnRollEnd?.Invoke();
				slimeArmature.PlayAnimation("1_standby");
				// The particle goes to the pressed object's position, captured from the press
				// event, not to the pointer.
				Level4.LevelPageManager.Instance.gameViewController.hitParticle3.transform.position = e.pressObject.transform.position;
				Level4.LevelPageManager.Instance.gameViewController.hitParticle3.Play();
			});

		}
	}

	private void OnUp(SpriteLayerInputManager.TouchEvent e)
	{
		// The release path does not check touchEnable. Any release over a keyword object raises
		// OnRollCancel, even after the roll has ended.
		if (e.pressObject == null) return;
		if (!e.pressObject.name.Contains(clickColliderKeyword)) return;
		Debug.Log(e.pressObject.name);
		{
			OnRollCancel?.Invoke();
		}
	}
	#endregion
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}
}
