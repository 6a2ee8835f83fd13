using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;
using System;


/// <summary>
/// One on-screen control built from a spec of semicolon-separated fields: an optional "L&lt;n&gt;"
/// layer first, "key=value" parameters in between, and "x,y,w,h" last in layout pixels.
/// </summary>
[Serializable]
public class UIControl {
	
	/// Reference back to the parent UI.
	public UI owner;
	
	/// Graphical image for background.
	public Texture2D image;
	
	/// Rect in original layout size.
	public Rect rectOrig;
	
	/// Original unmolested rect, used to restore after being modified by UIJoystick.
	public Rect rectRestore;
	
	/// Actual rect, scaled to current layout size.
	public Rect rect;
	
	/// Condition under which control is visible and enabled.
	public bool enabled = true;
	
	/// Touch ID of finger Which activated control, or 0 if not active.
	public int active;
	
	/// True if current touch is within bounds of control.
	public bool within;
	
	/// Name of menu in which control belongs.
	public string menu;
	
	/// Hierarchical control layer for drawing; bigger numbers are closer to viewer.
	public int layer;
	
	/// Size to grow control by when pressed.
	public float grow = 1.0F;
	
	/// Whether grow value was set explicitly in specification.
	public bool growSetExplicitly;
	
	/// This element is passive graphic, no action on press.
	public bool passive;
	
	/// Opacity scale by state.
	public Color opacity = new Color(1, 1, 1, 1);
	public Color opacityActive = new Color(1, 1, 1, 1);
	public Color opacityDisabled = new Color(1, 1, 1, 0.4f);
	public Color opacityHover = new Color(1, 1, 1, 1);
	
	/// Control visibility depends on this variable.
	public string conditionalVariable = String.Empty;
	
	/// The condition which should apply on the variable and the value ("==", "!=", "lt", "gt", "is").
	public string conditionalComparison = "!=";
	
	/// Value for comparison (default "false").
	public string conditionalValue = "false";
	
	/// Toggle value of player preferences variable.
	public string toggleVariable = String.Empty;
	
	/// Set player prefences variable when pressed.
	public string radioVariable = String.Empty;
	
	// Value to assign when pressed.
	public int radioValue;
	
	/// Ranged slider control.
	public string sliderVariable = String.Empty;
	public int sliderMin;
	public int sliderMax = 5;
	public string[] sliderLabels;
	
	/// Recipient and parameter passed by SendMessage action.
	public string message = String.Empty;
	public string messageParameter = String.Empty;
	
	/// Actions to take when control is used.
	public UIAction[] actionList;
	
	/// If non-empty, overlays text on control image.
	public string label = String.Empty;
	public bool labelIsConstant;
	public bool labelIsNumeric;
	
	/// Variable used to form text field initial value and place assigned edit value.
	public string textFieldVariable = String.Empty;
	
	// Specify parameter to be used for object scale: "horizontal", "vertical", or "auto".
	public string scaleMode = "auto";
	
	public bool scrollbg;
	
	/// Offset pixels by this amount while background is scrolling.
	public Vector2 scrollbgOffset;
	
	/// This control should remain on screen edge at time of pin calculation.
	public bool pinBackground;
	public float pinHorizontal = 0.5f;
	public float pinVertical = 0.5f;
	
	
	/// Flag input fire button when touch active.
	public int fireButton;
	
	/// Use control as pseudo-joystick.
	public UIJoystick joystickType = UIJoystick.none;
	public int joystickDeadzone;
	public bool joystickRelative;
	public bool joystickAuto;
	public string joystickRelativeVariable;
	public string joystickAutoVariable;
	
	// These values are maintained even when not currently using joystick;
	// Because unlike event messages we wish to have a working joystick immediately at start.
	
	/// Center of joystick area.
	public Vector2 joystickCenter;
	
	/// Current touch position relative to joystick center.
	public Vector2 joystickPos = new Vector2(0, 0);
	public float joystickScale;
	public bool joystickActive;
	
	/// Image is chosen from strip frames according to gauge.
	public string gaugeVariable = String.Empty;
	public int gaugeMin;
	public int gaugeMax = 100;
	
	/// Replicate or stretch indicator bar
	public string gaugeMethod = "stretch";
	
	/// Fixed anchor point for replication or stretching.
	public string gaugeAnchor = "left";
	
