/*
 * Leaves the object in place for duration seconds, then moves it vertically by dropoutDistance
 * over dropoutTime seconds and destroys it. Awake disables the component so FixedUpdate does not
 * run until the GoAway coroutine re-enables it, since coroutines keep running on a disabled
 * behaviour.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Disappear : MonoBehaviour {
	public float duration;
	public float dropoutTime;
	public float dropoutDistance;
	public bool fadeOut;
	private float timeSpentDroppingOut;
	public Disappear() {
		duration = 3;
		dropoutTime = 1;
		dropoutDistance = -1;
	}
	public virtual void Awake() {
		enabled = false;
		StartCoroutine(GoAway());
	}
	public virtual IEnumerator GoAway() {
		yield return new WaitForSeconds(duration);
		enabled = true;
	}
	public virtual void FixedUpdate() {
		timeSpentDroppingOut += Time.deltaTime;
		if (timeSpentDroppingOut <= dropoutTime) {
			if (dropoutDistance != 0)
			{
				// Each step moves deltaTime/dropoutTime of the whole distance, so the defaults of
				// 1 and -1 sink the object one unit over one second.
				float y = transform.position.y + Time.deltaTime / dropoutTime * dropoutDistance;
				Vector3 position = transform.position;
				position.y = y;
				transform.position = position;
			}
		} else {
			Destroy(gameObject);
		}
	}
}
