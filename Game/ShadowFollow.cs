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
		// Detached so the parent's rotation and scale no longer apply; position is still tracked.
		transform.parent = null;
	}
	public virtual void Update() {
		// The shadow is removed with its owner.
		if (Parent == null) Destroy(gameObject);
		else {
			// Copies only x and z; the shadow keeps its own height.
			Vector3 pos = transform.position;
			float x = Parent.position.x;
			Vector3 tmp = pos;
			float tmpValue = x;
			tmp.x = tmpValue;
			transform.position = tmp;
			pos = transform.position;
			float z = Parent.position.z;
			Vector3 tmp2 = pos;
			float tmpValue2 = z;
			tmp2.z = tmpValue2;
			transform.position = tmp2;
			if (lockRot) transform.rotation = Quaternion.FromToRotation(upVector, Vector3.up);
		}
	}
	public virtual void Main() {
	}
}
