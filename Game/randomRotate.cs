/*
 * Picks a new random target rotation every rotateEverySecond seconds and turns toward it each
 * frame.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class randomRotate : MonoBehaviour {
	private Quaternion rotTarget;
	public float rotateEverySecond;
	public randomRotate() {
		rotateEverySecond = 1;
	}
	public virtual void Start() {
		randomRot();
		InvokeRepeating("randomRot", 0, rotateEverySecond);
	}
	public virtual void Update() {
		// The factor Time.time*deltaTime grows with play time, so turning speeds up, and once it
		// exceeds 1 the rotation snaps to the target.
		transform.rotation = Quaternion.Lerp(transform.rotation, rotTarget, Time.time * Time.deltaTime);
	}
	public virtual void randomRot() {
		rotTarget = Random.rotation;
	}
}
