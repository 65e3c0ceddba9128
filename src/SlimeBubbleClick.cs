/*
 * Handles pokes on the bubble slime. SpriteLayerInputManager sends OnDown and OnUp to this object.
 * An accepted press, meaning touch is enabled and the pressed object's name contains the keyword,
 * raises OnClick, places the bubble armature at the touch point, plays its work animation and
 * bounces slimeArmature. When the work animation ends, it raises OnSlimeAnimationDone and returns
 * to standby. GameViewController uses OnClick and OnSlimeAnimationDone to turn touchEnable off and
 * back on.
 */
using UnityEngine;
using DG.Tweening;

public class SlimeBubbleClick : MonoBehaviour 
{
	public Bone2D.Armature slimeArmature;
	public Transform bubbleTransform;
	public Transform clickHand;
	public string clickColliderKeyword = "shape";

	/// <summary>
	/// Cached in Awake, so every bounce returns to the starting local position rather than to
	/// wherever an interrupted bounce left it.
	/// </summary>
	Vector3 _cacheSlimePosition;

	public event System.Action OnClick;
	public event System.Action OnSlimeAnimationStart;
	public event System.Action OnSlimeAnimationCancel;
	public event System.Action OnSlimeAnimationDone;

	bool _touchEnable = false;
	public bool touchEnable
	{
		get{ return _touchEnable;}
		set 
		{
			_touchEnable = value;

		}
	}

	void Awake()
	{
		touchEnable = false;
		_cacheSlimePosition = slimeArmature.transform.localPosition;


	}

	void BubbleAnimation(Vector3 position)
	{
		//调整位置
		var localPosition = transform.InverseTransformPoint(position);
		// Zeroing z keeps the bubble on the plane of this object's transform.
		localPosition.z = 0;
		bubbleTransform.localPosition = localPosition;
		bubbleTransform.transform.localScale = Vector3.one;


		var arm = bubbleTransform.GetComponentInChildren<Bone2D.Armature>();
		foreach(var slot in arm.slots)
		{
			// A slot shows the current shape only if it has more children than the shape index;
			// otherwise it keeps its current display.
			if(slot.transform.childCount>RoleManager.Instance.currentShapeIndex)
			{
				slot.displayIndex = RoleManager.Instance.currentShapeIndex;
			}
		}

		// OnSlimeAnimationStart fires straight after the animation begins. OnSlimeAnimationDone
		// fires later, in the completion callback, before the armature returns to standby.
		arm.PlayAnimation("2_work",()=>{

			AudioManager.Instance.PlaySoundEffect("bubble2",1f);
			if(OnSlimeAnimationDone!=null)
			{
				OnSlimeAnimationDone();
			}
			arm.PlayAnimation("1_standby");
		});
		if(OnSlimeAnimationStart!=null)
		{
			OnSlimeAnimationStart ();
		}
	}

	void CancelBubbleAnimation()
	{
		var arm = bubbleTransform.GetComponentInChildren<Bone2D.Armature>();
		arm.PlayAnimation("1_standby");

		if(OnSlimeAnimationCancel!=null)
		{
			OnSlimeAnimationCancel ();
		}
	}

	void SlimeClickAnimation()
	{
		// Completes any running tweens on the transform first, so rapid pokes do not stack scale
		// offsets.
		slimeArmature.transform.DOKill (true);

		var scaleA = new Vector3(Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f),0);
		slimeArmature.transform.DOPunchScale(scaleA,1f,Random.Range(1,3),1f);
		// Rises 0.2 units over 0.3 seconds, then moves back to the cached position over 0.3
		// seconds.
		Vector3 newPosition = _cacheSlimePosition+new Vector3(0,0.2f,0);
		slimeArmature.transform.DOLocalMove (newPosition, 0.3f).OnComplete (() => 
			{
				slimeArmature.transform.DOLocalMove (_cacheSlimePosition,0.3f).OnComplete (() => {

				});
			});
	}

	void OnDown(SpriteLayerInputManager.TouchEvent e)
	{
		if(!_touchEnable)return;
		

		if(e.pressObject==null)return;
		if(!e.pressObject.name.Contains(clickColliderKeyword))return;
		// The point comes from Input.mousePosition rather than from the event. Its z is taken from
		// clickHand.
		var pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		pos.z = clickHand.position.z;

		if(OnClick!=null)
		{
			OnClick ();
		}
		// The bubble is placed 0.1 units below the touch point.
		BubbleAnimation(pos-new Vector3(0,0.1f,0));
		SlimeClickAnimation();
		AudioManager.Instance.PlaySoundEffect("poke");
		// Needs the level 4 page manager to be awake, because the particle is reached through its
		// static instance.
		Level4.LevelPageManager.Instance.gameViewController.hitParticle1.Play ();
	}

	void OnUp(SpriteLayerInputManager.TouchEvent e)
	{
		// Applies the same filters as OnDown but takes no action afterwards.
		if(e.pressObject==null)return;
		if(!e.pressObject.name.Contains(clickColliderKeyword))return;

	}

	// Use this for initialization
	void Start () 
	{		
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
