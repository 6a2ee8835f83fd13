/*
 * Main menu controller: on start it caps the frame rate at 60, resets the time scale, removes
 * buttons by platform, seeds default volumes and points on first run, and brings in the main panel
 * through Invoke. Each area button queues the GunScanner screen with the area as the level to
 * follow and then opens the loading scene. The sound toggles save a volume of 1 or 0 and broadcast
 * SetSoundVolume so SoundVolume components apply it.
 */
using UnityEngine;

public class TitleScreenController : MonoBehaviour {
	public UIPanelManager PanelManager_Title;
	public GameObject QuitButton;
	public GameObject AchievementsButton;
	public GameObject LeaderboardsButton;
	
	public GameObject SoundController;
	public UIStateToggleBtn SFXToggleButton;
	public UIStateToggleBtn MusicToggleButton;
	
	// Use this for initialization
	void Start () {
		int FPS_setter = 60;
		
		Application.targetFrameRate = FPS_setter;
		
		Time.timeScale = 1.0f;
		
		// Quit is removed on iPhone, achievements on every platform and leaderboards on Android.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Destroy(QuitButton);
		}
		
		Destroy(AchievementsButton);
		
		if(Application.platform == RuntimePlatform.Android)
		{
			Destroy(LeaderboardsButton);
		}
		
		InitializePlayerInfo();
		
		Invoke("Menu", 0);
	}
	
	public void InitializePlayerInfo()
	{
		// All three keys are seeded together, keyed on MusicVolume alone.
		if(!PlayerPrefs.HasKey("MusicVolume"))
		{
			PlayerPrefs.SetFloat("MusicVolume", 1.0f);
			PlayerPrefs.SetFloat("SoundVolume", 1.0f);
			PlayerPrefs.SetInt("Points", 0);
		}
	}
	
	public void Menu()
	{
		print("Main");
		PanelManager_Title.BringIn("Panel_Main");
	}
	
	public void Area1()
	{
		print("Area1");
		
		GlobalVariables.levelToLoad = "Area1";
		// LoadLevelAsync loads GunScanner first and clears it, leaving Area1 for the next loading
		// pass.
		GlobalVariables.screenToLoad = "GunScanner";
		Application.LoadLevel("LoadingScreen");
	}
	
	public void Area2()
	{
		print("Area2");
		
		GlobalVariables.levelToLoad = "Area2";
		GlobalVariables.screenToLoad = "GunScanner";
		Application.LoadLevel("LoadingScreen");
	}
	
	public void Area3()
	{
		print("Area3");
		
		GlobalVariables.levelToLoad = "Area3";
		GlobalVariables.screenToLoad = "GunScanner";
		Application.LoadLevel("LoadingScreen");
	}
	
	public void Quit()
	{
		print("QUIT GAME");
		Application.Quit();
	}
	
	public void MusicToggle()
	{
		// StateNum 0 means on and 1 means off; any other state leaves the saved level as it is,
		// though the broadcast still runs.
		if(MusicToggleButton.StateNum == 0)
		{
			print("--Music On---");
			PlayerPrefs.SetFloat("MusicVolume", 1.0f);
		}
		
		if(MusicToggleButton.StateNum == 1)
		{
			print("--Music Off---");
			PlayerPrefs.SetFloat("MusicVolume", 0);
		}
		
		SoundController.BroadcastMessage("SetSoundVolume");
	}
	public void SFXToggle()
	{
		if(SFXToggleButton.StateNum == 0)
		{
			print("--SFX On---");
			PlayerPrefs.SetFloat("SoundVolume", 1.0f);
		}
		
		if(SFXToggleButton.StateNum == 1)
		{
			print("--SFX Off---");
			PlayerPrefs.SetFloat("SoundVolume", 0);
		}
		
		SoundController.BroadcastMessage("SetSoundVolume");
	}
}
