// Plain stand-in for the AR camera SDK (QCAR), a device. The camera's frame is a binary PPM (P6)
// file named by a setting: CameraDevice.FramePath, or the QCAR_CAMERA_FRAME environment variable.
// QCAR_CONTINUOUS_AUTOFOCUS=0 or QCAR_TRIGGER_AUTOFOCUS=0 makes the camera refuse that focus mode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CameraDevice
{
	public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

	public static string FramePath = Environment.GetEnvironmentVariable("QCAR_CAMERA_FRAME");
	public static bool ContinuousAutofocus = Environment.GetEnvironmentVariable("QCAR_CONTINUOUS_AUTOFOCUS") != "0";
	public static bool TriggerAutofocus = Environment.GetEnvironmentVariable("QCAR_TRIGGER_AUTOFOCUS") != "0";

	private static readonly CameraDevice instance = new CameraDevice();
	private readonly List<Image.PIXEL_FORMAT> formats = new List<Image.PIXEL_FORMAT>();
	private bool initialized;

	public static CameraDevice Instance { get { return instance; } }

	public bool IsRunning { get; private set; }

	public FocusMode Focus { get; private set; }

	public bool Init() { return initialized = true; }

	public bool Start() { return IsRunning = initialized; }

	public bool Stop()
	{
		IsRunning = false;
		return true;
	}

	public bool Deinit()
	{
		IsRunning = initialized = false;
		formats.Clear();
		return true;
	}

	public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
	{
		if (enabled && !formats.Contains(format)) formats.Add(format);
		if (!enabled) formats.Remove(format);
		return true;
	}

	public bool SetFocusMode(FocusMode mode)
	{
		bool accepted = mode == FocusMode.FOCUS_MODE_CONTINUOUSAUTO ? ContinuousAutofocus : mode != FocusMode.FOCUS_MODE_TRIGGERAUTO || TriggerAutofocus;
		if (accepted) Focus = mode;
		return accepted;
	}

	/// <summary>The current frame file, read anew on each call; null while the camera is stopped,
	/// the format is not registered, or there is no frame.</summary>
	public Image GetCameraImage(Image.PIXEL_FORMAT format)
	{
		if (!IsRunning || !formats.Contains(format) || string.IsNullOrEmpty(FramePath) || !File.Exists(FramePath)) return null;
		return Image.FromPpm(File.ReadAllBytes(FramePath));
	}
}

public class Image
{
	public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGB565, RGB888, GRAYSCALE, RGBA8888 }

	public int Width, Height, BufferWidth, BufferHeight;
	/// <summary>RGB888 rows, top row first.</summary>
	public byte[] Pixels;

	public bool IsValid() { return Pixels != null && Width > 0 && Height > 0 && Pixels.Length >= Width * Height * 3; }

	/// <summary>Binary PPM: "P6", width, height, maxval (255), each separated by white space or
	/// comments, then one white space character and the RGB bytes.</summary>
	internal static Image FromPpm(byte[] data)
	{
		int pos = 0;
		string[] header = new string[4];
		for (int field = 0; field < 4; field++)
		{
			while (pos < data.Length && (char.IsWhiteSpace((char)data[pos]) || data[pos] == '#'))
				if (data[pos] == '#') while (pos < data.Length && data[pos] != '\n') pos++;
				else pos++;
			int start = pos;
			while (pos < data.Length && !char.IsWhiteSpace((char)data[pos])) pos++;
			header[field] = Encoding.ASCII.GetString(data, start, pos - start);
		}
		Image image = new Image();
		if (header[0] != "P6" || header[3] != "255") return image;
		image.Width = image.BufferWidth = int.Parse(header[1]);
		image.Height = image.BufferHeight = int.Parse(header[2]);
		pos++;
		image.Pixels = new byte[Math.Max(0, data.Length - pos)];
		Array.Copy(data, pos, image.Pixels, 0, image.Pixels.Length);
		return image;
	}
}

public interface ITrackerEventHandler
{
	void OnTrackablesUpdated();
}

/// <summary>Starts the camera, and calls each registered handler once a frame while it runs.</summary>
public class QCARBehaviour : MonoBehaviour
{
	private readonly List<ITrackerEventHandler> handlers = new List<ITrackerEventHandler>();

	public void RegisterTrackerEventHandler(ITrackerEventHandler handler) { handlers.Add(handler); }

	private void Start()
	{
		CameraDevice.Instance.Init();
		CameraDevice.Instance.Start();
	}

	private void Update()
	{
		if (CameraDevice.Instance.IsRunning)
			foreach (ITrackerEventHandler handler in handlers) handler.OnTrackablesUpdated();
	}
}
