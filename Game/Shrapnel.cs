/*
 * Launches a shrapnel piece with a random push and spin. Each physics step it then shrinks the
 * piece, lays its shadow child flat near the ground scaled by the piece's height, and destroys the
 * piece once its x scale drops below 0.01.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Shrapnel : MonoBehaviour {
	private GameObject shadowObject;
	public virtual void Start() {
		float val = Random.value;
		float sign = Mathf.Sign(val - 0.5f);
		gameObject.transform.Translate(new Vector3(0, 0, -0.5f));
		// sign sets the sideways direction: val 0.8 gives (0.5+0.8)*4 = 5.2, and val 0.2 gives
		// -2.8, each plus up to 5 more.
		gameObject.rigidbody.AddRelativeForce(new Vector3((0.5f * sign + val * sign) * 4 + 5 * Random.value, 4 + 7 * Random.value, -4 - 4 * Random.value));
		gameObject.transform.Rotate(Random.value * 360, Random.value * 360, Random.value * 360);
		shadowObject = gameObject.transform.FindChild("ShrapnelShadow").gameObject;
	}
	public virtual void FixedUpdate() {
		transform.localScale = transform.localScale - new Vector3(0.00001f, 0.00001f, 0.00001f);
		float height = transform.position.y;
		if (!(height >= 0)) {
			height = 2;
		}
		Vector3 shadowPosition = shadowObject.transform.position;
		shadowPosition.y = 0.1f;
		shadowObject.transform.position = shadowPosition;
		shadowObject.transform.rotation = Quaternion.identity;
		shadowObject.transform.localScale = new Vector3(height * 40, 1, height * 40);
		if ((transform.localScale.x < 0.01f)) {
			Destroy(gameObject);
		}
	}
}
