/*
 * Spins the object 2 degrees per second about its local up axis, because down times -2 equals up
 * times 2.
 */
using System;
using UnityEngine;

[Serializable]
public class CircleRotate2 : MonoBehaviour {
	public virtual void Update() {
		transform.Rotate(Vector3.down * Time.deltaTime * -2);
	}
}
