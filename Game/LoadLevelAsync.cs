/*
 * Loading-screen coroutine that loads screenToLoad if set, otherwise levelToLoad, clearing
 * screenToLoad first so the next loading pass falls through to the level.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelAsync : MonoBehaviour
{
	AsyncOperation async = null;
	
	void Start()
	{
        StartCoroutine(LoadLevel());
    }
	
	void Update()
	{
	}
	
	public IEnumerator  LoadLevel(){
		string screen = GlobalVariables.screenToLoad;
		if (screen == string.Empty) {
			screen = GlobalVariables.levelToLoad;
		}
		
		GlobalVariables.screenToLoad = string.Empty;
		
		// Start an asynchronous operation to load the level
		
		if (screen != string.Empty) {
			async = Application.LoadLevelAsync(screen);
			yield return async;
		}
		print("Loading complete");
	}
}
