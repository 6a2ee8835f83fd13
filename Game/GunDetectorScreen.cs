/*
 * Runs a three-screen touch menu over the device camera: scanning for a colored gun, confirming a
 * detected one, or showing an info page. OnGUI picks the screen from guiToShow, and each screen
 * draws its textures, hit-tests mouse-up positions against button rects, and then switches
 * guiToShow or leaves the scene. Update recomputes the rx/ry scale from a 960x640 layout, and
 * every drawing method reads it. The scan screen polls the GunDetector component, turns its three
 * part colors into a weapon number and loads that weapon's image. playGame hands the number to the
 * RunTimeScripts object, saves it as LastSelectedGun and loads LoadingScreen.
 */
using UnityEngine;


public class GunDetectorScreen : MonoBehaviour {
		
	/// <summary>
	/// Weapon number that the info screen's play button uses, skipping detection.
	/// </summary>
	private const int defaultGun = 10;
	private const int btn_padding = 20;
			
	public Texture2D stencilImage;
	public Texture2D analyzingImage;
	public Texture2D btnLastRayGun;
	public Texture2D btnBack;
	public Texture2D btnNoRayGun;
	public Texture2D btnPlay;
	public Texture2D btnMore;
	public Texture2D moreInfoScreen;
	public Texture2D blackImage;
	private Texture2D detectedGunImage;
	
	public AudioClip btnPress;
	public AudioClip music;
	
	public int guiToShow = 0; // 0 = scan, 1 = confirm, 2 = more
	
	/// <summary>
	/// Set by detection, by the last-gun button or from defaultGun, and read by playGame.
	/// </summary>
	public int gunNum;
	
	private GunDetector gunDetector;
	
	private float rx;	// width ratio adjustment
	private float ry;	// height ratio adjustment
	
	private float btn_w;
	private float btn_h;
	
	/// <summary>
	/// OnGUI can run several times in a frame while GetMouseButtonUp stays true for that frame;
	/// only the first pass fires a button, because lastTouch is then set and the next passes fail
	/// the 0.1 s check.
	/// </summary>
	private float lastTouch = 0.0f;
	
	
	
	// Use this for initialization
	void Start () {
		gunDetector = GetComponent<GunDetector>();
		
		// GetFloat returns 0 for a missing key, so music plays only once a positive volume has
		// been saved.
		if(PlayerPrefs.GetFloat("MusicVolume") > 0) AudioSource.PlayClipAtPoint(music, new Vector3(0, 0, 0));
	}
	
		
	// Update is called once per frame
	void Update () {
		// Example: on a 1920x1080 screen, rx = 2 and ry = 1.6875, so buttons are 600 by about 127
		// pixels.
		rx = (((float)Screen.width) / 960);
		ry = (((float)Screen.height) / 640);
		
		btn_w = 300 * rx;
		btn_h = 75 * ry;
	}
	
	// resize and launch game
	void playGame() {
		// Stops the camera before leaving; the scene needs an object named RunTimeScripts to
		// receive the number.
		CameraDevice.Instance.Stop();
		
		// tell the Deck to load the screen
		GameObject DeckGO=GameObject.Find("RunTimeScripts");
		DeckGO.SendMessage("setGunNumber", gunNum);
		
		PlayerPrefs.SetInt("LastSelectedGun", gunNum);
		
		Application.LoadLevel("LoadingScreen");
	}
	
