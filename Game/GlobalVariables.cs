/*
 * Static fields carry the scene, level and weapon choices across scene loads; the instance setters
 * take object arguments so message-style calls can set them.
 */
using UnityEngine;

public class GlobalVariables : MonoBehaviour {
	static public string screenToLoad = string.Empty;
	static public string levelToLoad = string.Empty;
	static public int GunNumber = 10;
		
	public void setScreenToLoad(object screenName)
	{
		screenToLoad = (string)screenName;
	}
	
	public void setLevelToLoad(object levelName)
	{
		levelToLoad = (string)levelName;	
	}
	
	public void setGunNumber(object gunNum)
	{
		// The cast needs a boxed int; out-of-range values are clamped, so 30 becomes 26.
		GunNumber = Mathf.Clamp((int)gunNum,0, 26);
		Debug.Log("Setting gun number " + GunNumber);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
