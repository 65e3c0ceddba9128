/*
 * Lets the user grab slime bone colliders and drag them. OnDown punches the armature scale. It
 * then releases any earlier grab and records every collider within this object's CircleCollider2D
 * radius, and on a grab plays feedback and raises OnPress. OnMove snaps recorded bones to the
 * pointer. OnUp tweens them back to the local positions cached in Awake and clears the grab.
 * prevCols is the shared state: null means nothing is held.
 */
using Bone2D;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlimeSlice : MonoBehaviour
{
	#region public property
	public event Action OnPress;

	public Armature slimeArmature;
	#endregion

	#region private property
	private bool _touchEnable;
	private Rigidbody2D _body;
	private Collider2D[] prevCols;
	/// <summary>
	/// Keyed by the collider's hash code as text. OnUp looks a bone up under the same key to find
	/// its rest position.
	/// </summary>
	private Dictionary<string, Vector3> controlPointsCachedPosition = new Dictionary<string, Vector3>(); 
	#endregion

	public bool touchEnable
	{
		get => _touchEnable;
		set => _touchEnable = value;
	}

	private void Awake()
    {
        touchEnable = false;
        _body = GetComponent<Rigidbody2D>();
        // save bone colliders position
        Collider2D[] cols = slimeArmature.transform.Find("root").GetComponentsInChildren<Collider2D>();
        foreach(Collider2D co in cols)
        {
            controlPointsCachedPosition[co.GetHashCode().ToString()] = co.transform.localPosition;

        }
    }



    private void PressSlimeAnimation(Vector3 position)
    {
        slimeArmature.transform.DOKill(true);
        // x is drawn from ±0.1 and y from ±0.2 over 0.5 s. The integer Random.Range(1, 2) always
        // gives a vibrato of 1.
        Vector3 scaleAnimationScale = new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
        slimeArmature.transform.DOPunchScale(scaleAnimationScale, .5f, UnityEngine.Random.Range(1, 2), 1);
    }

    #region click event hander
    private void OnDown(SpriteLayerInputManager.TouchEvent e)
	{
		if (!_touchEnable)
			return;
		if (e.pressObject == null) return;
        Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        PressSlimeAnimation(clickPoint);
        // This must run before the null check below, because it is what fills prevCols for this
        // press.
        CheckContactColliders(clickPoint);
        if (prevCols != null)
        {
            AudioManager.Instance.PlaySoundEffect("poke");
            Level4.LevelPageManager.Instance.gameViewController.hitParticle7.transform.position = clickPoint;
            Level4.LevelPageManager.Instance.gameViewController.hitParticle7.Play();

            OnPress();
        }

	}

    private void OnMove(SpriteLayerInputManager.TouchEvent e)
    {
        // There is no touchEnable check here. Moves act only while a grab is held.
        if (prevCols != null)
        {
            foreach (Collider2D c in prevCols)
            {
                if (c.name.Contains("bone"))
                {
                    // Bones are moved in world space straight to the pointer and keep their own z.
                    Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    c.transform.position = new Vector3(pointer.x, pointer.y, c.transform.position.z);
                }
            }
        }
    }

    private void OnUp(SpriteLayerInputManager.TouchEvent e)
    {
        if (prevCols != null)
        {
            foreach (Collider2D c in prevCols)
            {
                if (c.name.Contains("bone"))
                {
                    // Each bone eases back to its cached rest position over 0.3 s.
                    c.transform.DOLocalMove(controlPointsCachedPosition[c.GetHashCode().ToString()], 0.3f);
                }
            }
            // Clearing the grab makes later moves and releases do nothing until the next press.
            prevCols = null;
            AudioManager.Instance.PlaySoundEffect("press2");
        }
    }

    void CheckContactColliders(Vector3 position)
    {
        // release last touched controls
        if (prevCols != null)
        {
            // The event argument is unused, so passing null only runs the release of the earlier
            // grab: bones return and the "press2" sound plays.
            OnUp(null);
        }
        prevCols = Physics2D.OverlapCircleAll(position, GetComponent<CircleCollider2D>().radius);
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
