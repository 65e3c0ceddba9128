/*
 * Copies physics and sprite setup from one slime armature to another when the start flag is
 * ticked. Children under root and slots/slime are paired by index, so both armatures need matching
 * child counts in the same order; otherwise a message is logged and nothing changes. For each root
 * pair, components the source has are added to the target if missing, and chosen settings are
 * copied. Slot children only receive the sprite.
 */
using Bone2D;
using UnityEngine;

/// <summary>
/// Lets Update run in the editor outside play mode, so ticking start in the Inspector triggers the
/// copy.
/// </summary>
[ExecuteInEditMode]
public class SlimeTransfer : MonoBehaviour
{
	public Armature source;

	public Armature target;

	/// <summary>
	/// Acts as a one-shot button: Update clears it and runs StartTransfer once.
	/// </summary>
	public bool start;

	private void Start()
	{
	}

	private void StartTransfer()
	{
		Transform sourceRoot = this.source.transform.Find("root");
		Transform sourceSlime = this.source.transform.Find("slots/slime");
		Transform targetRoot = this.target.transform.Find("root");
		Transform targetSlime = this.target.transform.Find("slots/slime");
		// Both counts are checked before anything is changed, so a mismatch leaves the target
		// untouched. Only the counts are compared, not the names.
		if (sourceRoot.childCount != targetRoot.childCount)
		{
			Debug.Log("root节点数目不一致！");
			return;
		}
		if (sourceSlime.childCount != targetSlime.childCount)
		{
			Debug.Log("slots/slime节点数目不一致！");
			return;
		}
		for (int i = 0; i < sourceRoot.childCount; i++)
		{
			Transform sourceChild = sourceRoot.GetChild(i);
			Transform targetChild = targetRoot.GetChild(i);
			SpriteRenderer sourceRenderer = sourceChild.GetComponent<SpriteRenderer>();
			Rigidbody2D sourceBody = sourceChild.GetComponent<Rigidbody2D>();
			CircleCollider2D sourceCollider = sourceChild.GetComponent<CircleCollider2D>();
			SpringJoint2D sourceSpringJoint = sourceChild.GetComponent<SpringJoint2D>();
			DistanceJoint2D sourceDistanceJoint = sourceChild.GetComponent<DistanceJoint2D>();
			SpriteRenderer targetRenderer = targetChild.GetComponent<SpriteRenderer>();
			Rigidbody2D targetBody = targetChild.GetComponent<Rigidbody2D>();
			CircleCollider2D targetCollider = targetChild.GetComponent<CircleCollider2D>();
			SpringJoint2D targetSpringJoint = targetChild.GetComponent<SpringJoint2D>();
			DistanceJoint2D targetDistanceJoint = targetChild.GetComponent<DistanceJoint2D>();
			// Unity's object-to-bool test treats a missing component as false. A component is
			// added only when the source has it, and one that only the target has is left
			// unchanged.
			if (!targetRenderer && sourceRenderer)
			{
				targetRenderer = targetChild.gameObject.AddComponent<SpriteRenderer>();
			}
			if (!targetBody && sourceBody)
			{
				targetBody = targetChild.gameObject.AddComponent<Rigidbody2D>();
			}
			if (!targetCollider && sourceCollider)
			{
				targetCollider = targetChild.gameObject.AddComponent<CircleCollider2D>();
			}
			if (!targetSpringJoint && sourceSpringJoint)
			{
				targetSpringJoint = targetChild.gameObject.AddComponent<SpringJoint2D>();
			}
			if (!targetDistanceJoint && sourceDistanceJoint)
			{
				targetDistanceJoint = targetChild.gameObject.AddComponent<DistanceJoint2D>();
			}
			targetChild.name = sourceChild.name;
			if (sourceRenderer && targetRenderer)
			{
				targetRenderer.sortingLayerName = sourceRenderer.sortingLayerName;
				targetRenderer.sortingOrder = sourceRenderer.sortingOrder;
				targetRenderer.sprite = sourceRenderer.sprite;
				targetRenderer.color = sourceRenderer.color;
			}
			if (sourceBody && targetBody)
			{
				targetBody.bodyType = sourceBody.bodyType;
				targetBody.mass = sourceBody.mass;
				targetBody.gravityScale = sourceBody.gravityScale;
			}
			if (sourceCollider && targetCollider)
			{
				targetCollider.isTrigger = sourceCollider.isTrigger;
				targetCollider.offset = sourceCollider.offset;
				targetCollider.radius = sourceCollider.radius;
			}
			if (sourceSpringJoint && targetSpringJoint)
			{
				targetSpringJoint.autoConfigureConnectedAnchor = sourceSpringJoint.autoConfigureConnectedAnchor;
				targetSpringJoint.connectedBody = sourceSpringJoint.connectedBody;
				targetSpringJoint.anchor = sourceSpringJoint.anchor;
				targetSpringJoint.connectedAnchor = sourceSpringJoint.connectedAnchor;
				targetSpringJoint.autoConfigureDistance = sourceSpringJoint.autoConfigureDistance;
				targetSpringJoint.distance = sourceSpringJoint.distance;
				// The copied joint is left disabled on the target, as is the distance joint below.
				targetSpringJoint.enabled = false;
			}
			if (sourceDistanceJoint && targetDistanceJoint)
			{
				targetDistanceJoint.autoConfigureConnectedAnchor = sourceDistanceJoint.autoConfigureConnectedAnchor;
				targetDistanceJoint.connectedBody = sourceDistanceJoint.connectedBody;
				targetDistanceJoint.anchor = sourceDistanceJoint.anchor;
				targetDistanceJoint.connectedAnchor = sourceDistanceJoint.connectedAnchor;
				targetDistanceJoint.autoConfigureDistance = sourceDistanceJoint.autoConfigureDistance;
				targetDistanceJoint.distance = sourceDistanceJoint.distance;
				targetDistanceJoint.enabled = false;
			}
		}
		for (int j = 0; j < sourceSlime.childCount; j++)
		{
			SpriteRenderer sourceSlimeRenderer = sourceSlime.GetChild(j).GetComponent<SpriteRenderer>();
			SpriteRenderer targetSlimeRenderer = targetSlime.GetChild(j).GetComponent<SpriteRenderer>();
			// If either slot child lacks a SpriteRenderer, that pair is skipped.
			if (sourceSlimeRenderer && targetSlimeRenderer)
			{
				targetSlimeRenderer.sprite = sourceSlimeRenderer.sprite;
			}
		}
		Debug.Log("完成！");
	}

	private void Update()
	{
		if (this.start)
		{
			// The flag is cleared before the copy, so each tick runs once even when StartTransfer
			// returns early.
			this.start = false;
			this.StartTransfer();
		}
	}
}