	/// Constructor from layout specification.
	public UIControl(UI ui, string menuName, int layoutWidth, int layoutHeight, string spec, Texture2D imageSrc) {
		// The first field is read only as a layer and the last only as a position, so a parameter
		// needs at least three fields to be parsed at all.
		string[] c = spec.Split(new char[] { ';' });
		owner = ui;
		menu = menuName;
		image = imageSrc;

		if (c[0].Length > 1 && c[0].Substring(0, 1) == "L" && c[0].Length > 1) // Layer
			layer = UnityBuiltins.parseInt(c[0].Substring(1));
		
		if (c.Length > 1) {
			string[] pos = c[c.Length - 1].Split(new char[] { ',' });
			// Without exactly four comma parts, rectOrig stays an all-zero rect.
			if (pos.Length == 4) // Position
				rectOrig = new Rect(UnityBuiltins.parseInt(pos[0]), UnityBuiltins.parseInt(pos[1]), UnityBuiltins.parseInt(pos[2]), UnityBuiltins.parseInt(pos[3]));
		}
		
		List<UIAction> acts = new List<UIAction>();
		// Parse parameters
		for (int i = 1; i < c.Length - 1; i++) {
			string[] p0 = c[i].Split(new char[] { '=' });
			// Only the key is lowercased; values keep their case.
			string key = p0[0].ToLower();
			string[] p;
			if (p0.Length > 1) p = p0[1].Split(new char[] { ',' });
			else p = String.Empty.Split(new char[] { ',' });
			switch (key) {
				case "image":
					passive = true;
					opacity = new Color(1, 1, 1, 1);
					break;
				case "grow":
					growSetExplicitly = true;
					grow = UnityBuiltins.parseFloat(p[0]);
					break;
				case "opacity":
					opacity = new Color(1, 1, 1, UnityBuiltins.parseFloat(p[0]));
					if (p.Length > 1) opacityActive = new Color(1, 1, 1, UnityBuiltins.parseFloat(p[1]));
					if (p.Length > 2) opacityDisabled = new Color(1, 1, 1, UnityBuiltins.parseFloat(p[2]));
					if (p.Length > 3) opacityHover = new Color(1, 1, 1, UnityBuiltins.parseFloat(p[3]));
					break;
				case "if":
					conditionalVariable = p[0];
					if (p.Length > 1) conditionalComparison = p[1];
					if (p.Length > 2) conditionalValue = p[2];
					break;
				case "toggle":
					toggleVariable = p[0];
					break;
				case "radio":
					if (p.Length > 1) {
						radioVariable = p[0];
						radioValue = UnityBuiltins.parseInt(p[1]);
						// All radio parameters are rejoined with commas; Action applies setvalue
						// only when they come to exactly two.
						acts.Add(new UIAction("setvalue", FoldParams(p, 0)));
					}
					break;
				case "slider":
					if (p.Length > 2) {
						sliderVariable = p[0];
						sliderMin = UnityBuiltins.parseInt(p[1]);
						sliderMax = UnityBuiltins.parseInt(p[2]);
					}
					if (p.Length > 3) {
						sliderLabels = p[3].Split(new char[] { '|' });
						// Labels are dropped unless there is one per step, e.g. min 0 and max 5
						// need 6 labels.
						if (sliderLabels.Length < sliderMax - sliderMin + 1) sliderLabels = null;
					}
					break;
				case "fire":
					fireButton = UnityBuiltins.parseInt(p[0]);
					break;
				case "message":
				case "loadmenu":
				case "popmenu":
				case "addmenu":
				case "dropmenu":
				case "rootmenu":
				case "timescale":
				case "level":
				case "leveladd":
					acts.Add(new UIAction(key, FoldParams(p, 0)));
					break;
				case "label":
					label = p[0];
					if (!String.IsNullOrEmpty(label)) opacity = new Color(1, 1, 1, 1);
					// Only a label longer than two characters with the same quote at both ends
					// becomes constant, e.g. 'Go' shows Go.
					if (label.Length > 2)
						if (label.Substring(0, 1) == "\"" || label.Substring(0, 1) == "'")
							if (label.Substring(0, 1) == label.Substring(label.Length - 1, 1)) {
								label = label.Substring(1, label.Length - 2);
								labelIsConstant = true;
							}
					if (p.Length > 1 && p[1] == "number") labelIsNumeric = true;
					break;
				case "textfield":
					textFieldVariable = p[0];
					break;
				case "scale":
					break;
				case "scrollbg":
					break;
				case "pin":
					if (p.Length < 2) {
						// A single pin parameter has an effect only when it is "background".
						if (p[0] == "background") pinBackground = true;
					} else {
						pinHorizontal = UnityBuiltins.parseFloat(p[0]);
						pinVertical = UnityBuiltins.parseFloat(p[1]);
					}
					break;
				case "joystick":
					string t = p[0];
					if (t == "keyboard") {
						joystickType = UIJoystick.keyboard;
						// Registers at parse time so a joystick works before any touch; the last
						// control parsed wins until TouchBegin re-registers.
						UI.joystickKeyboard = this;
					} else if (t == "mouse") {
						joystickType = UIJoystick.mouse;
						UI.joystickMouse = this;
					}
					if (joystickType != UIJoystick.none) {
						if (p.Length > 1) joystickDeadzone = UnityBuiltins.parseInt(p[1]);
						if (p.Length > 2) joystickRelativeVariable = p[2];
						if (p.Length > 3) joystickAutoVariable = p[3];
					}
					break;
				case "gauge":
					gaugeVariable = p[0];
					if (!String.IsNullOrEmpty(gaugeVariable)) opacity = new Color(1, 1, 1, 1);
					if (p.Length > 1) gaugeMin = UnityBuiltins.parseInt(p[1]);
					if (p.Length > 2) gaugeMax = UnityBuiltins.parseInt(p[2]);
					if (p.Length > 3) gaugeAnchor = p[3];
					if (p.Length > 4) gaugeMethod = p[4];
					break;
			}
		}
		// This runs after the loop, so an explicit grow wins wherever it appears in the spec.
		if (acts.Count > 0) {
			// Since we have at least one action in the list Assume not passive
			if (!growSetExplicitly) grow = 1.1F; // So we can see empty graphic controls
			actionList = acts.ToArray();
		} else {
			passive = true;
			if (!growSetExplicitly) grow = 1.0F;
		}

		// Pinning.
		SizeUpdate(layoutWidth, layoutHeight);
		PrefsUpdate();
	}
	
