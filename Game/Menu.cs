/*
 * Drives a menu system defined in text. Start keeps one persistent instance and takes its
 * definitions from TextFile.Load of menu.txt, or from the assigned asset when that returns empty.
 * After a short delay it opens the "main" section. LoadMenu parses a bracketed section into
 * parallel control arrays, runs action lines at once, and pushes the section name onto a history
 * that popmenu walks back through. OnGUI draws the controls each frame through ButtonRect, sends
 * button arguments to navigation, level loading, messages or lastCommand, and binds toggles,
 * sliders and edit fields to PlayerPrefs. A change of backdrop slides the old and new textures
 * across the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Menu : MonoBehaviour
{
	/// <summary>
	/// This flag is static, so it survives level loads; a second Menu that starts later sees it set
	/// and destroys its own object.
	/// </summary>
	private static bool singleton = false;
	public TextAsset menuDefinitions;
	private TextFile mf;
	private string menuText;
	/// <summary>
	/// Holds a button's two arguments when its first argument is unrecognised, or "Update Prefs"
	/// after a toggle or slider change. It stays set until ClearLastCommand is called.
	/// </summary>
	public static string lastCommand = String.Empty;
	/// <summary>
	/// LoadLevelAsync clears this while a level loads and sets it again only when a follow-up menu
	/// is named.
	/// </summary>
	public static bool visible = true;
	public GameObject messageTarget;
	public GUISkin skin, skinLarge;
	public MenuLayout defaultLayout;
	public float transitionTime = 0.25f;
	public bool autoScale = true;

	// Current menu user interface parameters
	private string ui_title;
	/// <summary>
	/// The ui_ arrays are parallel: index i of each one describes the i-th control of the current
	/// section, and ui_imageRefs[i] is an index into ui_images, or -1 for a text caption.
	/// </summary>
	private string[] ui_items;
	private string[] ui_captions;
	private string[] ui_arg1;
	private string[] ui_arg2;
	private int[] ui_imageRefs;
	private Texture2D[] ui_images;

	/// <summary>
	/// A stack of section names in load order; every LoadMenu call pushes one, back navigation
	/// included.
	/// </summary>
	private Array history;

	private MenuLayout currentLayout;
	private Texture2D currentBackdrop;
	private Texture2D oldBackdrop;

	private bool transitioning = false;
	private float transitionBegan;
	/// <summary>
	/// The offset is one screen width, negative for forward, so the old backdrop leaves to the left
	/// and the new one enters from the right.
	/// </summary>
	private Vector2 transitionOffset;
	
	private MenuControl[] controlList;
	private object[] backdrops;
	private AsyncOperation asyncLevelLoad;

	public void Start() 
	{
		// A surviving instance already exists, so this duplicate removes itself.
		if (singleton)
			DestroyObject (gameObject);
		else
		{
			singleton = true;
			DontDestroyOnLoad (this);
			mf = ScriptableObject.CreateInstance (typeof(TextFile)) as TextFile;
			// Sections without a layout line fall back to defaultLayout, so it is scaled once here
			// before any parsing.
			if (autoScale) 
				defaultLayout.AutoScale ();
			menuText = mf.Load ("menu.txt");
			if (menuText == String.Empty) {
				menuText = menuDefinitions.text;
			}

			// The delayed coroutine creates history, so LoadMenu cannot run before it; OnGUI draws
			// nothing until then.
			StartCoroutine (LoadRootMenu ("main"));
		}

		StartCoroutine (PreloadBackdrops ());
	}

	public IEnumerator PreloadBackdrops()
	{
		yield return new WaitForSeconds (0.25f);
		backdrops = Resources.LoadAll ("Backdrops", typeof(Texture2D));
	}

	/// <summary>
	/// Adds the screen anchor on each axis to a base offset; for example, base (10,20) with center
	/// and bottom pinning on a 640x480 screen gives (330,500).
	/// </summary>
	public Vector2 PinPosition (Vector2 @base, HorizontalPinning h, VerticalPinning v)
	{
		Vector2 p = @base;
		switch (h)
		{
		case HorizontalPinning.left: break;
		case HorizontalPinning.center: p.x += Screen.width * 0.5f; break;
		case HorizontalPinning.right: p.x += Screen.width; break;
		}
		switch (v)
		{
		case VerticalPinning.top: break;
		case VerticalPinning.middle: p.y += Screen.height * 0.5f; break;
		case VerticalPinning.bottom: p.y += Screen.height; break;
		}
		return p;
	}

	/// <summary>
	/// Resets history and loads the section without a transition after a quarter second. It runs at
	/// startup and when popmenu has no earlier entry to return to.
	/// </summary>
	public IEnumerator LoadRootMenu (string which) 
	{
		yield return new WaitForSeconds (0.25f);
		history = new Array ();
		LoadMenu (which, TransitionType.none);
	}

	public static string GetLastCommand () 
	{
		return lastCommand;
	}

	public static void ClearLastCommand () 
	{
		lastCommand = string.Empty;
	}

	/// <summary>
	/// The name is pushed and the layout and backdrop are reset before the search. A missing
	/// section therefore still enters history and clears the backdrop, while the previous controls
	/// stay on screen.
	/// </summary>
	public void LoadMenu (string which, TransitionType transition) 
	{
		history.Push(which);
		bool found = false;
		string[] menu = menuText.Split("\n"[0]);
		int i;
		currentLayout = defaultLayout;
		oldBackdrop = currentBackdrop;
		currentBackdrop = null;

		// A section starts at a line that exactly equals "[name]"; after the break, i points at
		// the first line below it.
		for (i = 0; i < menu.Length; i++) {
			if (menu[i] == "[" + which + "]") {
				i++;
				found = true;
				break;
			}
		}
		if (!found) {
			print ("LoadMenu FAILED. [" + which + "] not found.");
			return;
		}
		else
		{
			Array titles = new Array ();
			Array captions = new Array ();
			Array args1 = new Array ();
			Array args2 = new Array ();
			Array imageRefs = new Array ();
			Array images = new Array ();

			string[] tokens = null;
			string line = null;

			// A section ends at the next line that starts with "[" or at the end of the text.
			for (; i < menu.Length; i++) {
				string line_ = menu[i] as string;
				if ( ((line_).Length > 0) && ((line_).Substring(0,1) == "[") )
					break;
				else {
					// Three trailing spaces guarantee at least four tokens, so tokens[1] to
					// tokens[3] can always be read; for example, "button: Play" splits into
					// button:, Play, "", "", "".
					line = menu[i] + "   ";
					bool add = false;
					tokens = line.Split(" "[0]);
					// Words are separated by single spaces, so captions write spaces as
					// underscores, which are converted back when the caption is stored.
					switch (tokens[0]) {
					// Action lines run during parsing, every time the section loads, and produce
					// no control.
					case "action:":
						switch (tokens[1]) {
						case "resume":
							Time.timeScale = 1.0f;
							break;
						case "pause":
							Time.timeScale = 0.0f;
							break;
						case "message":
							DoSendMessage(tokens[2]);
							break;
						}
						break;
					case "button:":
						add = true;
						break;
					case "toggle:":
						add = true;
						break;
					case "title:":
						add = true;
						break;
					case "label:":
						add = true;
						break;
					case "whitespace:":
						add = true;
						break;
					case "slider:":
						add = true;
						break;
					case "editfield:":
						add = true;
						break;
					case "backdrop:":
						currentBackdrop = (Texture2D) Resources.Load ("Backdrops/" + tokens[1], typeof(Texture2D));
						break;
					case "layout:":
						// This layout applies to the current section only, because every load
						// starts again from defaultLayout.
						currentLayout = new MenuLayout(tokens[1]);
						if (autoScale) currentLayout.AutoScale();
						break;
					}

					if (add) {
						titles.Push (tokens[0]);
						string cap = tokens[1] as String;
						// A caption of the form image(name) loads that texture from Resources;
						// Substring(6, Length-7) drops the prefix and the closing parenthesis, so
						// image(play) gives play.
						if ((cap.Length >= 6) && (cap.Substring(0, 6) == "image("))
						{
							imageRefs.Push (images.length);
							images.Push ((Texture2D) Resources.Load (cap.Substring (6, (cap.Length - 7)), typeof(Texture2D)));
						} 
						else imageRefs.Push (-1);
						captions.Push (cap.Replace("_"[0], " "[0]));
						args1.Push (tokens[2]);
						args2.Push (tokens[3]);
					}
				}
			}
			// The controls are replaced only after a section has been found and parsed.
			ui_items = titles.ToBuiltin(typeof(string)) as string[];
			ui_arg1 = args1.ToBuiltin(typeof(string)) as string[];
			ui_arg2 = args2.ToBuiltin(typeof(string)) as string[];
			ui_captions = captions.ToBuiltin(typeof(string)) as string[];
			ui_imageRefs = imageRefs.ToBuiltin(typeof(int)) as int[];
			ui_images = images.ToBuiltin(typeof(Texture2D)) as Texture2D[];

			// Transitions move only backdrops, so none starts when neither the old nor the new
			// section has one.
			if ((currentBackdrop) || (oldBackdrop))
				StartTransition (transition);
		}
	}

	public void UpdatePrefs () 
	{
		lastCommand = "Update Prefs";
	}

	/// <summary>
	/// Splits "name(arg)" into a method name and a single string argument; "Fire(3)" sends Fire
	/// with "3", and text without "(" sends an empty string. Nothing is sent when messageTarget is
	/// unset.
	/// </summary>
	public void DoSendMessage (string msg)
	{
		if (messageTarget) 
		{
			string[] tokens = msg.Split("("[0]);
			string e = tokens[0] as string;
			string args = null;
			if (tokens.Length < 2)
				args = String.Empty;
			else
			{
				args = tokens[1] as string;
				tokens = (args).Split(")"[0]);
				args = tokens[0] as string;
			}
			Debug.Log ("Message: " + e + "( " + args + " )");
			messageTarget.SendMessage(e , args, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Shares the container evenly among totalButtons along the layout axis. For example, vertical
	/// with height 300, both spacings 10 and 3 buttons gives each button (310/3)-10 ≈ 93.3 height,
	/// and button 2 starts about 206.7 below the top.
	/// </summary>
	public Rect ButtonRect (Rect container, int buttonSpacing, LayoutType buttonLayout, int whichButton, int totalButtons)
	{
		Rect rbox = container;
		switch (buttonLayout) 
		{
		case LayoutType.vertical:
			rbox.height = ((container.height + buttonSpacing) / totalButtons) - currentLayout.spacing;
			rbox.y += whichButton * (rbox.height + buttonSpacing);
			break;
		case LayoutType.horizontal:
			rbox.width = ((container.width + buttonSpacing) / totalButtons) - currentLayout.spacing;
			rbox.x += whichButton * (rbox.width + buttonSpacing);
			break;
		}
		return rbox;
	}

	public void StartTransition (TransitionType transition)
	{
		// With none, transitioning stays false and the new backdrop appears at once.
		if (transition != TransitionType.none)
		{
			transitioning = true;
			transitionBegan = Time.realtimeSinceStartup;
			switch (transition)
			{
			case TransitionType.forward:
				transitionOffset = new Vector2 ((float)-Screen.width, 0.0f);
				break;
			case TransitionType.backward:
				transitionOffset = new Vector2 (Screen.width, 0.0f);
				break;
			}
		}
	}

	/// <summary>
	/// args is "level" or "level,menu". The menu stays hidden while the level loads, which is
	/// polled once per frame, and reappears with the named section only if a second token is given.
	/// </summary>
	public IEnumerator LoadLevelAsync (string args)
	{
		string[] tokens;
		tokens = args.Split(","[0]);
		visible = false;
		asyncLevelLoad = Application.LoadLevelAsync (tokens[0]);
		while (!asyncLevelLoad.isDone) {
			yield return null;
		}
		asyncLevelLoad = null;
		if (tokens.Length > 1) 
		{
			LoadMenu (tokens[1], TransitionType.none);
			visible = true;
		}
	}

	public void DrawTransition ()
	{
		// Uses real time so slides still run after a pause action has set timeScale to 0.
		float fade = Time.realtimeSinceStartup - transitionBegan;
		if (fade < transitionTime) {
			fade /= transitionTime;
			// Ease-out curve 1-(1-t)^2, where t is the elapsed fraction; halfway through gives
			// 0.75.
			fade = 1 - (1 - fade) * (1 - fade);
		}
		else {
			fade = 1;
			transitioning = false;
		}
		if ((fade < 1) && (oldBackdrop)) 
			GUI.DrawTexture(new Rect(fade * transitionOffset.x, fade * transitionOffset.y, Screen.width, Screen.height), oldBackdrop, ScaleMode.ScaleAndCrop, true, 0);
		if (currentBackdrop) 
			GUI.DrawTexture (new Rect ((1 - fade) * -transitionOffset.x, (1 - fade) * -transitionOffset.y, Screen.width, Screen.height), currentBackdrop, ScaleMode.ScaleAndCrop, true, 0);
	}
	
	public void OnGUI ()
	{
		// Nothing is drawn until the first section has loaded.
		if (ui_items == null)
			return;
		GUI.depth = -50;
		if (currentBackdrop) 
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), currentBackdrop, ScaleMode.ScaleAndCrop, true, 0);

		// Controls stay hidden for the whole transition; DrawTransition paints over the static
		// backdrop drawn above.
		if (transitioning)
			DrawTransition ();
		else if (visible)
		{
			Vector2 pos = PinPosition (currentLayout.topLeft, currentLayout.horizontalPinning, currentLayout.verticalPinning);
			float left = pos.x;
			float top = pos.y;
			int i;
			int val;
			int newVal;
			Rect frame = new Rect (left, top, currentLayout.width, currentLayout.height);
			Rect c;
			bool clicked;
			if ((autoScale) && (Screen.width >= 640)) { // For now, a good enough indicator of whether we're on an iPhone 4 or iPad... use larger resources.
				if (skinLarge) GUI.skin = skinLarge;
			} else if (skin) GUI.skin = skin;
			for (i = 0; i < ui_items.Length; i++) {
				c = ButtonRect (frame, currentLayout.spacing, currentLayout.buttonLayout, i, ui_items.Length);
				switch (ui_items[i])
				{
				case "title:":
				case "label:":
					// The _framerate label shows 1/deltaTime rounded; 0.016 s gives 63 fps.
					if (ui_arg1[i] == "_framerate")
						GUI.Label (c, string.Empty + Mathf.Floor(1 / Time.deltaTime + 0.5f) + " fps");
					else GUI.Label (c, ui_captions[i]);
					break;
				case "button:":
					if (ui_imageRefs[i] < 0)
						clicked = GUI.Button (c, ui_captions[i]); 
					else 
						clicked = GUI.Button (c, ui_images[ui_imageRefs[i]]);
					if (clicked) 
					{
						switch (ui_arg1[i])
						{
						case "url": Application.OpenURL (ui_arg2[i]); break;
						case "level": StartCoroutine (LoadLevelAsync (ui_arg2[i])); break;
						case "menu": LoadMenu (ui_arg2[i], TransitionType.forward); break;
						case "menuback": LoadMenu (ui_arg2[i], TransitionType.backward); break;
						case "message": DoSendMessage (ui_arg2[i]); break;
						// With more than one entry, the current entry is popped first. An empty
						// argument then pops the previous name and stores it in this control's
						// argument; a named target pops until that name has been removed. LoadMenu
						// then pushes the target back, so [main, options, audio] becomes [main,
						// options].
						case "popmenu": 
							if (history.length > 1) 
							{
								history.Pop();
								if (ui_arg2[i] == String.Empty)
									ui_arg2[i] = (String) history.Pop();
								else do {} while ((history.length > 0) && ((history.Pop() as string) != ui_arg2[i]));
								LoadMenu (ui_arg2[i], TransitionType.backward);
							}
							else StartCoroutine (LoadRootMenu (history[0] as String)); 
							break;
						case "fullscreen": Screen.fullScreen = !Screen.fullScreen; break;
						// Unrecognised first arguments are joined with the second by a space and
						// stored in lastCommand.
						default: lastCommand = ui_arg1[i] + " " + ui_arg2[i]; break;
						}
					}
					break;
				case "toggle:":
					// Each toggle is stored as a 0 or 1 int under its first argument; a key that
					// is not stored yet reads as 0.
					val = PlayerPrefs.GetInt(ui_arg1[i]);
					newVal = ( (!GUI.Toggle (c, (val == 0 ? false : true), ui_captions[i])) ? 0 : 1);
					if (val != newVal) {
						if (val == 0) PlayerPrefs.SetInt (ui_arg1[i], 1); else PlayerPrefs.SetInt (ui_arg1[i], 0);
						UpdatePrefs ();
					}
					break;
				case "whitespace:":
					break;
				case "slider:":
					// Arguments starting with an underscore select built-in settings: _quality
					// maps the slider's 0 to 5 range onto quality levels, with the value truncated
					// by the int cast.
					if (ui_arg1[i].Substring(0,1) == "_")
					{
						switch (ui_arg1[i])
						{
						case "_quality":
							val = (int) QualitySettings.currentLevel;
							newVal = (int) GUI.HorizontalSlider (c, (float) val, 0.0f, (float) 5);
							if (newVal != val) QualitySettings.currentLevel = (QualityLevel) newVal;
							break;
						}
					}
					else 
					{
						// A comma-separated key is cut to its first part and written back, so
						// later frames skip the split.
						if (ui_arg1[i].Split(","[0]).Length > 1)
							ui_arg1[i] = ui_arg1[i].Split(","[0])[0];
						val = PlayerPrefs.GetInt(ui_arg1[i]);
						// Sliders store whole values from 0 to 10, truncated by the int cast.
						newVal = (int) GUI.HorizontalSlider (c, (float) val, 0.0f, (float) 10);
						if (newVal != val) {
							PlayerPrefs.SetInt (ui_arg1[i], newVal);
							UpdatePrefs ();
						}
					}
					// The caption is drawn over the slider in the same rectangle.
					GUI.Label (c, ui_captions[i]);
					break;
				case "editfield:":
					string curText = PlayerPrefs.GetString(ui_arg1[i]);
					// The caption sits 12 pixels above the slot and 4 in; the field then starts 12
					// pixels below the slot top, 8 narrower and 16 shorter.
					c.y -= 12;
					c.x += 4;
					GUI.Label (c, ui_captions[i]);
					c.y += 24;
					c.width -= 8;
					c.height -= 16;
					GUI.SetNextControlName (ui_captions[i]);
					// The field is named by its caption and takes focus whenever nothing else has
					// it, so typing goes to it without a click.
					if (GUI.GetNameOfFocusedControl () == string.Empty) GUI.FocusControl (ui_captions[i]);
					string newText = GUI.TextField (c, curText);
					if (newText != curText) PlayerPrefs.SetString (ui_arg1[i], newText);
					break;
				}
			}
		}
		return;
	}
}
