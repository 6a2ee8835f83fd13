/*
 * Waits time seconds and stops every listed particle emitter. It then destroys the game object
 * maxTime seconds later, so particles already emitted can finish.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DestroyRubble : MonoBehaviour {
	public float maxTime;
	public ParticleEmitter[] particleEmitters;
	public float time;
	public DestroyRubble() {
		maxTime = 3;
	}
	public virtual IEnumerator Start() {
		yield return new WaitForSeconds(time);
		int i = 0;
		for (; (i < particleEmitters.Length); i++) {
			particleEmitters[i].emit = false;
		}
		// With an empty emitter array, i stays 0, so the object is never destroyed.
		if (i > 0) {
			yield return new WaitForSeconds(maxTime);
			Destroy(gameObject);
		}
	}
}
