using System;
using UnityEngine;

[Serializable]
public class togglePresence : MonoBehaviour {
	
	public bool activated = false;

	public void Start () {
		SetActivated(false);
	}
	
	/// <summary>
	/// While activated, each frame has an even chance of showing or hiding the object's renderers;
	/// the object stays active, so it keeps getting Update.
	/// </summary>
	public void Update () {
		if (activated) {
			bool shown = UnityEngine.Random.value > 0.5f;
			foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = shown;
		}

	}
	
	public void SetActivated(bool value) {
		activated = value;
		if (activated) {
			gameObject.SetActiveRecursively(true);
			// Each activation gets a random z rotation.
			transform.Rotate(0, 0, UnityEngine.Random.value*360);
		}
		else {
			gameObject.SetActiveRecursively(false);
		}
	}
}
