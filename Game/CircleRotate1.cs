/*
 * Spins the object about its local up axis at 15 degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
public class CircleRotate1 : MonoBehaviour {
	public virtual void Update() {
		transform.Rotate(Vector3.up * Time.deltaTime * 15);
	}
}
