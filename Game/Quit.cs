using UnityEngine;

public class Quit : MonoBehaviour {
	
	// Update is called once per frame
	void Update () 
	{
		// Only Android reacts to the Escape key, which is how its back button arrives.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}
}