	void confirmGUI() {
		
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), blackImage);
		// Fits the 960x640 image by the smaller ratio and centers it on black; at 1920x1080 it is
		// drawn 1620x1080 at x = 150.
		if (rx > ry) {
			GUI.DrawTexture( new Rect((Screen.width-(960 * ry))/2, 0, 960 * ry, 640 * ry), detectedGunImage);
		} else {
			GUI.DrawTexture( new Rect(0, (Screen.height-(640 * rx))/2, 960 * rx, 640 * rx), detectedGunImage);
		}
			
		// Buttons sit 100 design pixels above the bottom edge, with 20 design pixels of side
		// padding.
		Rect btnBackRect = new Rect(btn_padding * rx, Screen.height - (100 * ry),
									btn_w, btn_h);
			
		Rect btnPlayRect = new Rect(Screen.width - btn_w - (btn_padding * rx), Screen.height - (100 * ry),
									btn_w, btn_h);
			
		GUI.DrawTexture(btnBackRect, btnBack);
		GUI.DrawTexture(btnPlayRect, btnPlay);
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnBackRect.Contains(Event.current.mousePosition)) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			guiToShow = 0;
			// Clears the detection; the scan screen jumps straight back here while isGunDetected
			// stays true.
			gunDetector.resetGunDetected();
		}
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnPlayRect.Contains(Event.current.mousePosition)) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			playGame();
		}
		
		// Updated after all checks, so each button in this pass compares against the earlier touch
		// time.
		if (Input.GetMouseButtonUp(0)) {
			lastTouch = Time.time;
		}
	}
	
	void moreInfoGUI() {
		
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), blackImage);
		if (rx > ry) {
			GUI.DrawTexture( new Rect((Screen.width-(960 * ry))/2, 0, 960 * ry, 640 * ry), moreInfoScreen);
		} else {
			GUI.DrawTexture( new Rect(0, (Screen.height-(640 * rx))/2, 960 * rx, 640 * rx), moreInfoScreen);
		}
			
		Rect btnBackRect = new Rect(btn_padding * rx, Screen.height - (100 * ry),
									btn_w, btn_h);
		Rect btnMoreRect = new Rect((Screen.width / 2) - (btn_w/2), Screen.height - (100 * ry),
									btn_w, btn_h);
		Rect btnPlayRect = new Rect(Screen.width - btn_w - (btn_padding * rx), Screen.height - (100 * ry),
									btn_w, btn_h);
			
		GUI.DrawTexture(btnBackRect, btnBack);
		GUI.DrawTexture(btnMoreRect, btnMore);
		GUI.DrawTexture(btnPlayRect, btnPlay);
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnBackRect.Contains(Event.current.mousePosition)) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			guiToShow = 0;
			// Restarts the camera that the scan screen's no-ray-gun button stopped.
			CameraDevice.Instance.Start();
		}
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnMoreRect.Contains(Event.current.mousePosition)) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			// Opens an external web page, and the info screen stays shown.
			Application.OpenURL("http://www.game-info.example/");
		}
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnPlayRect.Contains(Event.current.mousePosition)) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			gunNum = defaultGun;
			playGame();
		}
		
		if (Input.GetMouseButtonUp(0)) {
			lastTouch = Time.time;
		}
	}
	
	void scanImageGUI() {
		
		GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), stencilImage);
			
		Rect btnBackRect = new Rect(btn_padding * rx, Screen.height - (100 * ry),
									btn_w, btn_h);
		
		Rect btnNoRayGunRect = new Rect((Screen.width / 2) - (btn_w/2), Screen.height - (100 * ry),
									btn_w, btn_h);
		
		Rect btnLastRayGunRect = new Rect(Screen.width - btn_w - (btn_padding * rx), Screen.height - (100 * ry),
									btn_w, btn_h);
		
		GUI.DrawTexture(btnBackRect, btnBack);
		GUI.DrawTexture(btnNoRayGunRect, btnNoRayGun);
			
		// The click test below repeats this check, so the undrawn button area does nothing.
		if (PlayerPrefs.HasKey("LastSelectedGun")) {
    		GUI.DrawTexture(btnLastRayGunRect, btnLastRayGun);
		}
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnBackRect.Contains(Event.current.mousePosition)) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			CameraDevice.Instance.Stop();
			// Leaving for the title screen, so the camera is also deinitialized, not just stopped.
			CameraDevice.Instance.Deinit();
			
			GameObject DeckGO=GameObject.Find("RunTimeScripts");
			DeckGO.SendMessage("setScreenToLoad", "TitleScreen");
			Application.LoadLevel("LoadingScreen");
		}
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnLastRayGunRect.Contains(Event.current.mousePosition) && PlayerPrefs.HasKey("LastSelectedGun")) {
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			gunNum = PlayerPrefs.GetInt("LastSelectedGun");
			playGame();
		}
		
		if (Time.time - lastTouch > 0.1 && Input.GetMouseButtonUp(0) && btnNoRayGunRect.Contains(Event.current.mousePosition)) {
			guiToShow = 2;
			AudioSource.PlayClipAtPoint(btnPress, new Vector3(0, 0, 0));
			
			CameraDevice.Instance.Stop();
		}
		
		if (Input.GetMouseButtonUp(0)) {
			lastTouch = Time.time;
		}
		
		// Shows the analyzing image just above the last-gun button slot while the detector checks.
		if (gunDetector.isVerifyingGun) {
			GUI.DrawTexture(new Rect(Screen.width - btn_w - (btn_padding * rx), Screen.height - (200 * ry),
									btn_w, btn_h), analyzingImage);
		}
		
		if (gunDetector.isGunDetected) {
			
			// based on the current gun color detector settings
			
			string imageNum = string.Empty;
			// gunNum = 9*body + 3*nozzle + ammo, giving 0 to 26; unmatched colors add 0. Example:
			// Green body (9), Yellow nozzle (6) and Blue ammo (2) give 17.
			gunNum = 0;
			
			switch (gunDetector.getBodyColor) {
				case GunDetector.GunPartColor.Blue:
					imageNum = "1";
					break;
				case GunDetector.GunPartColor.Green:
					imageNum = "2";
					gunNum = gunNum + 9;
					break;
				case GunDetector.GunPartColor.Red:
					imageNum = "3";
					gunNum = gunNum + 18;
					break;
				default:
					break;
			}
			
			switch (gunDetector.getNozzleColor) {
				case GunDetector.GunPartColor.Blue:
					imageNum = imageNum + "1";
					break;
				case GunDetector.GunPartColor.Green:
					imageNum = imageNum + "2";
					gunNum = gunNum + 3;
					break;
				case GunDetector.GunPartColor.Yellow:
					imageNum = imageNum + "3";
					gunNum = gunNum + 6;
					break;
				default:
					break;
			}
			
			switch (gunDetector.getAmmoColor) {
				case GunDetector.GunPartColor.Blue:
					imageNum = imageNum + "1";
					gunNum = gunNum + 2;
					break;
				case GunDetector.GunPartColor.Red:
					imageNum = imageNum + "2";
					break;
				case GunDetector.GunPartColor.Yellow:
				case GunDetector.GunPartColor.Orange:
					imageNum = imageNum + "3";
					gunNum = gunNum + 1;
					break;
				default:
					break;
			}
			
			// This branch runs on every pass while a gun is detected, so the image from the last
			// pass is released before the new one is loaded.
			if (detectedGunImage != null) {
				Resources.UnloadAsset(detectedGunImage);
				detectedGunImage = null;
			}
			
			// For example, gunNum 17 loads "Weapons/Weapon_17"; the next pass shows the confirm
			// screen.
			detectedGunImage = Resources.Load("Weapons/Weapon_"+gunNum) as Texture2D;
			
			guiToShow = 1;
		} 
	}
	

	void OnGUI() {
		switch(guiToShow) {
			case 0:
				scanImageGUI();
				break;
			case 1:
				confirmGUI();
				break;
			case 2:
				moreInfoGUI();
				break;
		}
	}
}
