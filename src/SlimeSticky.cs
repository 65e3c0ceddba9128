/*
 * Plays a sticky-hand poke on the slime where the player taps. A tap on a collider whose name
 * contains the keyword, while touch is enabled, fires OnClick and plays a hit particle. It then
 * runs the hand's in, stick and exit animations and jiggles the slime. Touch is switched off when
 * the chain starts and back on after the exit animation.
 */
using System;
using Bone2D;
using DG.Tweening;
using Level4;
using UnityEngine;

public class SlimeSticky : MonoBehaviour
{
	public Armature slimeArmature;

	public Armature stickyHand;

	public event Action OnClick;

	private bool _isInAnimation = false;

	private bool _cachedClick = false;

	private Vector3 cachedClickPosition;

	private bool _touchEnable;

	public bool touchEnable
	{
		get
		{
			return this._touchEnable;
		}
		set
		{
			this._touchEnable = value;
		}
	}

	private void Awake()
	{
		this.touchEnable = false;
	}

	private void ClickHandClick(Vector3 position)
	{
		if (this.OnClick != null)
		{
			this.OnClick();
		}
		// If this is called while a chain is still playing, the position is stored so the exit
		// step can replay it. The new chain below still starts at once.
		if (this._isInAnimation)
		{
			this._cachedClick = true;
			this.cachedClickPosition = position;
		}
		LevelPageManager.Instance.gameViewController.hitParticle2.transform.position = position;
		LevelPageManager.Instance.gameViewController.hitParticle2.Play();
		this._touchEnable = false;
		this._isInAnimation = true;
		this.stickyHand.PlayAnimation("2in", delegate
		{
			AudioManager.Instance.PlaySoundEffect("poke", 1f, 0.5f);
			GamePageManager.gamePageInstance.PlayQuanpingsmallParticleAt(position, true);
			this.SlimeStickyAnimation();
			this.stickyHand.PlayAnimation("3stick", delegate
			{
				this.stickyHand.PlayAnimation("4exit", delegate
				{
					this._isInAnimation = false;
					// After the exit animation, a stored click is replayed instead of re-enabling
					// touch, and the replay turns touch off again for its own chain.
					if (this._cachedClick)
					{
						this.ClickHandClick(this.cachedClickPosition);
						this._cachedClick = false;
					}
					else
					{
						this._touchEnable = true;
					}
				}, 0f);
			}, 0f);
		}, 0f);
		// The object moves to the tap position right away, before the hand animation's callbacks
		// fire.
		base.transform.position = position;
	}

	private void SlimeStickyAnimation()
	{
		Vector3 punch = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0f);
		// The integer Random.Range excludes its top, so vibrato is 1 or 2, and each axis gets a
		// punch between -0.2 and 0.2.
		this.slimeArmature.transform.DOPunchScale(punch, 1f, UnityEngine.Random.Range(1, 3), 1f);
	}

	private void OnDown(SpriteLayerInputManager.TouchEvent e)
	{
		if (!this._touchEnable)
		{
			return;
		}
		if (e.pressObject == null)
		{
			return;
		}
		if (!e.pressObject.name.Contains(this.clickColliderKeyword))
		{
			return;
		}
		// The world point comes from the current mouse position rather than from the touch event.
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		this.ClickHandClick(position);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public string clickColliderKeyword = "shape";
}
