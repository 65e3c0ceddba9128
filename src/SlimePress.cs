/*
 * Reacts to presses and drags over the slime by jostling nearby bone colliders. OnDown does a full
 * press with particle, hop and OnPress. OnMove repeats only the bone jostle, and does so at most
 * once per 0.2 s cooldown. PressSlimeAnimation starts that cooldown, and Update counts it down.
 * CheckContactColliders finds bone colliders around the pointer and punches each one that is not
 * already moving.
 */
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine;

public class SlimePress : MonoBehaviour
{
	#region public property
	public event Action OnPress;

	public Armature slimeArmature;
	public ParticleSystem moveParticle;
	#endregion

	#region private property
	private bool _touchEnable;
	private Vector3 _cacheSlimePosition;
	/// <summary>
	/// Cooldown in seconds. It is set to 0.2 on each press and lowered by Update until it drops to
	/// or below zero. OnMove fires only while it is below zero, so it does nothing before the first
	/// press.
	/// </summary>
	private float _moveCheckDeltaTime;
    #endregion

    public bool touchEnable
    {
        get => _touchEnable;
        set => _touchEnable = value;
    }

    private void Awake()
    {
        touchEnable = false;
        _cacheSlimePosition = slimeArmature.transform.localPosition;
    }



    /// <summary>
    /// With particle false, only the bone jostle and the cooldown reset happen. There is no
    /// particle, no hop and no OnPress.
    /// </summary>
    private void PressSlimeAnimation(Vector3 position, bool particle = true)
    {
        CheckContactColliders(position);
        _moveCheckDeltaTime = 0.2f;
        if (particle)
        {
            Level4.LevelPageManager.Instance.gameViewController.hitParticle3.transform.position = position;
            Level4.LevelPageManager.Instance.gameViewController.hitParticle3.Play();
            // The hop always starts from the cached rest position, 0.2 up and back over 0.3 s each
            // way.
            Vector3 jumpPosition = _cacheSlimePosition + new Vector3(0, 0.2f, 0);
            slimeArmature.transform.DOLocalMove(jumpPosition, 0.3f).OnComplete(() =>
            {
                slimeArmature.transform.DOLocalMove(_cacheSlimePosition, 0.3f).OnComplete(() =>
                {

                });

            });

            OnPress();

        }
    }
    #region click event hander
    private void OnDown(SpriteLayerInputManager.TouchEvent e)
	{
		if (!_touchEnable)
			return;
		// Any hit object passes. Unlike the click classes, there is no name-keyword check here.
		if (e.pressObject == null) return;
			{
			Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            PressSlimeAnimation(clickPoint, true);
		}
	}

    private void OnMove(SpriteLayerInputManager.TouchEvent e)
    {
        if (!_touchEnable)
            return;
        Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Counting from 0.2 s, a continuous drag re-jostles the bones roughly five times a second.
        if(_moveCheckDeltaTime < 0)
             PressSlimeAnimation(clickPoint, false);
        // The move particle follows the pointer on every move, even during the cooldown.
        moveParticle.transform.position = clickPoint;
    }

    void CheckContactColliders(Vector3 position) {
        // Search radius is the CircleCollider2D radius on this object, and the circle is centred
        // on the pointer.
        Collider2D[] cols = Physics2D.OverlapCircleAll(position, GetComponent<CircleCollider2D>().radius);
        foreach(Collider2D c in cols)
        {
            if (c.name.Contains("bone"))
            {
                HandleTarget handle = c.GetComponent<HandleTarget>();
                if (!handle)
                {
                    // HandleTarget is added on first contact and reused afterwards. Its userBool
                    // flags a bone whose punch is still running.
                    handle = c.gameObject.AddComponent<HandleTarget>();
                }
                // A bone already punching is skipped, so overlapping presses do not stack punches
                // on it.
                if (!handle.userBool)
                {
                    // x is drawn from ±0.8 and y from ±0.3, then doubled. That gives a punch of up
                    // to ±1.6 by ±0.6 over 1 s.
                    Vector3 punchPower = new Vector3(UnityEngine.Random.Range(-0.8f, 0.8f), UnityEngine.Random.Range(-0.3f, 0.3f), 0);
                    c.transform.DOPunchPosition(punchPower * 2,1, UnityEngine.Random.Range(1, 3),1,false).OnComplete(()=> {
                        handle.userBool = false;
                    });
                    handle.userBool = true;
                }
            }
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
        if(_moveCheckDeltaTime > 0)
        {
            _moveCheckDeltaTime -= Time.deltaTime;
        }
	}
}
