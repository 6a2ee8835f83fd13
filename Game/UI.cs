/*
 * Runs a menu-based immediate-mode UI: Awake can keep one persistent instance, fills in missing
 * PlayerPrefs from defaultSettings, loads the initial menu and starts a once-per-second resize
 * check. A menu is read from Resources under UI/<name>, where each line of an items text asset and
 * each texture becomes a UIControl in controls. Update sends touches or the left mouse button to
 * every control as begin, move and end events and feeds the static joystick controls. OnGUI
 * updates the controls from last to first. A history stack of menu names lets PopMenus go back,
 * and while a level loads a LOADING label replaces input and drawing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class UI : MonoBehaviour {

	public bool globalSingleton = true; // do not destroy on level load
	public GUISkin smallSkin, largeSkin; // which skin to use for small or large screens (normally small is width < 640)
	public string initialMenu = "root"; // start here

	public int layoutWidth = 1024; // default canvas size for gadget definitions
	public int layoutHeight = 768; // ^

	public DefaultValue[] defaultSettings; // preferences

	private UIControl[] oldControls; // existing controls where menus were not erased
	public UIControl[] controls; // all loaded controls

	public float transitionTime = 0.5f; // how long it takes to go from one menu to another (does not actually fade the camera though)
	public GameObject messageTarget; // recipient of UI messages

	private int lastScreenWidth;
	private int lastScreenHeight;
	private UnityScript.Lang.Array history;
	private GUISkin skin;
	
	private bool inTransition;
	private float transitionStated;
	
	[NonSerialized] public static UIControl joystickKeyboard;
	[NonSerialized] public static UIControl joystickMouse;

	private bool loading;

	[NonSerialized] static bool singleton;
	[NonSerialized] static UI globalUI;

	public void Awake () {
		if (globalSingleton) {
			// A second instance found while one is registered destroys its own GameObject and
			// returns before any setup, so the first instance keeps serving GlobalUI.
			if (singleton) { Destroy(gameObject); return; }
			else {
				singleton = true;
				globalUI = this;
				DontDestroyOnLoad(gameObject);
			}
		}

		// Update reads this flag to choose between Input.touches and the mouse as the input
		// source.
		touchMode = Input.multiTouchEnabled;

		InitVars();
		RootMenu();
		StartCoroutine(AutoResize());
	}

	public bool Active() {
		return !loading;
	}

	public void InitVars() {
		// Only keys missing from PlayerPrefs are written, so saved values are kept; number
		// defaults go through int.Parse, which throws on non-integer text, and any type other than
		// string or number writes nothing.
		for (int i = 0; i < defaultSettings.Length; i++) {
			if (!PlayerPrefs.HasKey(defaultSettings[i].variableName)) {
				DefaultValue.ValueType type = defaultSettings[i].valueType;
				if (type == DefaultValue.ValueType.@string) {
					PlayerPrefs.SetString(defaultSettings[i].variableName, defaultSettings[i].defaultValue);
				} else if (type == DefaultValue.ValueType.number) {
					PlayerPrefs.SetInt(defaultSettings[i].variableName, int.Parse(defaultSettings[i].defaultValue));
				}
			}
		}
	}

	public void RootMenu() {
		history = new UnityScript.Lang.Array();
		StartCoroutine(LoadMenu(initialMenu, false));
	}

	public void RemoveMenu(string which) {
		List<UIControl> remaining = new List<UIControl>();
		foreach (UIControl control in controls) {
			if (control.menu == which) control.image = null;
			else remaining.Add(control);
		}
		controls = remaining.ToArray();
	}

	public void PopMenus(int levels) {
		// Discards levels entries, then pops one more and reloads it, because LoadMenu pushes that
		// name again. With history [root, a, b], PopMenus(1) drops b, pops a and reloads it,
		// leaving [root, a]; PopMenus(3) does nothing, since 3 is not greater than 3.
		if (levels > 0 && history.length > levels) {
			string menu;
			for (; levels > 0; levels--) {
				menu = (string)history.Pop();
				Debug.Log("popping and ignoring menu " + menu);
			}
			menu = (string)history.Pop();
			Debug.Log("popping and LOADING menu " + menu);
			StartCoroutine(LoadMenu(menu, false));
		}
	}

	public void PopMenu() {
		PopMenus(1);
	}

	public void SendMessage(UIAction action) {
		if (messageTarget) {
			// The first parameter is the message name and an optional second one is its argument;
			// other counts send nothing, and a target without a matching method raises no error.
			int count = action.parameters.Length;
			if (count == 1) messageTarget.SendMessage(action.parameters[0], null, SendMessageOptions.DontRequireReceiver);
			else if (count == 2) messageTarget.SendMessage(action.parameters[0], action.parameters[1], SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetInt(string key, int val) {
		// Every control is then told about the change so that controls showing preferences can
		// refresh.
		PlayerPrefs.SetInt(key, val);
		UpdatePrefs();
	}

	public void UpdatePrefs() {
		for (int i = 0; i < controls.Length; i++) controls[i].PrefsUpdate();
	}

	public IEnumerator LoadLevelAsync(string which, bool additive) {
		// While loading is true, Active() is false, so Update ignores input and OnGUI shows
		// LOADING until the operation completes.
		loading = true;
		Camera.main.backgroundColor = Color.black;
		AsyncOperation asyncLevelLoad;
		if (additive) asyncLevelLoad = Application.LoadLevelAdditiveAsync(which);
		else asyncLevelLoad = Application.LoadLevelAsync(which);
		yield return asyncLevelLoad;
		loading = false;
	}

	public IEnumerator LoadMenu(string which, bool add) {
		TextAsset items = Resources.Load("UI/" + which + "/items", typeof(TextAsset)) as TextAsset;
		List<UIControl> loaded = new List<UIControl>();

		// A replacing load clears the static joysticks and the current controls' images and pushes
		// the menu onto history; an additive load keeps the current controls and leaves history
		// unchanged.
		if (!add) {
			joystickMouse = null;
			joystickKeyboard = null;
			for (int i = 0; i < controls.Length; i++) {
				controls[i].image = null;
				controls[i] = null;
			}
			Debug.Log("Pushing menu " + which);
			history.Push(which);
		} else {
			for (int i = 0; i < controls.Length; i++) loaded.Add(controls[i]);
		}

		if (items) {
			// Text is split only on '\r', and each piece, including an empty one after a trailing
			// break, becomes a control.
			string[] lines = items.text.Split('\r');
			for (int i = 0; i < lines.Length; i++) {
				loaded.Add(new UIControl(this, which, layoutWidth, layoutHeight, lines[i], null));
			}
		}

		// Texture controls are added after the item controls, each named after its texture.
		UnityEngine.Object[] textures = Resources.LoadAll("UI/" + which, typeof(Texture2D));
		for (int i = 0; i < textures.Length; i++) {
			Texture2D texture = (Texture2D)textures[i];
			loaded.Add(new UIControl(this, which, layoutWidth, layoutHeight, texture.name, texture));
		}

		controls = loaded.ToArray();
		yield break;
	}

	public void Update() {
		int i;

		elapsedTime += Time.deltaTime;
		frameCount++;

		// Counts frames until more than a second passes: 61 frames in 1.01 s gives Round(60.4),
		// shown as "60 fps".
		if (elapsedTime > 1) {
			frameRate = string.Empty + Math.Round(frameCount/elapsedTime) + " fps";
			elapsedTime = 0;
			frameCount = 0;
		}

		int uiTouchId;
		Vector2 pos = Vector2.zero;
		
		if (Active()) {
			if (touchMode) {
				foreach (var t in Input.touches) {
					// Finger 0 becomes id 1, the same id the mouse path uses.
					uiTouchId = t.fingerId + 1;
					pos = t.position;
					// Input has its origin at the bottom left, but GUI rectangles start at the top
					// left, so y is flipped.
					pos.y = Screen.height - pos.y;
						
					if (t.phase == TouchPhase.Began) {
						for (i = 0; i < controls.Length; i++) controls[i].TouchBegin(uiTouchId, pos);
					} else if (t.phase == TouchPhase.Moved) {
						for (i = 0; i < controls.Length; i++) controls[i].TouchMove(uiTouchId, pos);
					} else if (t.phase == TouchPhase.Stationary) {
					} else if (t.phase == TouchPhase.Ended) {
						for (i = 0; i < controls.Length; i++) controls[i].TouchEnd(uiTouchId, pos);
					} else if (t.phase == TouchPhase.Canceled) {
						for (i = 0; i < controls.Length; i++) controls[i].TouchCancel(uiTouchId);
					}
				}
			} else {
				pos = Input.mousePosition;
				pos.x = pos.x;
				pos.y = Screen.height - pos.y;

				fire1 = Input.GetButton("Fire1");
				fire2 = Input.GetButton("Fire2");
				fire3 = Input.GetButton("Fire3");

				
				if (joystickKeyboard != null) {
					// The axes are clamped to the unit circle: a diagonal of (1, 1) has a
					// magnitude of 1.41 and becomes (0.71, 0.71).
					joystickKeyboard.joystickPos = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
					if (joystickKeyboard.joystickPos.magnitude > 1) joystickKeyboard.joystickPos.Normalize();
				}
				if (joystickMouse != null) {
					joystickMouse.joystickPos = Input.mousePosition;
					// Maps the screen onto the range -1 to 1 around its centre: on an
					// 800-pixel-wide screen x = 600 gives 0.5. The y axis is not flipped, so the
					// bottom of the screen is -1.
					joystickMouse.joystickPos.x = (joystickMouse.joystickPos.x * 2 / Screen.width) - 1;
					joystickMouse.joystickPos.y = (joystickMouse.joystickPos.y * 2 / Screen.height) - 1;
					if (joystickMouse.joystickPos.magnitude > 1) joystickMouse.joystickPos.Normalize();
				}
				
				// On the press frame GetMouseButton is also true, so each control receives
				// TouchBegin and then TouchMove in that frame, and TouchMove repeats on every held
				// frame.
				if (Input.GetMouseButtonDown(0)) {
					for (i = 0; i < controls.Length; i++) controls[i].TouchBegin(1, pos);
				}
				if (Input.GetMouseButton(0)) {
					for (i = 0; i < controls.Length; i++) controls[i].TouchMove(1, pos);
				}
				if (Input.GetMouseButtonUp(0)) {
					for (i = 0; i < controls.Length; i++) controls[i].TouchEnd(1, pos);
				}
			}
		}
	}

	public void OnGUI() {
		GUI.skin = skin;
		if (Active()) {
			// Runs from the last control to the first and skips null slots.
			for (int i = controls.Length - 1; i >= 0; i--) {
				if (controls[i] != null) controls[i].Update();
			}
		} else {
			GUI.Label(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 30, 400, 60), "LOADING");
		}
	}

	public IEnumerator AutoResize() {
		while (true) {
			// Changes are found by polling once a second, so a resize can take up to a second to
			// appear; screens narrower than 640 pixels use smallSkin.
			if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height) {
				if (Screen.width < 640) skin = smallSkin;
				else skin = largeSkin;
				
				lastScreenWidth = Screen.width;
				lastScreenHeight = Screen.height;
				
				for (int i = 0; i < controls.Length; i++) {
					controls[i].SizeUpdate(layoutWidth, layoutHeight);
				}
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Returns null unless an instance registered itself with globalSingleton set.
	/// </summary>
	public static UI GlobalUI() {
		return globalUI;
	}

	/// <summary>
	/// Any value other than keyboard is treated as the mouse joystick.
	/// </summary>
	public static bool IsJoystickActive(UIJoystick which) {
		if (which == UIJoystick.keyboard) {
			return joystickKeyboard != null && joystickKeyboard.joystickActive;
		} else {
			return joystickMouse != null && joystickMouse.joystickActive;
		}
	}

	public static Vector2 Joystick(UIJoystick which) {
		if (which == UIJoystick.keyboard) {
			return joystickKeyboard == null ? new Vector2(0, 0) : joystickKeyboard.joystickPos;
		} else {
			return joystickMouse == null ? new Vector2(0, 0) : joystickMouse.joystickPos;
		}
	}

	/// <summary>
	/// These counters are static, so every instance shares them.
	/// </summary>
	[NonSerialized] private static float elapsedTime;
	[NonSerialized] private static int frameCount;
	public static string frameRate;
	/// <summary>
	/// Set on each active frame in mouse mode only; touch mode leaves them unchanged.
	/// </summary>
	public static bool fire1, fire2, fire3;
	public static int tapCount;
	public static bool touchMode;
}
