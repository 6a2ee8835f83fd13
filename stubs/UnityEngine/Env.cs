// Stand-in for the Unity engine: time, input, screen, application, prefs, logging, coroutine waits,
// resources and the social platform, backed by Host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)(Host.inFixedUpdate ? Host.fixedTime : Host.time); } }
		public static float deltaTime { get { return Host.inFixedUpdate ? Host.fixedDeltaTime : Host.deltaTime; } }
		public static float fixedDeltaTime { get { return Host.fixedDeltaTime; } set { Host.fixedDeltaTime = value; } }
		public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
		public static float realtimeSinceStartup { get { return (float)Host.realTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.time - Host.levelLoadTime); } }
	}

	public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, A, D, S, W, LeftShift, RightShift }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Host.keysHeld.Contains(key) || Host.keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Host.keysUp.Contains(key); }
		/// <summary>
		/// Only button 0 ever reads as pressed here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Host.mouseDown; }
		/// <summary>
		/// This gives the same value as GetMouseButton, unlike Unity, where Down is true only in
		/// the frame the press begins.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Host.mouseUp; }
		/// <summary>Screen coordinates: origin bottom left.</summary>
		public static Vector3 mousePosition { get { return new Vector3(Host.mouseGui.x, Screen.height - Host.mouseGui.y, 0); } }
		public static Touch[] touches { get { return Host.touches.ToArray(); } }
		public static bool multiTouchEnabled { get { return Host.MultiTouch; } }
		public static float GetAxis(string axisName) { return Host.axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetButton(string buttonName) { return Host.buttons.Contains(buttonName); }
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static bool fullScreen { get { return Host.FullScreen; } set { Host.FullScreen = value; } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static bool isEditor { get { return Host.IsEditor; } }
		public static string dataPath { get { return Host.DataPath; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string loadedLevelName { get { return Host.LoadedLevelName; } }
		public static int loadedLevel { get { return Host.LoadedLevel; } }

		/// <summary>The level is switched at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.RequestLoad(name, true); }
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		public static void Quit() { Host.QuitCalled = true; }
	}

	public static class PlayerPrefs
	{
		public static bool HasKey(string key) { return Host.prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Host.prefs[key] = value; }
		public static void SetFloat(string key, float value) { Host.prefs[key] = value; }
		public static void SetString(string key, string value) { Host.prefs[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Host.prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return Host.prefs.TryGetValue(key, out object v) && v is float f ? f : 0; }
		public static string GetString(string key) { return Host.prefs.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.Log.Add(message?.ToString());
			if (Host.Echo) Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Host.Errors.Add(message?.ToString());
			Log(message);
		}

		/// <summary>Pauses the editor; the stand-in counts the calls.</summary>
		public static void Break() { Host.Breaks++; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Transform transform;
	}

	public struct LayerMask
	{
		public int value;
	}

	/// <summary>No meshes are rebuilt: each enabled collider is a sphere, a SphereCollider's own centre
	/// and radius, else half a unit about its object. As in Unity, a ray that starts inside a collider
	/// does not hit it.</summary>
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			float nearest = distance;
			Vector3 d = direction.normalized;
			foreach (GameObject go in Host.Live())
				foreach (Component c in go.components)
				{
					if (!(c is Collider collider) || !collider.enabled) continue;
					SphereCollider sphere = c as SphereCollider;
					Vector3 to = (sphere ? go.transform.TransformPoint(sphere.center) : go.transform.position) - origin;
					// The radius is not scaled by the object's scale, unlike Unity's sphere
					// colliders.
					float r = sphere ? sphere.radius : 0.5f, along = Vector3.Dot(to, d), off = to.sqrMagnitude - along * along;
					if (to.sqrMagnitude <= r * r || along < 0 || off > r * r) continue;
					float at = along - Mathf.Sqrt(r * r - off);
					if (at > nearest) continue;
					nearest = at;
					hitInfo = new RaycastHit { point = origin + d * at, transform = go.transform };
				}
			return hitInfo.transform;
		}
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		/// <summary>
		/// Starts at Good here, while in Unity it comes from the project's quality settings.
		/// </summary>
		public static QualityLevel currentLevel { get; set; } = QualityLevel.Good;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>Reads file:// URLs at once.</summary>
	public sealed class WWW : AsyncOperation
	{
		private readonly byte[] data;
		private readonly string path;

		public WWW(string url)
		{
			path = url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring(7) : url;
			if (File.Exists(path)) data = File.ReadAllBytes(path);
			isDone = true;
		}

		public Texture2D texture { get { return Texture2D.FromFile(path, data); } }
		public override string ToString() { return "WWW " + path; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tif", ".tga", ".psd" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				Object asset = LoadFile(file);
				if (asset != null && type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Host.ResourcesPath, path);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					Object asset = LoadFile(file);
					if (asset != null && type.IsInstanceOfType(asset)) found.Add(asset);
				}
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(entry.Value, assetToUnload)) cache.Remove(entry.Key);
		}

		/// <summary>Images become Texture2D, .prefab placeholders a prefab GameObject, other files TextAsset.</summary>
		private static Object LoadFile(string file)
		{
			if (cache.TryGetValue(file, out Object asset)) return asset;
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".meta") return null;
			if (Array.IndexOf(imageExtensions, ext) >= 0) asset = Texture2D.FromFile(file, File.ReadAllBytes(file));
			else if (ext == ".prefab") asset = Host.Prefab(name);
			else asset = new TextAsset { name = name, text = File.ReadAllText(file) };
			return cache[file] = asset;
		}
	}

	/// <summary>A plain sign-in and leaderboard stand-in: sign-in succeeds and reported scores are kept.</summary>
	public static class Social
	{
		private static readonly LocalUser user = new LocalUser();
		/// <summary>Host-side: every score reported while signed in, as (leaderboard, score).</summary>
		public static readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
		public static int LeaderboardUIShown;

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) ReportedScores.Add(new KeyValuePair<string, long>(board, score));
			callback?.Invoke(user.authenticated);
		}

		public static void ShowLeaderboardUI() { LeaderboardUIShown++; }

		internal static void Reset()
		{
			user.authenticated = false;
			ReportedScores.Clear();
			LeaderboardUIShown = 0;
		}

		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback?.Invoke(true);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
