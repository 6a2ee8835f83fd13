/*
 * Tests two title screens. TitleScene builds a TitleScreen with a panel manager holding main,
 * create-profile and profile-option panels, a slot for profile 2 and a button for level 2. That
 * TitleScreen seeds profile preferences, plays the title animation, brings in the main panel and
 * fills the slot and button from preferences. Controller instead loads the registered TitleScreen
 * scene and returns its TitleScreenController, whose tests cover area buttons, sound toggles and
 * the buttons that depend on Host.Platform.
 */
using UnityEngine;
using Xunit;

public class TitleTests : EngineTest
{
	TitleScreen title;
	UIPanelManager panels;
	HelperProfile profile;
	HelperLevel level2;

	void TitleScene()
	{
		Host.Scene("LoadingScreen", () => Make("Loading").AddComponent<LoadLevelAsync>());
		Host.Scene("CombatTest 1", () => Make("Level"));
		Host.Build(() =>
		{
			GameObject scripts = Make("RunTime_Scripts");
			title = scripts.AddComponent<TitleScreen>();
			panels = Add<UIPanelManager>("Panels");
			GameObject main = Make("Panel_Main", panels.gameObject);
			Make("Panel_CreateProfile", panels.gameObject);
			Make("Panel_ProfileOptions", panels.gameObject);
			title.titleMenu = panels;
			title.titleObject = Make("Title");
			Animation animation = title.titleObject.AddComponent<Animation>();
			Clip(animation, "TitleIn");
			Clip(animation, "TitleOut");
			title.fieldName = Add<UITextField>("Name");
			title.QuitButton = Make("QuitButton");
			GameObject slot = Make("Slot2", main);
			profile = slot.AddComponent<HelperProfile>();
			profile.ProfileNumber = 2;
			profile.ProfileName = slot.AddComponent<SpriteText>();
			GameObject levelButton = Make("Level2", main);
			level2 = levelButton.AddComponent<HelperLevel>();
			level2.LevelNumber = 2;
			level2.Button = levelButton.AddComponent<UIBtnChangePanel>();
			level2.ProfileName = levelButton.AddComponent<SpriteText>();
			level2.BackGround = Make("Back", levelButton);
			level2.Star1 = Make("Star1", levelButton);
			level2.Star2 = Make("Star2", levelButton);
			level2.Star3 = Make("Star3", levelButton);
			// Deactivating the whole tree and reactivating only the manager leaves every panel
			// hidden until the manager brings one in.
			panels.gameObject.SetActiveRecursively(false);
			panels.gameObject.active = true;
		});
	}

