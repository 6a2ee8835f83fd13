/*
 * Drives the title menu: on start it caps the frame rate at 60, seeds three save profiles on first
 * run, unlocks level 1, plays the title animation half a second later and brings in the main panel
 * one second after that. Profile buttons store the chosen slot in the static profileNumber, which
 * later calls use to build per-profile preference keys, and the play options put a scene name in
 * GlobalVariables.levelToLoad.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
	public UIPanelManager titleMenu;
	public GameObject titleObject;
	public UITextField fieldName;
	
	public GameObject QuitButton;
	
	private Vector3 titleStartPos;
	private Vector3 titleEndPos;
	[System.NonSerialized]
	public static int profileNumber = 0;
	[System.NonSerialized]
	public static bool FPS = false;
	[System.NonSerialized]
	public static string LevelToLoad = string.Empty;

	// Use this for initialization
	void Start () {
		int FPS_setter = 60;
		
		Application.targetFrameRate = FPS_setter;
		
		InitializePlayerInfo();
		
		titleStartPos = titleObject.transform.localPosition;
		titleEndPos = titleStartPos;
		titleEndPos.y -= 5;
		
		Invoke("Begin", 0.5f);
		
		// The quit button survives only on Android.
		if(Application.platform != RuntimePlatform.Android)
		{
			Destroy(QuitButton);
		}
	}
	
	public void InitializePlayerInfo()
	{
		// Only the first slot's name key is checked, so all three slots are seeded together on the
		// first run and never overwritten afterwards.
		if(!PlayerPrefs.HasKey("PlayerName_1"))
		{
			PlayerPrefs.SetString("PlayerName_1", "New Game");
			PlayerPrefs.SetInt("PlayerContinue_1", 0);
			PlayerPrefs.SetString("PlayerLocation_1", "Ruins_terrain");
			
			PlayerPrefs.SetString("PlayerName_2", "New Game");
			PlayerPrefs.SetInt("PlayerContinue_2", 0);
			PlayerPrefs.SetString("PlayerLocation_2", "Ruins_terrain");
						
			PlayerPrefs.SetString("PlayerName_3", "New Game");
			PlayerPrefs.SetInt("PlayerContinue_3", 0);
			PlayerPrefs.SetString("PlayerLocation_3", "Ruins_terrain");
		}
		
		// Level 1 is set again on every start, so a HelperLevel tile numbered 1 stays enabled.
		PlayerPrefs.SetInt("Level1", 1);
		
		Time.timeScale = 1.0f;
	}
	
	public void Begin()
	{
		TitleIn();
		Invoke("Menu", 1);
	}
	
	public void Menu()
	{
		titleMenu.BringIn("Panel_Main");
	}
	
	public void TitleIn()
	{
		titleObject.animation.Play("TitleIn");
	}
	
	public void TitleOut()
	{
		titleObject.animation.Play("TitleOut");		
	}
	
	public void QuitGame()
	{
		print("QUIT GAME");
		Application.Quit();
	}
	
	public void SinglePlayer()
	{
		// With profileNumber 2 this reads PlayerLocation_2, seeded as Ruins_terrain.
		string lastLoc = PlayerPrefs.GetString("PlayerLocation_" + profileNumber);
		print(lastLoc);
		GlobalVariables.levelToLoad = lastLoc;
	}
	
	public void MultiPlayer()
	{
		GlobalVariables.levelToLoad = "CombatTest_MP";
	}
	
	public void MultiPlayerArena()
	{
		GlobalVariables.levelToLoad = "AR";
	}
	
	public void NewProfile(int ProfileSelected)
	{
		profileNumber = ProfileSelected;
		print(ProfileSelected);
		titleMenu.BringIn("Panel_CreateProfile");
	}
	
	public void ContinueProfile(int ProfileSelected)
	{
		profileNumber = ProfileSelected;
		print(ProfileSelected);
		titleMenu.BringIn("Panel_ProfileOptions");
	}
	
	public void LoadLevel()
	{
		GlobalVariables.levelToLoad = "CombatTest 1";
		// Only levelToLoad is set here; LoadLevelAsync uses it when screenToLoad is empty.
		Application.LoadLevel("LoadingScreen");
	}
	
	public void ProfileNameEntered()
	{
		print(fieldName.Text);
		
		PlayerPrefs.SetString("PlayerName_"+profileNumber, fieldName.Text);
		print(PlayerPrefs.GetString("PlayerName_"+profileNumber));
		
		PlayerPrefs.SetInt("PlayerContinue_"+profileNumber, 1);
		
		titleMenu.BringIn("Panel_ProfileOptions");
	}
	
	public void GameCenter()
	{
	}
}
