/*
 * Makes a lightning material flicker by jumping its texture offset at random intervals between
 * minTime and maxTime, and by randomly mirroring the texture and scaling its _TintColor
 * brightness. Awake builds four texture scales: the original, and its flips in x, in y and in
 * both. It then starts the Animate coroutine, which loops for the object's lifetime.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class LightningMaterial : MonoBehaviour {
	public int frames;
	public float minTime;
	public float maxTime;
	public float brightnessVariation;
	private float dv;
	private Color baseColor;
	private Vector2[] textureScales;
	public LightningMaterial() {
		frames = 4;
		minTime = 0.03f;
		maxTime = 0.2f;
		brightnessVariation = 0.2f;
		// dv is the height of one frame strip in texture space, 0.25 with 4 frames.
		dv = 1f / frames;
		textureScales = new Vector2[4];
	}
	public virtual void Awake() {
		textureScales[0] = renderer.material.mainTextureScale;
		float width = textureScales[0].x;
		float height = textureScales[0].y;
		textureScales[1] = new Vector2(-width, height);
		textureScales[2] = new Vector2(width, -height);
		textureScales[3] = new Vector2(-width, -height);
		StartCoroutine(Animate());
	}
	public virtual IEnumerator Animate() {
		baseColor = renderer.material.GetColor("_TintColor");
		for (; ;) {
			yield return new WaitForSeconds(Random.Range(minTime, maxTime));
			// Integer Random.Range(0, 3) yields 0, 1 or 2, so the vertical offset lands on one of
			// those strips, while x is a random horizontal offset.
			renderer.material.SetTextureOffset("_MainTex", new Vector2(Random.value, Random.Range(0, 3) * dv));
			if (!(brightnessVariation <= 0)) {
				float r = baseColor.r;
				float g = baseColor.g;
				float b = baseColor.b;
				// By default v lies between 0.8 and 1.2. The colour is always rebuilt from
				// baseColor, so brightness does not drift, and mirroring happens only when
				// variation is positive.
				float v = Random.Range(-brightnessVariation, brightnessVariation) + 1;
				renderer.material.mainTextureScale = textureScales[Random.Range(0, 4)];
				renderer.material.SetColor("_TintColor", new Color(r * v, g * v, b * v));
			}
		}
	}
}
