using System;
using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class RandomSpeed : MonoBehaviour {
	public RandomSpeed() {
	}
	public virtual void Start() {
		AnimationState a;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(animation);
		for (; enumerator.MoveNext();) {
			object item = enumerator.Current;
			a = (AnimationState)item;
			// Each state gets its own speed in 0.9 to 2 and stays disabled until enable runs.
			a.speed = Random.Range(0.9f, 2f);
			UnityRuntimeServices.Update(enumerator, a);
			a.enabled = false;
			UnityRuntimeServices.Update(enumerator, a);
		}
		// The start is delayed by a random 0 to 5 seconds.
		Invoke("enable", Random.Range(0, 5f));
	}
	public virtual void enable() {
		AnimationState a;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(animation);
		for (; enumerator.MoveNext();) {
			object item = enumerator.Current;
			a = (AnimationState)item;
			a.enabled = true;
			UnityRuntimeServices.Update(enumerator, a);
		}
		// Removes only this component; the states stay enabled.
		Destroy(this);
	}
	public virtual void Main() {
	}
}
