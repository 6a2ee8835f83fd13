/*
 * Waits until the frame has been rendered, reads the whole screen into an RGB texture, encodes it
 * as PNG, destroys the texture and writes the PNG to SavedScreen.png.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class UploadScreenshot : MonoBehaviour {

	public IEnumerator UploadPNG() {
        yield return(new WaitForEndOfFrame());
        int width = Screen.width;
        int height= Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        System.IO.File.WriteAllBytes (Application.dataPath + "/SavedScreen.png", bytes);
	}

}