	/// Join parameters from index first onward with commas.
	private string FoldParams(string[] p, int first) {
		string r = String.Empty;
	  	if (p.Length > first) {
		    r = p[first];
		    for (int i = first + 1; i < p.Length; i++)
		      	r += "," + p[i];
		}
		return r;
	}
	
	/// Scale this control to reflect device screen size versus layout size for pinning.
	public virtual void SizeUpdate(int layoutWidth, int layoutHeight) {
		// The rect is made relative to the pin point in layout space, scaled, then re-anchored to
		// the same point on screen. E.g. layout width 640, pinHorizontal 1, x 600 gives -40,
		// halved on a 480-wide screen to -20, then 460.
		rect = rectOrig;
		rect.x -= layoutWidth * pinHorizontal;
		rect.y -= layoutHeight * pinVertical;
		// Handle condition: layout 320 on device screen 480
		if (Screen.width < 640 && layoutWidth >= 640) { // Lores layout has been displayed on a hires screen
			rect.x = rect.x * 0.5F;
			rect.y = rect.y * 0.5F;
			rect.width = rect.width * 0.5F;
			rect.height = rect.height * 0.5F;
		}
		// Handle condition: layout 640 on device screen 320
		if (Screen.width >= 640 && layoutWidth < 640) { // Hires layout has been displayed on a lores screen
			rect.x = rect.x * 2;
			rect.y = rect.y * 2;
			rect.width = rect.width * 2;
			rect.height = rect.height * 2;
		}

		// Unpin and move coordinates to distance from top+left or bottom+right as appropriate.
		rect.x += Screen.width * pinHorizontal;
		rect.y += Screen.height * pinVertical;
				
		// cache scale of fixed joystick areas
		if (joystickType != UIJoystick.none)
			joystickScale = 1f / (rect.width / 2 - joystickDeadzone);

		// Backup copy of rect so joystick start can modify it temporarily.
		rectRestore = rect;
	}

