/*
 * Loads a numbered PNG from the persistent data folder through a file URL, waits for it, and puts
 * it on this object's material as its main texture.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DisplayScreenshot : MonoBehaviour
{
	public IEnumerator DisplayImage (int imageNumber)
	{
		string screenshot = "screenshot" + imageNumber.ToString();
		print (screenshot);
		WWW www = new WWW("file://" + Application.persistentDataPath + "/" + screenshot + ".png");
		print (www);
		yield return www;
		renderer.material.mainTexture = www.texture;
	}
}
