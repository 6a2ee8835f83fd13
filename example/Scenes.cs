// The host's part of the game's main path: each scene holds only the objects its components need,
// with their inspector fields set as the scene files would set them.
using UnityEngine;

/// <summary>
/// Builders for each scene. The object names they give are the ones Program looks up with
/// GameObject.Find (TitleScripts, Panels, ARCamera, Gun), so renaming one breaks that lookup.
/// </summary>
public static class Scenes
{
	public static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// A null parent is false under Unity's object test, so the object stays at the root.
		if (parent) go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Every texture is a blank 1x1, and only its name sets it apart.
	/// </summary>
	public static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

	/// <summary>Registers TitleScreen, LoadingScreen, GunScanner and Area1.</summary>
	public static void Register()
	{
		Host.Scene("TitleScreen", TitleScreen);
		Host.Scene("LoadingScreen", () => Make("LoadingScreen").AddComponent<LoadLevelAsync>());
		Host.Scene("GunScanner", GunScanner);
		Host.Scene("Area1", Area1);
	}

	public static void TitleScreen()
	{
		GameObject scripts = Make("TitleScripts");
		TitleScreenController title = scripts.AddComponent<TitleScreenController>();
		scripts.AddComponent<Quit>();
		GameObject panels = Make("Panels");
		title.PanelManager_Title = panels.AddComponent<UIPanelManager>();
		// Panel_Main starts inactive, so it shows only once something activates it, as
		// UIPanelManager.BringIn does.
		Make("Panel_Main", panels.transform).active = false;
		title.QuitButton = Make("QuitButton", panels.transform);
		title.AchievementsButton = Make("AchievementsButton", panels.transform);
		title.LeaderboardsButton = Make("LeaderboardsButton", panels.transform);
		title.SFXToggleButton = Make("SFXToggle", panels.transform).AddComponent<UIStateToggleBtn>();
		title.MusicToggleButton = Make("MusicToggle", panels.transform).AddComponent<UIStateToggleBtn>();
		title.SoundController = Make("SoundController");
		// Makes one child per mode, named Music and SFX by ToString, each with its own AudioSource
		// wired to its SoundVolume.
		foreach (AudioType mode in new[] { AudioType.Music, AudioType.SFX })
		{
			GameObject source = Make(mode.ToString(), title.SoundController.transform);
			SoundVolume volume = source.AddComponent<SoundVolume>();
			volume.AudioComp = source.AddComponent<AudioSource>();
			volume.Mode = mode;
		}
	}

	public static void GunScanner()
	{
		Make("RunTimeScripts").AddComponent<GlobalVariables>();
		GameObject camera = Make("ARCamera");
		// QCARBehaviour starts the camera in Start and then calls its registered handlers each
		// Update while the camera runs.
		camera.AddComponent<QCARBehaviour>();
		camera.AddComponent<TrackerEventHandler>();
		camera.AddComponent<GunDetector>();
		GunDetectorScreen screen = camera.AddComponent<GunDetectorScreen>();
		screen.stencilImage = Texture("stencil");
		screen.analyzingImage = Texture("analyzing");
		screen.btnLastRayGun = Texture("btnLastRayGun");
		screen.btnBack = Texture("btnBack");
		// Program passes btnNoRayGun and btnPlay to Host.Find to click those buttons, so these
		// texture names must stay as they are.
		screen.btnNoRayGun = Texture("btnNoRayGun");
		screen.btnPlay = Texture("btnPlay");
		screen.btnMore = Texture("btnMore");
		screen.moreInfoScreen = Texture("moreInfo");
		screen.blackImage = Texture("black");
	}

	public static void Area1()
	{
		GameObject gun = Make("Gun");
		Gun_Controller controller = gun.AddComponent<Gun_Controller>();
		controller.GunBody = Parts("Body", gun.transform);
		controller.GunAttachmentFront = Parts("Front", gun.transform);
		controller.GunAttachmentTop = Parts("Top", gun.transform);
		controller.FireRate = new float[27];
		// Rate i is 0.1 + 0.01i, so index 0 gives 0.1 and index 26 gives 0.36.
		for (int i = 0; i < 27; i++) controller.FireRate[i] = 0.1f + i * 0.01f;
	}

	/// <summary>
	/// Makes three children under parent, named name0, name1 and name2 in index order, which is the
	/// index Shown reports.
	/// </summary>
	private static GameObject[] Parts(string name, Transform parent)
	{
		return new[] { Make(name + "0", parent), Make(name + "1", parent), Make(name + "2", parent) };
	}

	/// <summary>Which of three parts is shown, or -1.</summary>
	public static int Shown(GameObject[] parts) { return System.Array.FindIndex(parts, p => p.active); }
}
