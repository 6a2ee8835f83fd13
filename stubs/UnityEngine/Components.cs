// Stand-in for the Unity engine: the built-in components and assets the game calls, doing their work
// plainly (no rendering, no physics solver).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);

		public Material() { colors["_Color"] = Color.white; }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		private bool ownsMaterial;

		/// <summary>As in Unity, the first read makes this renderer's own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownsMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				ownsMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = true; }
		}

		internal override void OnCopied() { ownsMaterial = false; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24, ARGB32 }

	public class Texture2D : Texture
	{
		private byte[] rgb;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			// format and mipmap are ignored, so every texture keeps three bytes per pixel, unlike
			// Unity, where ARGB32 also keeps alpha.
			rgb = new byte[width * height * 3];
		}

		/// <summary>An image file's texture, named by the file, with the size a PNG header gives.</summary>
		internal static Texture2D FromFile(string path, byte[] data)
		{
			bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			// Only a PNG header gives a size, so a JPEG or other image comes out 0 by 0, unlike
			// Unity, which decodes it.
			Texture2D t = new Texture2D(png ? BigEndian(data, 16) : 0, png ? BigEndian(data, 20) : 0);
			t.name = Path.GetFileNameWithoutExtension(path);
			return t;
		}

		private static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		/// <summary>Reads the stand-in screen, which shows the main camera's background colour.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color c = Camera.main ? Camera.main.backgroundColor : Color.black;
			// Only the source's width and height are used and its x and y are ignored, unlike
			// Unity, which reads from that position.
			for (int y = 0; y < (int)source.height && y + destY < height; y++)
				for (int x = 0; x < (int)source.width && x + destX < width; x++)
				{
					int i = ((y + destY) * width + x + destX) * 3;
					rgb[i] = (byte)(c.r * 255); rgb[i + 1] = (byte)(c.g * 255); rgb[i + 2] = (byte)(c.b * 255);
				}
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			// Colour type 2 is 8-bit RGB with no alpha, even for ARGB32, unlike Unity, whose
			// ARGB32 PNGs carry alpha.
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					z.Write(rgb, y * width * 3, width * 3);
				}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteBigEndian(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		private static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			WriteBigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteBigEndian(b, b.Length - 4, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class GUISkin : ScriptableObject { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	/// <summary>Moves without collision: SimpleMove takes units per second on the ground plane.</summary>
	public class CharacterController : Collider
	{
		public bool SimpleMove(Vector3 speed)
		{
			// The y of speed is dropped, no gravity or collision applies and the result is always
			// true, unlike Unity, where it tells whether the controller is grounded.
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	/// <summary>What the host passes to OnCollisionEnter, as the physics engine would.</summary>
	public class Collision
	{
		public Collision(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	/// <summary>Forces change the velocity at once; the host moves the body each fixed step.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		/// <summary>A unit mass.</summary>
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public bool enabled;
		public WrapMode wrapMode;
		internal double startedAt;

		public float length { get { return clip.length; } }

		public float time { get { return enabled ? (float)(Host.time - startedAt) * speed : 0; } }

		internal bool playing
		{
			get
			{
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode;
				return enabled && (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || time < length);
			}
		}
	}

	/// <summary>Plays clips by name over their length; no pose is computed.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.Add(new AnimationState { name = newName, clip = newClip });
			if (clip == null) clip = newClip;
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public bool isPlaying { get { return states.Exists(s => s.playing); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in states) other.enabled = false;
			s.enabled = true;
			s.startedAt = Host.time;
			return true;
		}

		/// <summary>Fades to the clip; one already playing goes on.</summary>
		public void CrossFade(string animation)
		{
			// No blending happens: Play switches at once and stops every other state, unlike
			// Unity's timed fade.
			if (!IsPlaying(animation)) Play(animation);
		}

		public void Rewind()
		{
			foreach (AnimationState s in states) s.startedAt = Host.time;
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		internal override void OnCopied()
		{
			List<AnimationState> copies = new List<AnimationState>();
			foreach (AnimationState s in states) copies.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode });
			states = copies;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// No clip is played, and isPlaying stays true until Pause or Stop, unlike Unity, where it
		/// turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }

		/// <summary>Recorded in Host.ClipsPlayedAtPoint.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Host.ClipsPlayedAtPoint.Add(clip ? clip.name : null); }
	}

	public struct Particle
	{
		public Vector3 position;
		public float size;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		private Particle[] current = new Particle[0];

		public Particle[] particles { get { return (Particle[])current.Clone(); } set { current = (Particle[])value.Clone(); } }
		public int particleCount { get { return current.Length; } }

		internal override void OnCopied() { current = (Particle[])current.Clone(); }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public bool orthographic;
		public float orthographicSize = 5;
		public float fov = 60;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Live())
					if (go.tag == "MainCamera" && go.camera && go.camera.enabled) return go.camera;
				return null;
			}
		}
	}
}
