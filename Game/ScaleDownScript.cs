/*
 * Shrinks the object's local x and z scale by one unit per second while x is above zero, leaving y
 * unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleDownScript : MonoBehaviour {
	public virtual void Start() {
	}
	public virtual void Update() {
		if (!(transform.localScale.x <= 0)) {
			transform.localScale = transform.localScale - new Vector3(Time.deltaTime, 0, Time.deltaTime);
		}
	}
}
