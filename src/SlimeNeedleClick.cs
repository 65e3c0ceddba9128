/*
 * Reacts to a poke on the slime without moving the hand. OnDown screens the touch the same way as
 * the other click handlers. ClickHandClick then raises OnClick, places and plays hitParticle5, and
 * plays two sounds. It also runs the armature's "2_work" animation. When that animation completes,
 * it raises OnSlimeAnimationDone, returns to "1_standby", and plays the small full-screen particle
 * at the touch point.
 */
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine;

public class SlimeNeedleClick : MonoBehaviour
{
	#region public property
	public event Action OnClick;
	public event Action OnSlimeAnimationStart;
	/// <summary>
	/// Raised from the completion callback of "2_work", so listeners run after the work animation
	/// has finished.
	/// </summary>
	public event Action OnSlimeAnimationDone;

	public Armature slimeArmature;
	public Transform clickHand;
	public Transform holePrefab;
	public string clickColliderKeyword = "shape";
	#endregion

	#region private property
	private Vector3 originalPosition;
	/// <summary>
	/// Rest local position cached in Awake. SlimeClickAnimation hops 0.2 up from this point and
	/// then back to it.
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
		// Creates a pool of ten objects from holePrefab.
		ObjectPool.CreatePool<Transform>(holePrefab, 10);
		_cacheSlimePosition = slimeArmature.transform.localPosition;
	}

	public void UpdateOriginalPosition()
	{
		originalPosition = clickHand.transform.position;
    }

	private void ClickHandClick(Vector3 position)
	{
        OnClick?.Invoke();
        Level4.LevelPageManager.Instance.gameViewController.hitParticle5.transform.position = position;
        Level4.LevelPageManager.Instance.gameViewController.hitParticle5.Play();
        // The "poke" sound is played with its default arguments. The "splash" sound is played with
        // 1 and 0.8.
        AudioManager.Instance.PlaySoundEffect("poke");
        AudioManager.Instance.PlaySoundEffect("splash",1, 0.8f);

        // Each click restarts "2_work". The standby animation and the particle wait for its
        // completion callback.
        slimeArmature.PlayAnimation("2_work", () =>
        {
            OnSlimeAnimationDone?.Invoke();
            slimeArmature.PlayAnimation("1_standby");
            GamePageManager.gamePageInstance.PlayQuanpingsmallParticleAt(position, true);
        });

    }




	private void SlimeClickAnimation()
	{
		// Completing the earlier punch before starting a new one keeps the armature scale from
		// building up across clicks.
		slimeArmature.transform.DOKill(true);
        Vector3 scaleAnimationScale = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
        slimeArmature.transform.DOPunchScale(scaleAnimationScale, 1, UnityEngine.Random.Range(1, 3), 1);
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
		if (!_touchEnable)
			return;
		if (e.pressObject == null) return;
		if (!e.pressObject.name.Contains(clickColliderKeyword)) return;
		Debug.Log(e.pressObject.name);
		{
            Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The click point takes the hand's z, even though this class never moves the hand.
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
