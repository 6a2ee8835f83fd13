using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class FadeOutObject : MonoBehaviour {
	public float FadeRate;
	public float StartTime;
	private bool StartFade;
	public FadeOutObject() {
		FadeRate = 2f;
		StartTime = 1f;
	}
	public virtual IEnumerator Start() {
		yield return new WaitForSeconds(StartTime);
		StartFade = true;
	}
	public virtual void Update() {
		if (StartFade && renderer.enabled) {
			// Removes a deltaTime*FadeRate share of alpha each frame, e.g. about 3% at 60 fps.
			float value = Mathf.Lerp(renderer.material.color.a, 0, Time.deltaTime * FadeRate);
			Color tmp = renderer.material.color;
			float tmpValue = value;
			tmp.a = tmpValue;
			renderer.material.color = tmp;
			// Easing never reaches exactly 0, hence the 0.05 cutoff.
			if ((renderer.material.color.a <= 0.05f)) {
				KillObject();
			}
		}
	}
	/// <summary>
	/// Only hides the renderer; the GameObject stays.
	/// </summary>
	public virtual void KillObject() {
		renderer.enabled = false;
	}
	public virtual void Main() {
	}
}
