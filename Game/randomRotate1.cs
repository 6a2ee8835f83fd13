/*
 * Eases the object's rotation each frame toward a random target orientation, which Start picks at
 * once and then picks again every rotateEverySecond seconds.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class randomRotate1 : MonoBehaviour {
	private Quaternion rotTarget;
	/// <summary>
	/// Read only in Start, so changing it later leaves the repeat interval unchanged.
	/// </summary>
	public float rotateEverySecond;
	public randomRotate1() {
		rotateEverySecond = 1;
	}
	public virtual void Start() {
		randomRot();
		InvokeRepeating("randomRot", 0, rotateEverySecond);
	}
	public virtual void Update() {
		// The factor rises with Time.time, so easing quickens and clamps at 1.
		transform.rotation = Quaternion.Lerp(transform.rotation, rotTarget, Time.time * Time.deltaTime);
	}
	public virtual void randomRot() {
		rotTarget = Random.rotation;
	}
}
