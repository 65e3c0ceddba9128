/*
 * Pokes a slime with a hand sprite, following the same path as SlimeClick. Each click picks a
 * random frame for the hand. Each spawned hole is set to match the current shape from RoleManager.
 * The click uses hitParticle6 and the "poke1" sound. OnDown screens the touch and puts it in the
 * hand's plane. ClickHandClick moves the hand, then drops a hole, squashes and hops the slime, and
 * returns the hand. Awake must run first, because it creates the hole pool and caches the hand and
 * armature rest positions.
 */
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine;

public class SlimeLolipopClick : MonoBehaviour
{
    #region public property
    /// <summary>
    /// Raised as soon as a click is accepted, before the hand moves or the hand frame changes.
    /// </summary>
    public event Action OnClick;

    public Armature slimeArmature;
    public Transform clickHand;
    public Transform holePrefab;
    public string clickColliderKeyword = "shape";
    #endregion

    #region private property
    private Vector3 originalPosition;
    /// <summary>
    /// Armature local position at Awake. Each hop goes 0.2 above this and back, so interrupted hops
    /// cannot leave the slime drifting.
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
        ObjectPool.CreatePool<Transform>(holePrefab, 10);
        _cacheSlimePosition = slimeArmature.transform.localPosition;
    }

    /// <summary>
    /// Re-reads the hand's current world position as its home. Clicks after this call return the
    /// hand there.
    /// </summary>
    public void UpdateOriginalPosition()
    {
        originalPosition = clickHand.transform.position;
    }

    private void ClickHandClick(Vector3 position)
    {
        OnClick?.Invoke();
        {
            // Only the first DisplaySpriteFrames under the hand is used. If there is none, the
            // hand keeps its current frame.
            DisplaySpriteFrames spriteFrames = clickHand.GetComponentInChildren<DisplaySpriteFrames>();
            // The integer Random.Range excludes its upper bound. With 4 frames it picks an index
            // from 0 to 3, so it never goes out of range.
            if (spriteFrames)
                spriteFrames.displayIndex = UnityEngine.Random.Range(0, spriteFrames.displaySpriteList.Length);
        }
        // Stops the hand's running tweens without finishing them, so a new click starts moving
        // from wherever the hand is now.
        clickHand.transform.DOKill(false);
        clickHand.transform.DOMove(position, 0.3f).OnComplete(() =>
        {
            // The hole is placed 0.1 below where the hand landed.
            AddHole(position - new Vector3(0, 0.1f, 0));
            SlimeClickAnimation();
            AudioManager.Instance.PlaySoundEffect("poke1", 1, 0);
            Level4.LevelPageManager.Instance.gameViewController.hitParticle6.transform.position = position;
            Level4.LevelPageManager.Instance.gameViewController.hitParticle6.Play();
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
        // The hole is parented to this object so it follows the slime. Its local position is
        // computed from the world point.
        Transform hole = ObjectPool.Spawn<Transform>(holePrefab, transform);
        Vector3 localPosition = transform.InverseTransformPoint(position);
        localPosition.z = 0;
        hole.localPosition = localPosition;
        // Picks the "cavern_1" slot display that matches the active shape index, so the hole's
        // look follows the current slime shape.
        hole.GetComponentInChildren<Armature>().ChangeSlotDisplayIndex("cavern_1", RoleManager.Instance.currentShapeIndex);
        // The hole starts at zero scale. It grows in 0.3 s, waits 4 s, then shrinks in 0.7 s and
        // goes back to the pool.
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
        // Finishing the previous punch first returns the scale to rest, so repeated clicks do not
        // push the size ever further.
        slimeArmature.transform.DOKill(true);
        Vector3 scaleAnimationScale = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), 0);
        slimeArmature.transform.DOPunchScale(scaleAnimationScale, 1, UnityEngine.Random.Range(1, 3), 1);
        transform.DOKill(true);
        // The same random offset punches both the armature and this object. Each draws its own
        // vibrato of 1 or 2.
        transform.DOPunchScale(scaleAnimationScale, 1, UnityEngine.Random.Range(1, 3), 1);

        Vector3 jumpPosition = _cacheSlimePosition + new Vector3(0, 0.2f, 0);
        slimeArmature.transform.DOLocalMove(jumpPosition, 0.3f).OnComplete(() =>
        {
            slimeArmature.transform.DOLocalMove(_cacheSlimePosition, 0.3f).OnComplete(() =>
            {

            });

        });
        // Resumes any paused tweens on this object, which keeps the punch that was just created
        // running.
        transform.DOPlay();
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
			// The hand keeps its own z so the move only changes x and y.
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