	/// Call this when player prefs changes affecting control.
	public virtual void PrefsUpdate() {
		// Conditional governs active state.
		if (!String.IsNullOrEmpty(conditionalVariable)) {
			// An unknown comparison leaves enabled as it was; the numeric cases read an unset key
			// as 0.
			switch (conditionalComparison) {
				case "==":
					enabled = PlayerPrefs.GetInt(conditionalVariable) == UnityBuiltins.parseInt(conditionalValue);
					break;
				case "!=":
					enabled = !(PlayerPrefs.GetInt(conditionalVariable) == UnityBuiltins.parseInt(conditionalValue));
					break;
				case "lt":
					enabled = PlayerPrefs.GetInt(conditionalVariable) < UnityBuiltins.parseInt(conditionalValue);
					break;
				case "gt":
					enabled = PlayerPrefs.GetInt(conditionalVariable) > UnityBuiltins.parseInt(conditionalValue);
					break;
				case "is":
					enabled = PlayerPrefs.GetString(conditionalVariable) == conditionalValue;
					break;
				case "within":
					// This is a substring test, so "ab" counts as within "abc".
					enabled = conditionalValue.Contains(PlayerPrefs.GetString(conditionalVariable));
					break;
				case "notwithin":
					enabled = !conditionalValue.Contains(PlayerPrefs.GetString(conditionalVariable));
					break;
				case "contains":
					enabled = PlayerPrefs.GetString(conditionalVariable).Contains(conditionalValue);
					break;
				case "notcontains":
					enabled = !PlayerPrefs.GetString(conditionalVariable).Contains(conditionalValue);
					break;
			}
		}
		// Radio buttons - hide if not the currently selected value
		if (!String.IsNullOrEmpty(radioVariable)) {
			// Unselected options are made transparent, not disabled; they still take touches and
			// use opacityActive while pressed.
			if (PlayerPrefs.GetInt(radioVariable) == radioValue)
				opacity = new Color(1, 1, 1, 1);
			else
				opacity = new Color(0, 0, 0, 0);
		}

		// The following are backwards-compatibility values moved from string to int.
		if (!String.IsNullOrEmpty(joystickRelativeVariable)) {
			joystickRelative = !(PlayerPrefs.GetInt(joystickRelativeVariable) == 0);
		}
		if (!string.IsNullOrEmpty(joystickAutoVariable))
			joystickAuto = !(PlayerPrefs.GetInt(joystickAutoVariable) == 0);
	}
	
	/// Adjust pos adjustment for UIJoystick.
	public virtual void UpdateJoystickPos(Vector2 p) {
		Vector2 q = p - joystickCenter;
		float m = q.magnitude;
		
		if (m <= joystickDeadzone)
			joystickPos = new Vector2(0, 0);
		else {
			q.Normalize();
			joystickPos = q * (m - joystickDeadzone) * joystickScale;
			// Ensure vector within joystick range.
			if (joystickPos.magnitude > 1) joystickPos.Normalize();
			// Y commonly referred to as toggle between native screen coordinates
			// and Cartesian grid with negative down; affects player movement relative to screen.
			joystickPos.y = -joystickPos.y;
		}
	}
	
	/// Handlers.
	public virtual void TouchBegin(int id, Vector2 p) {
		// Only a touch that starts inside the rect takes the control.
		if (rect.Contains(p)) {
			if (joystickType == UIJoystick.mouse) UI.joystickMouse = this;
			else if (joystickType == UIJoystick.keyboard) UI.joystickKeyboard = this;
			
			// Touch id 0 cannot be tracked, since 0 means no active touch.
			active = id;
			joystickActive = true;
			within = true;
			
			// Adjust display relative to touch point.
			if (joystickType != UIJoystick.none) {
				if (joystickRelative) {
					joystickPos = new Vector2(0, 0);
					joystickCenter = p;
					// Override rect to move joystick area to within reach of thumb.
					rect.x = p.x - rect.width * 0.5F;
					rect.y = p.y - rect.height * 0.5F;
				} else {
					// Auto
					joystickCenter = new Vector2(rect.x + rect.width * 0.5F, rect.y + rect.height * 0.5F);
					UpdateJoystickPos(p);
				}
			}
			
			switch (fireButton) {
				case 1: UI.fire1 = true; break;
				case 2: UI.fire2 = true; break;
				case 3: UI.fire3 = true; break;
			}
		}
	}

	public virtual void TouchMove(int id, Vector2 p) {
		if (active == id) {
			// Only the finger that began the touch is followed; sliding off clears within, so
			// release outside does nothing.
			within = rect.Contains(p);

			if (joystickType != UIJoystick.none) UpdateJoystickPos(p);
			joystickActive = true;
		}
	}

	public virtual void TouchEnd(int id, Vector2 p) {
		if (active == id) {
			// The action fires only on release inside the rect, and the state is always reset
			// afterwards.
			if (rect.Contains(p))
				Action();
			TouchCancel(id);
		}
	}
	
