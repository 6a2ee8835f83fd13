/*
 * Keeps a shadow under its original parent by copying the parent's x and z each frame while
 * keeping its own height.
 */
using System;
using UnityEngine;

[Serializable]
public class ShadowFollow : MonoBehaviour {
	private Transform Parent;
	public bool lockRot;
	public Vector3 upVector;
	public ShadowFollow() {
		upVector = Vector3.up;
	}
	public virtual void Start() {
		Parent = transform.parent;
		// Unparenting stops the parent's rotation and height from carrying over, while the saved
		// reference still tracks it.
		transform.parent = null;
	}
	public virtual void Update() {
		if (Parent == null) Destroy(gameObject);
		else {
			Vector3 pos = transform.position;
			pos.x = Parent.position.x;
			pos.z = Parent.position.z;
			transform.position = pos;
			if (lockRot) transform.rotation = Quaternion.FromToRotation(upVector, Vector3.up);
		}
	}
}
