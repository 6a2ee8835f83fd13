/*
 * Tests a Menu component that builds its screens from a sectioned text definition, along with the
 * layout, control, text-file and transition helpers it uses. Scene writes placeholder backdrop and
 * icon files into a temporary resources folder, registers an Area1 scene and builds a Menu fed the
 * Definitions text, with a GameManager as its message target. Each bracketed header starts a menu,
 * and each line after it adds a layout, backdrop, control or on-open action to that menu. The last
 * test checks that a Messenger delivers messages a frame after they are made, and only to active
 * objects tagged gameplay.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
	/// <summary>
	/// main holds one control of each kind plus an action run when it opens; options pauses when
	/// opened; other only resumes; go holds a button that opens menu b, whose controls the test
	/// expects to be drawn.
	/// </summary>
	const string Definitions = "[main]\ntitle: Main_Menu\nlayout: vertical,left,top,10,10,200,300,10\nbackdrop: sky\n" +
		"button: Play level Area1,main\nbutton: Options menu options\nbutton: Site url http://site.example\nbutton: Quit quit now\n" +
		"button: Full fullscreen\nbutton: Ping message Recognizer(off)\ntoggle: Sound sound\nslider: Volume volume,x\neditfield: Name playername\nlabel: FPS _framerate\n" +
		"whitespace: gap\naction: message Recognizer(on)\n[options]\naction: pause\nbutton: Back popmenu\nbutton: image(Icons/gear) menuback main\n" +
		"slider: Quality _quality\n[other]\naction: resume\n[go]\nlayout: vertical,left,top,10,10,200,300,10\nbutton: Go menu b\nlabel: x\n" +
		"[b]\nlayout: vertical,left,top,10,10,200,300,10\nlabel: one\ntoggle: Probe probe\nlabel: a\nlabel: b\nlabel: c\nlabel: d";

	Menu menu;

	void Scene()
	{
		string resources = Path.Combine(Path.GetTempPath(), "menu-resources");
		Directory.CreateDirectory(Path.Combine(resources, "Backdrops"));
		Directory.CreateDirectory(Path.Combine(resources, "Icons"));
		// The image files only need to exist under Backdrops and Icons; their content is a single
		// placeholder character.
		File.WriteAllText(Path.Combine(resources, "Backdrops", "sky.png"), "x");
		File.WriteAllText(Path.Combine(resources, "Icons", "gear.png"), "x");
		Host.ResourcesPath = resources;
		Host.Scene("Area1", () => Make("Level"));
		Host.Build(() =>
		{
			menu = Add<Menu>("Menu");
			menu.menuDefinitions = new TextAsset { text = Definitions };
			menu.defaultLayout = new MenuLayout("");
			menu.messageTarget = Add<GameManager>("Target").gameObject;
		});
	}

	[Fact]
	public void MenusFromTheDefinitionsDriveButtonsAndPrefs()
	{
		// A menu.txt beside the data folder overrides the definitions, as the second test shows,
		// so one left by that test is removed first.
		File.Delete(Path.Combine(Host.DataPath, "../..", "menu.txt"));
		Scene();
		Host.Run(0.2f);
		// Nothing is drawn in the first 0.2 seconds; the main menu is drawn by 0.3 seconds.
		Assert.Empty(Host.Draws);
		Host.Run(0.1f);
		// The underscore in the title becomes a space, and the layout's 10,10 position and 200
		// width appear doubled to 20,20 and 400, as AutoScale doubles them in the layout test.
		Assert.Equal(new Rect(20, 20, 400, (600 + 20) / 12f - 20), Drawn("Main Menu").rect);
		Assert.Equal("sky", Host.Draws[0].texture);
		// The on-open action in main sends Recognizer(on) to the message target, which is logged
		// with spaces around the argument.
		Assert.Contains("Message: Recognizer( on )", Host.Log);
		// The label bound to _framerate reads 50 fps.
		Drawn("50 fps");

		// The toggle, the slider and the edit field each write their own preference key, and the
		// menu records Update Prefs as its last command.
		Host.Click(Drawn("Sound").rect);
		Host.Slide(7);
		Host.TypeText("Ann");
		Host.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal(7, PlayerPrefs.GetInt("volume"));
		Assert.Equal("Ann", PlayerPrefs.GetString("playername"));
		Assert.Equal("Update Prefs", Menu.GetLastCommand());
		// The url button opens its address; the quit button records its argument, quit now, as the
		// last command.
		Host.Click(Drawn("Site").rect);
		Host.Step();
		Assert.Equal("http://site.example", Host.OpenedUrls[0]);
		Host.Click(Drawn("Quit").rect);
		Host.Step();
		Assert.Equal("quit now", Menu.GetLastCommand());
		Host.Click(Drawn("Full").rect);
		Host.Step();
		Assert.True(Screen.fullScreen);
		Host.Click(Drawn("Ping").rect);
		Host.Step();
		Assert.Contains("Message: Recognizer( off )", Host.Log);

		// Opening options runs its pause action; its Back button is not found on that frame and is
		// drawn after the 0.3 second run.
		Host.Click(Drawn("Options").rect);
		Host.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.Null(Host.Find("Back"));
		Host.Run(0.3f);
		// The gear image button, loaded from Icons/gear, returns to main through menuback.
		Host.Click(Drawn("gear").rect);
		Host.Run(0.3f);
		Drawn("Main Menu");
		Host.Click(Drawn("Options").rect);
		Host.Run(0.3f);
		// Sliding the Quality slider to 4 sets the quality level to Beautiful.
		Host.Slide(4);
		Host.Step();
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Host.Click(Drawn("Back").rect);
		Host.Step();
		Host.Run(0.3f);
		Drawn("Main Menu");
		// An unknown menu name leaves the current menu in place.
		menu.LoadMenu("nothing", TransitionType.none);
		Host.Step();
		Drawn("Main Menu");
		// other runs only resume, so timeScale returns to 1 after the options pause.
		menu.LoadMenu("other", TransitionType.none);
		Assert.Equal(1f, Time.timeScale);

		menu.LoadMenu("go", TransitionType.none);
		Host.Step();
		// Go opens menu b; its Probe toggle has not been clicked, so probe reads 0, and b's
		// controls are drawn one frame later.
		Host.Click(Drawn("Go").rect);
		Host.Step();
		Assert.Equal(0, PlayerPrefs.GetInt("probe"));
		Host.Step();
		Drawn("one");
		Drawn("Probe");

		// A level button from a menu opened over a pause still loads the level and the menu.
		menu.LoadMenu("options", TransitionType.none);
		menu.LoadMenu("main", TransitionType.none);
		Host.Run(0.1f);
		// Play's argument Area1,main loads Area1 and then main: the menu hides while the level
		// loads, shows again afterwards and survives the scene change, even though options had
		// paused the game.
		Host.Click(Drawn("Play").rect);
		Host.Step();
		Assert.False(Menu.visible);
		Host.Run(0.2f);
		Assert.Equal("Area1", Application.loadedLevelName);
		Assert.True(Menu.visible);
		Assert.True(menu);
		NoErrors();
	}

	[Fact]
	public void AMenuFileBesideTheDataFolderWinsAndASecondMenuGoes()
	{
		string file = Path.Combine(Host.DataPath, "../..", "menu.txt");
		// CRLF line ends are read, and the underscore in From_File becomes a space in the drawn
		// label.
		File.WriteAllText(file, "[main]\r\nbutton: From_File x\r\n");
		Scene();
		Host.Run(0.3f);
		File.Delete(file);
		Assert.Equal("From File", Host.Draws[0].text);
		// A second Menu is gone after one frame, so only one menu exists at a time.
		Menu second = Add<Menu>("Second");
		Host.Step();
		Assert.False(second);
	}

	[Fact]
	public void LayoutSpecsControlTypesTextFilesAndTransitions()
	{
		// The spec fields are layout type, horizontal and vertical pinning, top-left x and y,
		// width, height and spacing.
		MenuLayout layout = new MenuLayout("vertical,right,bottom,1,2,30,40,5");
		Assert.Equal(new object[] { LayoutType.vertical, HorizontalPinning.right, VerticalPinning.bottom, new Vector2(1, 2), 30, 40, 5 },
			new object[] { layout.buttonLayout, layout.horizontalPinning, layout.verticalPinning, layout.topLeft, layout.width, layout.height, layout.spacing });
		// AutoScale called twice doubles the sizes only once: width 30 becomes 60 and (1,2)
		// becomes (2,4).
		layout.AutoScale();
		layout.AutoScale();
		Assert.Equal(60, layout.width);
		Assert.Equal(new Vector2(2, 4), layout.topLeft);
		// A spec with too few fields gives a horizontal layout 480 wide, and AutoScale leaves that
		// at 480 on a 480-wide screen.
		MenuLayout odd = new MenuLayout("vertical,left");
		Assert.Equal(LayoutType.horizontal, odd.buttonLayout);
		Assert.Equal(480, odd.width);
		Host.ScreenWidth = 480;
		odd.AutoScale();
		Assert.Equal(480, odd.width);
		// A non-numeric coordinate throws FormatException.
		Assert.Throws<System.FormatException>(() => new MenuLayout("vertical,left,top,a,2,3,4,5"));

		// Type names match only in lower case: toggle is an onOffSwitch, while Button is unknown.
		Assert.Equal(ControlType.onOffSwitch, MenuControl.Type("toggle"));
		Assert.Equal(ControlType.joystick, MenuControl.Type("joystick"));
		Assert.Equal(ControlType.unknown, MenuControl.Type("Button"));
		// Control parameters are split on commas.
		Assert.Equal(new[] { "a", "b" }, new MenuControl(ControlType.slider, "go", "a,b").parameters);

		TextFile text = (TextFile)ScriptableObject.CreateInstance(typeof(TextFile));
		// Save then Load turns CRLF into LF and drops the trailing newline.
		text.Save("saved.txt", "one\r\ntwo\n");
		Assert.Equal("one\ntwo", text.Load("saved.txt"));
		// Create, Append, AppendLine and Close write a file two levels above the data folder, and
		// Load on a missing file returns an empty string.
		text.Create("made.txt");
		text.Append("a");
		text.AppendLine("b");
		text.Close();
		Assert.Equal("ab\n", File.ReadAllText(Path.Combine(Host.DataPath, "../..", "made.txt")));
		Assert.Equal(string.Empty, text.Load("missing.txt"));

		// With duration 1 and start offset (100,0), half a second gives (25,0), matching (1 −
		// 0.5)² × 100; after 1.1 s the new controls stand at zero, the old ones at (−100,0), and
		// the two alphas have swapped to 1 and 0.
		UITransition transition = new UITransition(1, new Vector2(100, 0), 0, true);
		Host.Step(0.5f);
		transition.Update();
		Assert.Equal(new Vector2(25, 0), transition.newOffset);
		Host.Step(0.6f);
		transition.Update();
		Assert.Equal(Vector2.zero, transition.newOffset);
		Assert.Equal(new Vector2(-100, 0), transition.oldOffset);
		Assert.Equal(1f, transition.newAlpha.a);
		Assert.Equal(0f, transition.oldAlpha.a);
		Assert.False(transition.removeOldControlsWhenDone);
	}

	/// <summary>
	/// Records each message it receives; each handler is named after a message's functionName.
	/// </summary>
	public class Listener : MonoBehaviour
	{
		public System.Collections.Generic.List<Message> heard = new System.Collections.Generic.List<Message>();
		void _LevelUp(Message m) { heard.Add(m); }
		void _AreaEffect(MessageAreaEffect m) { heard.Add(m); }
		void _AR(Message m) { heard.Add(m); }
		void _LevelFinish(Message m) { heard.Add(m); }
		void _LevelStart(Message m) { heard.Add(m); }
		void _NewTarget(Message m) { heard.Add(m); }
		void _Teleport(Message m) { heard.Add(m); }
	}

	[Fact]
	public void MessagesReachTaggedListenersThroughTheMessengerNextFrame()
	{
		Listener listener = Add<Listener>("Listener");
		// Only active objects tagged gameplay receive messages: Other is untagged and Asleep is
		// inactive.
		listener.tag = "gameplay";
		Listener other = Add<Listener>("Other");
		Listener asleep = Add<Listener>("Asleep");
		asleep.tag = "gameplay";
		asleep.gameObject.active = false;
		// A message made before any Messenger exists never reaches the listener.
		new MessageLevelUp();
		Add<Messenger>("Messenger");
		Host.Step(0.02f);
		Assert.Empty(listener.heard);
		GameObject grenade = Make("grenade");
		// A message is not delivered when it is made, only on the next frame.
		new MessageAreaEffect(grenade, 5, 2, 1.5f);
		Assert.Empty(listener.heard);
		Host.Step(0.02f);
		MessageAreaEffect blast = Assert.IsType<MessageAreaEffect>(Assert.Single(listener.heard));
		Assert.Equal("grenade", blast.origin.name);
		Assert.Equal(new[] { 5f, 2f, 1.5f }, new[] { blast.range, blast.damage, blast.knockback });
		listener.heard.Clear();
		// Several messages made in one frame arrive in the order they were made.
		Message[] sent = { new MessageLevelUp(), new MessageAR(), new MessageLevelFinish(), new MessageLevelStart(), new MessageNewTarget(), new MessageTeleport() };
		Host.Step(0.02f);
		Assert.Equal(sent, listener.heard);
		Assert.Equal(new[] { "_LevelUp", "_AR", "_LevelFinish", "_LevelStart", "_NewTarget", "_Teleport" }, System.Array.ConvertAll(sent, m => m.functionName));
		Assert.Empty(other.heard);
		Assert.Empty(asleep.heard);
		NoErrors();
	}
}
