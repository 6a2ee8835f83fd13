/*
 * Gives each animation state a random speed from 0.9 to 2 and pauses it. After a random delay of
 * up to 5 seconds, it re-enables all states and removes this component.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RandomSpeed : MonoBehaviour {
	public virtual void Start() {
		foreach (AnimationState a in animation) {
			a.speed = Random.Range(0.9f, 2f);
			a.enabled = false;
		}
		Invoke("enable", Random.Range(0, 5f));
	}
	public virtual void enable() {
		foreach (AnimationState a in animation) {
			a.enabled = true;
		}
		Destroy(this);
	}
}