	[Fact]
	public void ProfilesAreSeededAndAChosenProfileLoadsItsLevel()
	{
		TitleScene();
		Host.Step();
		// The first frame seeds unset profiles: name New Game, location Ruins_terrain, and Level1
		// unlocked.
		Assert.Equal("New Game", PlayerPrefs.GetString("PlayerName_3"));
		Assert.Equal("Ruins_terrain", PlayerPrefs.GetString("PlayerLocation_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
		// TitleIn starts between 0.45 and 0.55 seconds, and Panel_Main comes in between 1.45 and
		// 1.55 seconds.
		Host.Run(0.45f);
		Assert.False(title.titleObject.animation.IsPlaying("TitleIn"));
		Host.Run(0.1f);
		Assert.True(title.titleObject.animation.IsPlaying("TitleIn"));
		Host.Run(0.9f);
		Assert.Null(panels.CurrentPanel);
		Host.Run(0.1f);
		Assert.Equal("Panel_Main", panels.CurrentPanel.name);
		Assert.Equal("New Game", profile.ProfileName.Text);
		// The level button labels itself with its level number and stays disabled and without
		// stars while Level2 is not unlocked.
		Assert.Equal("2", level2.ProfileName.Text);
		Assert.False(level2.Button.controlIsEnabled);
		Assert.False(level2.Star1.active);
		// The quit button is kept on the host's default platform; on iPhone it is destroyed, as
		// the next test checks.
		Assert.True(title.QuitButton);

		// Selecting a slot whose name is still New Game opens Panel_CreateProfile and hides
		// Panel_Main.
		profile.SendMessage("ProfileSelected");
		Assert.Equal("Panel_CreateProfile", panels.CurrentPanel.name);
		Assert.False(GameObject.Find("Panel_Main"));
		title.fieldName.Text = "Ann";
		// Entering a name saves it under the slot's number, sets PlayerContinue for that slot to
		// 1, and moves on to the options panel.
		title.SendMessage("ProfileNameEntered");
		Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName_2"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerContinue_2"));
		Assert.Equal("Panel_ProfileOptions", panels.CurrentPanel.name);
		panels.BringIn("Panel_Main");
		Assert.Equal("Ann", profile.ProfileName.Text);
		// Once the slot is named, selecting it goes straight to the options and records profile 2
		// as current.
		profile.SendMessage("ProfileSelected");
		Assert.Equal("Panel_ProfileOptions", panels.CurrentPanel.name);
		Assert.Equal(2, TitleScreen.profileNumber);

		PlayerPrefs.SetString("PlayerLocation_2", "Area3");
		// SinglePlayer copies the profile's saved location into levelToLoad; after LoadLevel, two
		// frames later the loaded level is CombatTest 1.
		title.SendMessage("SinglePlayer");
		Assert.Equal("Area3", GlobalVariables.levelToLoad);
		title.SendMessage("LoadLevel");
		Host.Step();
		Host.Step();
		Assert.Equal("CombatTest 1", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void SavedProfilesAndUnlockedLevelsAreKeptAndTheQuitButtonIsAndroidOnly()
	{
		Host.Platform = RuntimePlatform.IPhonePlayer;
		// With PlayerName_1 already saved, seeding writes no PlayerName_2 and keeps the saved
		// name, unlike the empty start in the first test.
		PlayerPrefs.SetString("PlayerName_1", "Bo");
		PlayerPrefs.SetInt("Level2", 1);
		TitleScene();
		Host.Run(1.6f);
		Assert.Equal("Bo", PlayerPrefs.GetString("PlayerName_1"));
		Assert.False(PlayerPrefs.HasKey("PlayerName_2"));
		// Level2 set to 1 enables its button and shows its first star.
		Assert.True(level2.Button.controlIsEnabled);
		Assert.True(level2.Star1.active);
		Assert.False(title.QuitButton);
	}

	TitleScreenController Controller()
	{
		Scenes.Register();
		Host.LoadScene("TitleScreen");
		Host.Step();
		return (TitleScreenController)GameObject.Find("TitleScripts").GetComponent(typeof(TitleScreenController));
	}

	static AudioSource Source(string name) { return GameObject.Find(name).audio; }

	[Fact]
	public void AreaButtonsGoThroughTheGunScannerToTheArea()
	{
		TitleScreenController controller = Controller();
		Assert.Equal("Panel_Main", controller.PanelManager_Title.CurrentPanel.name);
		// An area button sets levelToLoad to the area and screenToLoad to GunScanner, so
		// LoadingScreen goes to the scanner first.
		controller.SendMessage("Area2");
		Assert.Equal("Area2", GlobalVariables.levelToLoad);
		Assert.Equal("GunScanner", GlobalVariables.screenToLoad);
		Host.Step();
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Host.Step();
		Assert.Equal("GunScanner", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void SoundTogglesAndPlatformButtons()
	{
		TitleScreenController controller = Controller();
		Assert.True(controller.QuitButton);
		Assert.False(controller.AchievementsButton);
		Assert.False(controller.LeaderboardsButton);
		// The music's Mix of 0.5 is the volume it returns to when unmuted.
		GameObject music = GameObject.Find("Music");
		((SoundVolume)music.GetComponent(typeof(SoundVolume))).Mix = 0.5f;
		controller.MusicToggleButton.StateNum = 1;
		// MusicToggle in state 1 mutes the music and saves MusicVolume as 0 without touching SFX;
		// state 0 restores the 0.5 mix, and SFXToggle does the same for the SFX source.
		controller.SendMessage("MusicToggle");
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(0f, Source("Music").volume);
		Assert.Equal(1f, Source("SFX").volume);
		controller.MusicToggleButton.StateNum = 0;
		controller.SendMessage("MusicToggle");
		Assert.Equal(0.5f, Source("Music").volume);
		controller.SFXToggleButton.StateNum = 1;
		controller.SendMessage("SFXToggle");
		Assert.Equal(0f, Source("SFX").volume);
		controller.SFXToggleButton.StateNum = 0;
		controller.SendMessage("SFXToggle");
		// Pause and UnPause on the music object silence it and restore its mix.
		music.SendMessage("Pause");
		Assert.Equal(0f, Source("Music").volume);
		music.SendMessage("UnPause");
		Assert.Equal(0.5f, Source("Music").volume);

		// Escape quits on the default platform; on iPhone it does not, and the leaderboards button
		// appears in place of the quit button.
		Host.Press(KeyCode.Escape);
		Host.Release(KeyCode.Escape);
		Host.Step();
		Assert.True(Host.QuitCalled);

		Host.Reset();
		Host.Platform = RuntimePlatform.IPhonePlayer;
		controller = Controller();
		Assert.False(controller.QuitButton);
		Assert.True(controller.LeaderboardsButton);
		Host.Release(KeyCode.Escape);
		Host.Step();
		Assert.False(Host.QuitCalled);
		NoErrors();
	}
}
