/*
 * Each frame draws a fixed title, a frame-rate readout rounded from 1/deltaTime, and a top-right
 * button that loads the "recognizer" level.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RootUI : MonoBehaviour
{
	private float framerate;

	public void OnGUI ()
	{
		GUI.Label (new Rect (10, 10, 200, 24), "CYRERIO Gameplay");
		framerate = (float) Math.Floor((double) (1 / Time.deltaTime + 0.5f));
		GUI.Label (new Rect (10, 40, 200, 24), "Frame Rate: " + framerate);
		if (GUI.Button (new Rect (Screen.width - 10 - 120, 10, 120, 48), "Configure Gun"))
			Application.LoadLevel("recognizer");
	}
}
