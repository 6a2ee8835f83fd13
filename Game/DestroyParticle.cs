/*
 * Destroys its game object LifeTime seconds after Start, 5 by default.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyParticle : MonoBehaviour {
	public float LifeTime;
	public DestroyParticle() {
		LifeTime = 5;
	}
	public virtual void Start() {
		Destroy(gameObject, LifeTime);
	}
}
