using UnityEngine;

public class GameCenterController: MonoBehaviour {
	[System.NonSerialized]
	public static bool created = false;
	// Use this for initialization
	void Awake() {
		// Keeps this object alive across scene loads, so the post methods stay reachable from
		// later scenes.
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
	}
	
	public void GC_LogIn()
	{
	}
	
	public void GC_Leaderboards()
	{
	}
	
	public void GC_PostLeaderboard_Farm(float time)
	{
	}
	
	public void GC_PostLeaderboard_Town(float time)
	{
	}
	
	public void GC_PostLeaderboard_Base(float time)
	{
	}
	
	void Main(){}
}