	public virtual void TouchCancel(int id) {
		if (active == id) {
			active = 0;
			within = false;
			
			if (joystickType != UIJoystick.none) {
				joystickPos = new Vector2(0, 0);
				rect = rectRestore;
			}
			
			switch (fireButton) {
				case 1: UI.fire1 = false; break;
				case 2: UI.fire2 = false; break;
				case 3: UI.fire3 = false; break;
			}
			joystickActive = false;
		}
	}

	/// Do associated action.
	public virtual void Action() {
		if (actionList != null) {
			foreach (UIAction ua in actionList) {
				switch (ua.command) {
					case "message":
						owner.SendMessage(ua);
						break;
					case "loadmenu":
						// loadmenu and addmenu differ only in the flag passed to LoadMenu.
						owner.StartCoroutine(owner.LoadMenu(ua.parameters[0], false));
						break;
					case "popmenu":
						owner.PopMenu();
						break;
					case "addmenu":
						owner.StartCoroutine(owner.LoadMenu(ua.parameters[0], true));
						break;
					case "dropmenu":
						owner.RemoveMenu(ua.parameters[0]);
						break;
					case "rootmenu":
						owner.RootMenu();
						break;
					case "timescale":
						Time.timeScale = UnityBuiltins.parseFloat(ua.parameters[0]);
						break;
					case "level":
						owner.StartCoroutine(owner.LoadLevelAsync(ua.parameters[0], false));
						break;
					case "leveladd":
						owner.StartCoroutine(owner.LoadLevelAsync(ua.parameters[0], true));
						break;
					case "setvalue":
						if (ua.parameters.Length == 2) owner.SetInt(ua.parameters[0], UnityBuiltins.parseInt(ua.parameters[1]));
						break;
				}
			}
		}
	}

	/// Draw self on GUI.
	public virtual void Update() {
		Rect gui = rect;
		
		// Set GUI color based on current condition and state.
		if (!enabled || !owner.Active())
			GUI.color = opacityDisabled; // Show the widget is disabled.
		else if (active != 0 && within) { // Currently touching.
			GUI.color = opacityActive;
			if (grow != 1) {
				gui.width *= grow;
				gui.height *= grow;
				gui.x -= (grow - 1) * rect.width * 0.5F;
				gui.y -= (grow - 1) * rect.height * 0.5F;
			}
		} else if (within) // Finger on control.
			GUI.color = opacityHover;
		else // Default.
			GUI.color = opacity;
		
		if (image) {
			if (!String.IsNullOrEmpty(gaugeVariable)) {
				int gv = PlayerPrefs.GetInt(gaugeVariable);
				switch (gaugeMethod) {
					case "replicate":
						float gx;
						if (gaugeAnchor == "right")
							gx = -rect.width;
						else
							gx = rect.width;
						// One copy per unit from gaugeMin up to the value, each offset gi widths.
						// E.g. min 0, value 3 draws at x, x+w, x+2w; right anchor steps left.
						for (int gi = gaugeMin; gi < gv; gi++) {
							gui.x = rect.x + gi * gx;
							GUI.DrawTexture(gui, image);
						}
						break;
					case "stretch":
						// The fraction is not clamped. E.g. value 25 in 0..100 gives 0.25; with
						// right anchor and width 200, the bar starts at x+150 with width 50.
						float p = 1.0F * (gv - gaugeMin) / (gaugeMax - gaugeMin);
						// DrawTextureStretched? Why bother? Don't want to stretch edge corners.
						if (gaugeAnchor == "right")
							gui.x += Mathf.Round((1 - p) * gui.width);// Retain whole pixel values so image appears sharp.
						gui.width *= p; // Animating the size like this looks better than coarse source pixels.
						GUI.DrawTexture(gui, image);
						break;
				}
			} else
				GUI.DrawTexture(gui, image);
		}
		
		// Labels use the unscaled rect, so they do not grow when pressed, and are drawn after the
		// image, over it.
		if (!String.IsNullOrEmpty(label))
			if (labelIsConstant)
				GUI.Label(rect, label); // Rich text supported for constant.
			else {
				switch (label) {
					// "_framerate" is a reserved label name and is not a prefs key.
					case "_framerate":
						GUI.Label(rect, UI.frameRate);
						break;
					default:
						// A missing numeric key shows 0.
						if (labelIsNumeric) GUI.Label(rect, "" + PlayerPrefs.GetInt(label));
						else GUI.Label(rect, PlayerPrefs.GetString(label));
						break;
				}
			}
	}

}
