/*
 * Pokes a slime with a hand sprite. A touch that passes the guards in OnDown turns the pointer
 * into a world point in the hand's plane. ClickHandClick then moves the hand there. When the hand
 * arrives, it drops a pooled hole, plays the slime's squash-and-hop, a sound and a particle, and
 * dips the hand before sending it home. Awake must run before any click, because it caches the
 * positions that both animations return to and creates the hole pool.
 */
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine;

public class SlimeClick : MonoBehaviour
{
	#region public property
	/// <summary>
	/// Raised at the very start of each accepted click, before the hand has begun to move.
	/// </summary>
	public event Action OnClick;

	public Armature slimeArmature;
	public Transform clickHand;
	public Transform holePrefab;
	public string clickColliderKeyword = "shape";
	#endregion

	#region private property
	/// <summary>
	/// World position the hand tweens back to after each poke. It is fixed in Awake and changes
	/// only when UpdateOriginalPosition is called again.
	/// </summary>
	private Vector3 originalPosition;
	/// <summary>
	/// Rest local position of the armature. Each hop returns here rather than to wherever an
	/// interrupted hop left it.
	/// </summary>
	private Vector3 _cacheSlimePosition;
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
		UpdateOriginalPosition();
		// Ten holes are made up front. Each hole stays out for about 5 s (0.3 grow, 4 wait, 0.7
		// shrink) before it is recycled.
		ObjectPool.CreatePool<Transform>(holePrefab, 10);
		_cacheSlimePosition = slimeArmature.transform.localPosition;
	}

	/// <summary>
	/// Call this after the hand's resting spot is moved, or the hand will fly back to the old spot
	/// after each poke.
	/// </summary>
	public void UpdateOriginalPosition()
	{
		originalPosition = clickHand.transform.position;
    }

	private void ClickHandClick(Vector3 position)
	{
		OnClick?.Invoke();
		// Passing false stops the running tweens where they are. A quick second click therefore
		// redirects the hand from its current spot instead of snapping it to the old target first.
		clickHand.transform.DOKill(false);
		clickHand.transform.DOMove(position, 0.3f).OnComplete(() =>
		{
			// The hole sits 0.1 below the touch point.
			AddHole(position - new Vector3(0, 0.1f, 0));
			SlimeClickAnimation();
			AudioManager.Instance.PlaySoundEffect("poke", 1, 0);
			Level4.LevelPageManager.Instance.gameViewController.hitParticle2.transform.position = position;
			Level4.LevelPageManager.Instance.gameViewController.hitParticle2.Play();
            // A relative dip of 0.2 down and then 0.2 up, 0.1 s each, which nets to zero before
            // the 0.5 s return home.
            clickHand.transform.DOMoveY(-0.2f, 0.1f).SetRelative().OnComplete(() =>
			{
				clickHand.transform.DOMoveY(0.2f, 0.1f).SetRelative().OnComplete(() =>
				{
					clickHand.transform.DOMove(originalPosition, 0.5f);
					GamePageManager.gamePageInstance.PlayQuanpingsmallParticleAt(position, true);
				});
			});

		});
	}

	private void AddHole(Vector3 position)
	{
		Transform hole = ObjectPool.Spawn<Transform>(holePrefab, transform);
		Vector3 localPosition = transform.InverseTransformPoint(position);
		// Only x and y come from the touch. z is zeroed so the hole lies in this object's own
		// plane.
		localPosition.z = 0;
		hole.localPosition = localPosition;
		hole.transform.localScale = Vector3.zero;
		hole.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
        {
			hole.transform.DOScale(Vector3.zero, 0.7f).OnComplete(() =>
            {
                ObjectPool.Recycle<Transform>(hole);
            }).SetDelay(4);
        });

    }



	private void SlimeClickAnimation()
	{
		// Passing true completes the running punch, so the scale is back at rest before the new
		// random punch. Otherwise the offsets would stack.
		slimeArmature.transform.DOKill(true);
        // Each axis is drawn from -0.2 to 0.2. The integer Random.Range(1, 3) gives a vibrato of 1
        // or 2.
        Vector3 scaleAnimationScale = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
        slimeArmature.transform.DOPunchScale(scaleAnimationScale, 1, UnityEngine.Random.Range(1, 3), 1);
		transform.DOKill(true);
        transform.DOPunchScale(scaleAnimationScale, 1, UnityEngine.Random.Range(1, 3), 1);

        Vector3 jumpPosition = _cacheSlimePosition + new Vector3(0, 0.2f, 0);
		slimeArmature.transform.DOLocalMove(jumpPosition, 0.3f).OnComplete(() =>
		{
			slimeArmature.transform.DOLocalMove(_cacheSlimePosition, 0.3f).OnComplete(() =>
			{

			});

		});
    }
	#region click event hander
	private void OnDown(SpriteLayerInputManager.TouchEvent e)
	{
		// A touch is ignored while disabled, when nothing was hit, or when the hit object's name
		// lacks the keyword.
		if (!_touchEnable)
			return;
		if (e.pressObject == null) return;
		if (!e.pressObject.name.Contains(clickColliderKeyword)) return;
		Debug.Log(e.pressObject.name);
		{
            Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The z from ScreenToWorldPoint depends on the camera. It is replaced with the hand's
			// z so the DOMove stays in the hand's plane.
			clickPoint.z = clickHand.position.z;
			ClickHandClick(clickPoint);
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
