/*
 * Level-select tile that, on each enable, labels itself with its level number and, when the saved
 * progress for that level is zero or missing (GetInt then returns 0), disables its button and
 * hides its stars and background.
 */
using UnityEngine;

public class HelperLevel : MonoBehaviour {
	public int LevelNumber = 0;
	public UIBtnChangePanel Button;
	public SpriteText ProfileName;
	
	public GameObject BackGround;
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	
	GameObject RunTimeScripts;
	// Use this for initialization
	void Start () {
	RunTimeScripts = GameObject.Find("RunTime_Scripts");
	}
	
	void OnEnable()
	{
		ProfileName.Text = "" + LevelNumber;
		
		int Level = PlayerPrefs.GetInt("Level" + LevelNumber);
		print(Level);
		
		if(Level <= 0)
		{
			Button.controlIsEnabled = false;
			Star1.active = false;
			Star2.active = false;
			Star3.active = false;
			
			BackGround.active = false;
		}
	}
}
