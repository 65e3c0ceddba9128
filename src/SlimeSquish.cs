/*
 * Plays a squish: a hand armature pinches the slime. OnDown accepts a touch only when enabled and
 * only on an object whose name holds the keyword. ClickHandClick then turns touch off and runs the
 * hand animations "2in", "3pinch" and "4exit" in sequence. When "2in" completes, it plays a sound,
 * hitParticle4 and a random scale punch. After "4exit" it turns touch back on.
 */
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine;

public class SlimeSquish : MonoBehaviour
{
    #region public property
    public event Action OnClick;

    public Armature slimeArmature;
    public Armature squishHand;
    public string clickColliderKeyword = "shape";
    #endregion
    private bool _touchEnable;


    public bool touchEnable
	{
		get => _touchEnable;
		set => _touchEnable = value;
	}

	private void Awake()
	{
		touchEnable = false;
	}

    private void ClickHandClick(Vector3 position)
	{
		OnClick?.Invoke();
        // Touch stays off for the whole hand sequence, so a second squish cannot start midway.
        _touchEnable = false;

		squishHand.PlayAnimation("2in", () =>
		{
			AudioManager.Instance.PlaySoundEffect("poke", 1, 0.5f);
			Level4.LevelPageManager.Instance.gameViewController.hitParticle4.Play();
			SlimeSquishAnimation();
			squishHand.PlayAnimation("3pinch", () =>
			{
				squishHand.PlayAnimation("4exit", () =>
				{
					_touchEnable = true;
				});

			});

        });
        // Moves this object to the click point right after starting the hand sequence, in the same
        // call.
        transform.position = position;
    }

	private void SlimeSquishAnimation()
	{
        // Each axis is drawn from -0.2 to 0.2, and the vibrato is 1 or 2.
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
		{
            Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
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
