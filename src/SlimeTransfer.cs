using Bone2D;
using UnityEngine;

/// <summary>
/// Editor helper: setting "start" in the inspector copies the rig under "root" and "slots/slime"
/// from source to target.
/// </summary>
[ExecuteInEditMode]
public class SlimeTransfer : MonoBehaviour
{
	public Armature source;

	public Armature target;

	public bool start;

	private void Start()
	{
	}

	/// <summary>
	/// Children are paired by index, so both models must list bones in the same order, not just
	/// with the same count.
	/// </summary>
	private void StartTransfer()
	{
		// Find returns null when a path is absent, so both models need "root" and "slots/slime".
		Transform transform = this.source.transform.Find("root");
		Transform transform2 = this.source.transform.Find("slots/slime");
		Transform transform3 = this.target.transform.Find("root");
		Transform transform4 = this.target.transform.Find("slots/slime");
		// A child count mismatch stops the transfer before any component is changed.
		if (transform.childCount != transform3.childCount)
		{
			Debug.Log("root节点数目不一致！");
			return;
		}
		if (transform2.childCount != transform4.childCount)
		{
			Debug.Log("slots/slime节点数目不一致！");
			return;
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			Transform child2 = transform3.GetChild(i);
			SpriteRenderer component = child.GetComponent<SpriteRenderer>();
			Rigidbody2D component2 = child.GetComponent<Rigidbody2D>();
			CircleCollider2D component3 = child.GetComponent<CircleCollider2D>();
			SpringJoint2D component4 = child.GetComponent<SpringJoint2D>();
			DistanceJoint2D component5 = child.GetComponent<DistanceJoint2D>();
			SpriteRenderer component6 = child2.GetComponent<SpriteRenderer>();
			Rigidbody2D component7 = child2.GetComponent<Rigidbody2D>();
			CircleCollider2D component8 = child2.GetComponent<CircleCollider2D>();
			SpringJoint2D component9 = child2.GetComponent<SpringJoint2D>();
			DistanceJoint2D component10 = child2.GetComponent<DistanceJoint2D>();
			// A missing component on the target is added only when the source child has that
			// component.
			if (!component6 && component)
			{
				component6 = child2.gameObject.AddComponent<SpriteRenderer>();
			}
			if (!component7 && component2)
			{
				component7 = child2.gameObject.AddComponent<Rigidbody2D>();
			}
			if (!component8 && component3)
			{
				component8 = child2.gameObject.AddComponent<CircleCollider2D>();
			}
			if (!component9 && component4)
			{
				component9 = child2.gameObject.AddComponent<SpringJoint2D>();
			}
			if (!component10 && component5)
			{
				component10 = child2.gameObject.AddComponent<DistanceJoint2D>();
			}
			// Target children are renamed to match the source names.
			child2.name = child.name;
			if (component && component6)
			{
				component6.sortingLayerName = component.sortingLayerName;
				component6.sortingOrder = component.sortingOrder;
				component6.sprite = component.sprite;
				component6.color = component.color;
			}
			if (component2 && component7)
			{
				component7.bodyType = component2.bodyType;
				component7.mass = component2.mass;
				component7.gravityScale = component2.gravityScale;
			}
			if (component3 && component8)
			{
				component8.isTrigger = component3.isTrigger;
				component8.offset = component3.offset;
				component8.radius = component3.radius;
			}
			if (component4 && component9)
			{
				component9.autoConfigureConnectedAnchor = component4.autoConfigureConnectedAnchor;
				// connectedBody is copied as a reference, so target joints point at bodies in the
				// source model unless they are reassigned.
				component9.connectedBody = component4.connectedBody;
				component9.anchor = component4.anchor;
				component9.connectedAnchor = component4.connectedAnchor;
				component9.autoConfigureDistance = component4.autoConfigureDistance;
				component9.distance = component4.distance;
				// Copied joints are left disabled whatever the source joint's state.
				component9.enabled = false;
			}
			if (component5 && component10)
			{
				component10.autoConfigureConnectedAnchor = component5.autoConfigureConnectedAnchor;
				component10.connectedBody = component5.connectedBody;
				component10.anchor = component5.anchor;
				component10.connectedAnchor = component5.connectedAnchor;
				component10.autoConfigureDistance = component5.autoConfigureDistance;
				component10.distance = component5.distance;
				component10.enabled = false;
			}
		}
		for (int j = 0; j < transform2.childCount; j++)
		{
			SpriteRenderer component11 = transform2.GetChild(j).GetComponent<SpriteRenderer>();
			SpriteRenderer component12 = transform4.GetChild(j).GetComponent<SpriteRenderer>();
			if (component11 && component12)
			{
				component12.sprite = component11.sprite;
			}
		}
		Debug.Log("完成！");
	}

	private void Update()
	{
		// The flag is cleared before the transfer runs, so each inspector tick triggers one run
		// even when the transfer returns early.
		if (this.start)
		{
			this.start = false;
			this.StartTransfer();
		}
	}
}
