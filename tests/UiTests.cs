/*
 * Tests the UI component that reads control specs, draws menus with GUI and runs their actions,
 * together with the GameManager that loads levels and switches the recognizer and camera objects.
 * Game registers Area1 and Menu scenes and builds one object holding UI and GameManager with
 * default preference values. It then loads Menu and steps once, so the defaults are applied and
 * the root menu is drawn. Control builds one UIControl from a semicolon spec of option fields
 * ending in a rectangle; conditions, radios, sliders, pins and joysticks come from those fields,
 * and PrefsUpdate checks them again after preferences change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests : EngineTest
{
	UI ui;
	GameManager manager;

	void Game()
	{
		// Set before building so the test can show that an existing preference beats its default.
		PlayerPrefs.SetString("name", "kept");
		Host.Scene("Area1", () =>
		{
			Make("Main Camera").AddComponent<Camera>().tag = "MainCamera";
			Make("player_camera");
			Make("recognizer");
			GameObject player = Make("player");
			player.AddComponent<Gun>();
			Add<LevelGoal>("Goal").levelCompleted = 2;
		});
		Host.Scene("Menu", () => Make("Main Camera").AddComponent<Camera>().tag = "MainCamera");
		Host.Build(() =>
		{
			GameObject go = Make("UI");
			ui = go.AddComponent<UI>();
			manager = go.AddComponent<GameManager>();
			ui.messageTarget = go;
			ui.smallSkin = new GUISkin();
			ui.largeSkin = new GUISkin();
			ui.defaultSettings = new[]
			{
				new DefaultValue { variableName = "name", defaultValue = "Player" },
				new DefaultValue { variableName = "lives", valueType = DefaultValue.ValueType.number, defaultValue = "3" },
			};
		});
		Host.LoadScene("Menu");
		Host.Step();
	}

	[Fact]
	public void RootMenuPlaysALevelAndTheGoalShowsTheDebrief()
	{
		Game();
		// Defaults fill only unset keys: name keeps its stored value while lives gets 3.
		Assert.Equal("kept", PlayerPrefs.GetString("name"));
		Assert.Equal(3, PlayerPrefs.GetInt("lives"));
		Assert.Equal(1, PlayerPrefs.GetInt("fixedCamera"));
		Assert.Equal(new[] { "Play", "Main Menu" }, Host.Draws.ConvertAll(d => d.text).ToArray());
		// On the default screen the large skin is used; at width 480 the small one is, as the
		// joystick test checks.
		Assert.Same(ui.largeSkin, GUI.skin);

		// Play shows LOADING for a frame, then Area1 loads with the UI still present, the
		// recognizer object no longer found and the player camera active.
		Host.Click(Drawn("Play").rect);
		Host.Step();
		Drawn("LOADING");
		Host.Step();
		Assert.Equal("Area1", Application.loadedLevelName);
		Assert.True(ui);
		Assert.False(GameObject.Find("recognizer"));
		Assert.True(manager.player_camera.active);
		Assert.Equal(20, Spawn.totalSpawnBudget);

		PlayerPrefs.SetInt("score", 42);
		// Reaching the goal writes level 2 as the maximum completed and the score 42 as its high
		// score between 0.9 and 1.1 seconds later, and pauses the game for the debrief.
		GameObject.Find("Goal").SendMessage("OnTriggerEnter");
		Host.Run(0.9f);
		Assert.Equal(0, PlayerPrefs.GetInt("max_level_completed"));
		Host.Run(0.2f);
		Assert.Equal(2, PlayerPrefs.GetInt("max_level_completed"));
		Assert.Equal(42, PlayerPrefs.GetInt("level_2_highscore"));
		Assert.Equal(0f, Time.timeScale);
		Host.Step();
		Drawn("Level Complete");
		Drawn("42");
		// Continue restores timeScale within two frames and returns to the main menu.
		Host.Click(Drawn("Continue").rect);
		Host.Step();
		Host.Step();
		Assert.Equal(1f, Time.timeScale);
		Drawn("Main Menu");
		NoErrors();
	}

	[Fact]
	public void GameManagerRoutesLevelsRecognizerAndGun()
	{
		Game();
		PlayerPrefs.SetInt("level_2_highscore", 50);
		PlayerPrefs.SetInt("max_level_completed", 5);
		PlayerPrefs.SetInt("score", 10);
		// EndOfLevel keeps the higher saved values: a high score of 50 and a maximum level of 5
		// are not lowered by score 10 and level 2.
		ui.StartCoroutine(ui.LoadMenu("debrief", false));
		manager.StartCoroutine(manager.EndOfLevel(2));
		Host.Run(1.1f);
		Assert.Equal(50, PlayerPrefs.GetInt("level_2_highscore"));
		Assert.Equal(5, PlayerPrefs.GetInt("max_level_completed"));

		Host.LoadScene("Menu");
		Host.Step();
		// The debrief started earlier is drawn again after the scene change, showing the score 10.
		Assert.Equal(new[] { "Continue", "10", "Level Complete" }, Host.Draws.ConvertAll(d => d.text).ToArray());
		ui.StartCoroutine(ui.LoadMenu("root", false));
		manager.ExitLevel();
		Host.Step();
		Drawn("Main Menu");

		Host.LoadScene("Area1");
		// Recognizer on turns the recognizer on and the player camera off; with usingARRecognizer
		// false, on leaves the recognizer off.
		manager.Recognizer("on");
		Assert.True(manager.recognizer.active);
		Assert.False(manager.player_camera.active);
		manager.usingARRecognizer = false;
		manager.Recognizer("off");
		manager.Recognizer("on");
		Assert.False(manager.recognizer.active);
		PlayerPrefs.SetInt("barrel", 2);
		// UpdateGun copies the barrel preference into the player's Gun within a frame.
		manager.UpdateGun();
		Host.Step(0.02f);
		Gun gun = (Gun)manager.player.GetComponent(typeof(Gun));
		Assert.Equal(2, gun.barrelType);
		NoErrors();
	}

	/// <summary>The first field is read only as a layer, so a spec without one gets "L1".</summary>
	UIControl Control(string spec, Texture2D image = null)
	{
		return new UIControl(ui, "test", 1024, 768, spec.StartsWith("L") ? spec : "L1;" + spec, image);
	}

	[Fact]
	public void ControlSpecsAndConditions()
	{
		Game();
		// Fields: layer 3, a grow factor, normal and active opacity, the condition lives greater
		// than 2, a message action with two arguments, then x, y, width and height.
		UIControl c = Control("L3;grow=1.5;opacity=0.5,0.8;if=lives,gt,2;message=Hello,World;10,20,30,40");
		Assert.Equal(3, c.layer);
		Assert.Equal(1.5f, c.grow);
		Assert.Equal(0.5f, c.opacity.a);
		Assert.Equal(0.8f, c.opacityActive.a);
		Assert.Equal(new Rect(10, 20, 30, 40), c.rectOrig);
		Assert.False(c.passive);
		Assert.Equal("message: Hello World", c.actionList[0].Description());
		Assert.True(c.enabled);
		// lives 2 fails greater-than 2, so PrefsUpdate disables the control.
		PlayerPrefs.SetInt("lives", 2);
		c.PrefsUpdate();
		Assert.False(c.enabled);
		// Labels are passive, and an action control with no grow field gets 1.1.
		Assert.True(Control("label=x;1,2,3").passive);
		Assert.Equal(1.1f, Control("loadmenu=root;0,0,1,1").grow);

		PlayerPrefs.SetString("level", "ab");
		// With lives 2 and level ab, each row gives the comparison, its value and whether the
		// control should be enabled.
		var cases = new (string variable, string comparison, string value, bool enabled)[]
		{
			("lives", "lt", "3", true), ("lives", "is", "2", false), ("level", "is", "ab", true), ("level", "within", "xaby", true),
			("level", "notwithin", "xyz", true), ("level", "contains", "b", true), ("level", "notcontains", "b", false), ("lives", "odd", "1", true),
		};
		foreach (var test in cases)
			Assert.True(test.enabled == Control("if=" + test.variable + "," + test.comparison + "," + test.value + ";0,0,1,1").enabled, test.comparison);
		// "==" and "!=" hold an '=', which the spec splits on, so they are set on the control.
		c.conditionalComparison = "==";
		c.conditionalValue = "2";
		c.PrefsUpdate();
		Assert.True(c.enabled);
		c.conditionalComparison = "!=";
		c.PrefsUpdate();
		Assert.False(c.enabled);

		// A radio is shown at opacity 0 until its action sets mode to 2, then at 1.
		UIControl radio = Control("radio=mode,2;0,0,10,10");
		Assert.Equal(0f, radio.opacity.a);
		ui.controls = new[] { radio };
		radio.Action();
		Assert.Equal(2, PlayerPrefs.GetInt("mode"));
		Assert.Equal(1f, radio.opacity.a);
		// Slider labels need one per value in the range: 0 to 2 takes three, so two labels give
		// none.
		Assert.Null(Control("slider=vol,0,2,a|b;0,0,1,1").sliderLabels);
		Assert.Equal(3, Control("slider=vol,0,2,a|b|c;0,0,1,1").sliderLabels.Length);
		// Right pinning at the 1024 design width on the 960-wide screen moves x 1000 to 1000 −
		// 1024 + 960 = 936.
		Assert.Equal(new Rect(936, 0, 0, 0), Control("pin=1,0;1000,0,0,0").rect);
		Host.ScreenWidth = 480;
		// At width 480 sizes are halved: −104,0,100,20 becomes −52,0,50,10.
		Assert.Equal(new Rect(-52, 0, 50, 10), Control("pin=0,0;-104,0,100,20").rect);
	}

	[Fact]
	public void ControlsDrawLabelsAndGaugesAndRunActions()
	{
		Game();
		Texture2D bar = Scenes.Texture("bar");
		PlayerPrefs.SetInt("hp", 25);
		PlayerPrefs.SetInt("lives", 3);
		ui.controls = new[]
		{
			Control("label='Go';0,0,10,10"), Control("label=name;0,10,10,10"), Control("label=lives,number;0,20,10,10"),
			Control("label=_framerate;0,30,10,10"),
			Control("pin=0,0;gauge=hp,0,100,right,stretch;100,100,200,10", bar), Control("pin=0,0;gauge=lives,0,5,right,replicate;500,100,20,10", bar),
		};
		// Draws come back in reverse control order, so draws[7] is the first label: quoted text is
		// literal, a bare name reads a preference, number formats it, and _framerate shows the
		// frame rate. The stretch gauge at 25 of 100 is 50 of 200 wide, right-aligned at 100 + 200
		// − 50 = 250; the replicate gauge draws three 20-wide copies leftwards from 500.
		Host.Run(1.1f);
		List<Draw> draws = Host.Draws;
		Assert.Equal(new[] { "Go", "kept", "3", "50 fps" }, new[] { draws[7].text, draws[6].text, draws[5].text, draws[4].text });
		Assert.Equal(new Rect(250, 100, 50, 10), draws[3].rect);
		Assert.Equal(new[] { 500f, 480f, 460f }, draws.FindAll(d => d.texture == "bar" && d.rect.width == 20).ConvertAll(d => d.rect.x).ToArray());
		// A label is drawn over its control's image.
		ui.controls = new[] { Control("label='Over';0,0,10,10", bar) };
		Host.Step();
		Assert.Equal(new[] { "bar", null }, Host.Draws.ConvertAll(d => d.texture).ToArray());
		// A transition starts new controls at the initial alpha and old ones where they stand.
		UITransition transition = new UITransition(1, new Vector2(100, 0), 0.2f, false);
		transition.Update();
		Assert.Equal(new[] { 0.2f, 1 }, new[] { transition.newAlpha.a, transition.oldAlpha.a });
		Assert.Equal(Vector2.zero, transition.oldOffset);

		GameObject target = Make("Target");
		target.AddComponent<GameManager>();
		ui.messageTarget = target;
		// The message reaches the new target, whose GameManager logs an error because that object
		// has no recognizer.
		Control("message=Recognizer,on;0,0,1,1").Action();
		Assert.Contains(Host.Log, line => line.StartsWith("Error -- missing recognizer"));
		Control("timescale=0.5;0,0,1,1").Action();
		Assert.Equal(0.5f, Time.timeScale);
		// loadmenu replaces and addmenu stacks: debrief plus root makes 5 controls, and dropping
		// debrief leaves root's 2.
		Control("loadmenu=debrief;0,0,1,1").Action();
		Control("addmenu=root;0,0,1,1").Action();
		Host.Step();
		Assert.Equal(5, ui.controls.Length);
		Control("dropmenu=debrief;0,0,1,1").Action();
		Assert.Equal(2, ui.controls.Length);
		Control("popmenu;0,0,1,1").Action();
		Control("rootmenu;0,0,1,1").Action();
		Host.Step();
		Drawn("Main Menu");
		// The extra menu is drawn from UI/extra under the resources path, where the picture file
		// shows as an image.
		string resources = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ui-resources", "UI", "extra");
		System.IO.Directory.CreateDirectory(resources);
		System.IO.File.WriteAllText(System.IO.Path.Combine(resources, "picture.png"), "x");
		Host.ResourcesPath = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(resources));
		Control("loadmenu=extra;0,0,1,1").Action();
		Host.Step();
		Drawn("picture");
		// leveladd brings Area1's objects into the scene while Menu stays the loaded level.
		Control("leveladd=Area1;0,0,1,1").Action();
		Host.Step();
		Host.Step();
		Assert.True(GameObject.Find("Goal"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void JoysticksFollowKeysMouseAndTouches()
	{
		Game();
		UIControl keys = Control("joystick=keyboard;0,0,100,100");
		Host.SetAxis("Horizontal", 1);
		Host.SetAxis("Vertical", 1);
		// The mouse at three quarters across a 960x640 screen and at mid-height reads (0.5, 0);
		// both keyboard axes at 1 read 0.7071 on x, that is 1 / √2.
		Host.MoveMouse(960 * 0.75f, 640 * 0.5f);
		UIControl mouse = Control("joystick=mouse;0,0,100,100");
		ui.controls = new[] { keys, mouse };
		Host.Step();
		Assert.Equal(0.7071f, UI.Joystick(UIJoystick.keyboard).x, 3);
		Assert.Equal(new Vector2(0.5f, 0), UI.Joystick(UIJoystick.mouse));
		// A second UI goes at once and leaves the joysticks alone.
		Host.Build(() => Make("UI2").AddComponent<UI>().defaultSettings = new DefaultValue[0]);
		Host.Step();
		Assert.False(GameObject.Find("UI2"));
		Assert.Equal(0.7071f, UI.Joystick(UIJoystick.keyboard).x, 3);
		// Relative mode follows its preference.
		UIControl relative = Control("joystick=mouse,10,relative;0,0,1,1");
		Assert.False(relative.joystickRelative);
		PlayerPrefs.SetInt("relative", 1);
		relative.PrefsUpdate();
		Assert.True(relative.joystickRelative);

		// Touch y is measured from the bottom of the 640-high screen, so y 480 is GUI y 160, the
		// stick's centre at (160,160); moving to x 220, 60 to the right, reads full right as
		// (1,0).
		UIControl stick = Control("pin=0,0;joystick=mouse,10;100,100,120,120");
		ui.controls = new[] { stick };
		UI.touchMode = true;
		Host.Touch(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(160, 640 - 160) });
		Host.Step();
		Assert.True(UI.IsJoystickActive(UIJoystick.mouse));
		Host.Touch(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(220, 640 - 160) });
		Host.Step();
		Assert.Equal(new Vector2(1, 0), UI.Joystick(UIJoystick.mouse));
		Host.Touch(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(210, 640 - 160) });
		Host.Step();
		Assert.False(UI.IsJoystickActive(UIJoystick.mouse));
		UI.touchMode = false;

		// At width 480 the UI uses the small skin by the end of 1.1 seconds.
		Host.ScreenWidth = 480;
		Host.Run(1.1f);
		Assert.Same(ui.smallSkin, GUI.skin);
	}
}
