/*
 * After StartTime seconds, pulls the material's alpha toward zero every frame at FadeRate. Once
 * alpha reaches 0.05 it disables the renderer, which also stops further fading.
 */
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
			// Lerping from the current alpha removes deltaTime*FadeRate of what remains each
			// frame, so alpha only approaches zero and needs the 0.05 cutoff.
			float alpha = Mathf.Lerp(renderer.material.color.a, 0, Time.deltaTime * FadeRate);
			Color color = renderer.material.color;
			color.a = alpha;
			renderer.material.color = color;
			if (renderer.material.color.a <= 0.05f) {
				KillObject();
			}
		}
	}
	public virtual void KillObject() {
		renderer.enabled = false;
	}
}
