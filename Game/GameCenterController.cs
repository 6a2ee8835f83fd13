/*
 * Signs the local user into the platform social service on start and reports times to three named
 * leaderboards through Unity's Social API. Awake keeps the object alive across scene loads, so one
 * instance can serve every later scene.
 */
using UnityEngine;

public class GameCenterController: MonoBehaviour {
	[System.NonSerialized]
	public static bool created = false;
	// Use this for initialization
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
		GC_LogIn();
	}
	
	public void GC_LogIn()
	{
		Social.localUser.Authenticate(success => Debug.Log("Game Center sign-in: " + success));
	}
	
	public void GC_Leaderboards()
	{
		Social.ShowLeaderboardUI();
	}
	
	public void GC_PostLeaderboard_Farm(float time)
	{
		PostTime(time, "Farm");
	}
	
	public void GC_PostLeaderboard_Town(float time)
	{
		PostTime(time, "Town");
	}
	
	public void GC_PostLeaderboard_Base(float time)
	{
		PostTime(time, "Base");
	}
	
	// Time leaderboards count hundredths of a second, so 95.5 s posts 9550.
	void PostTime(float time, string leaderboard)
	{
		Social.ReportScore((long)Mathf.Round(time * 100), leaderboard, success => Debug.Log("Posted " + time + " to " + leaderboard + ": " + success));
	}
}
