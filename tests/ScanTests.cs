/*
 * Tests the GunScanner scene by feeding it images. Frame writes a binary PPM image of grey with
 * coloured rectangles, CameraDevice.FramePath points the camera at that file, and GunDetector
 * reads colours from body, nozzle and ammo areas. Check calls the detector's non-public
 * ProcessFrame directly, so a test runs a set number of checks without waiting, and then steps one
 * frame so the screen sees the result. A combination must be read on four checks in a row before
 * the screen shows its result panel, and Play goes on to the level through LoadingScreen.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class ScanTests : EngineTest
{
	/// <summary>
	/// RGB triples used to paint the rectangles; the HSV test works out the hue of each.
	/// </summary>
	static readonly byte[] Green = { 80, 200, 20 }, Yellow = { 220, 220, 30 }, Orange = { 220, 110, 20 }, Red = { 220, 30, 60 }, Blue = { 30, 60, 220 };

	/// <summary>A grey 480x320 frame with the given areas (in 480x320 units) painted, scaled to w x h.</summary>
	static string Frame(int w, int h, params (float x, float y, float rw, float rh, byte[] rgb)[] areas)
	{
		// All pixels start mid-grey at 128; equal channels carry no saturation, so an unpainted
		// frame shows no part colour.
		byte[] px = new byte[w * h * 3];
		for (int i = 0; i < px.Length; i++) px[i] = 128;
		// Area bounds are scaled from 480x320 and truncated: at 640x480 an x of 155 starts at 155
		// × 640 / 480 = 206.67, so at 206.
		foreach (var a in areas)
			for (int y = (int)(a.y * h / 320); y < (int)((a.y + a.rh) * h / 320); y++)
				for (int x = (int)(a.x * w / 480); x < (int)((a.x + a.rw) * w / 480); x++)
					System.Array.Copy(a.rgb, 0, px, (y * w + x) * 3, 3);
		// A fresh name for each frame keeps tests from reading each other's images.
		string path = Path.Combine(Path.GetTempPath(), "frame-" + System.Guid.NewGuid() + ".ppm");
		using (FileStream f = File.Create(path))
		{
			// P6 header: the magic, a comment line, width and height, a maximum of 255, then raw
			// RGB bytes row by row.
			byte[] header = System.Text.Encoding.ASCII.GetBytes("P6\n# test frame\n" + w + " " + h + "\n255\n");
			f.Write(header, 0, header.Length);
			f.Write(px, 0, px.Length);
		}
		return path;
	}

	static string GreenYellowOrange(int w = 480, int h = 320)
	{
		// The three rectangles fall on the body, nozzle and ammo areas, in that order, as the
		// detector's colour fields show in the red-body test.
		return Frame(w, h, (155, 120, 150, 96, Green), (310, 85, 100, 120, Yellow), (263, 207, 80, 95, Orange));
	}

	GunDetectorScreen Scanner(string frame)
	{
		// The frame path is set before the scene loads, and one frame is stepped so the scene's
		// objects exist before ARCamera is looked up.
		Scenes.Register();
		CameraDevice.FramePath = frame;
		Host.LoadScene("GunScanner");
		Host.Step();
		return (GunDetectorScreen)GameObject.Find("ARCamera").GetComponent(typeof(GunDetectorScreen));
	}

	static void Check(GunDetectorScreen screen, int times = 1)
	{
		// ProcessFrame is non-public, so it is fetched by reflection.
		MethodInfo process = typeof(GunDetector).GetMethod("ProcessFrame", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < times; i++) process.Invoke(screen.GetComponent(typeof(GunDetector)), null);
		Host.Step();
	}

	[Fact]
	public void ScanConfirmsAfterFourChecksAndPlayLoadsTheBuildInArea1()
	{
		GlobalVariables.levelToLoad = "Area1";
		GunDetectorScreen screen = Scanner(GreenYellowOrange(640, 480));
		// Here the detector runs on its own in real time: four checks take between four and eight
		// seconds of wall clock, so the loop sleeps 40 ms per frame until guiToShow turns 1 or
		// eight seconds pass.
		Stopwatch clock = Stopwatch.StartNew();
		while (screen.guiToShow == 0 && clock.Elapsed.TotalSeconds < 8)
		{
			Thread.Sleep(40);
			Host.Step(0.04f);
		}
		Assert.Equal(1, screen.guiToShow);
		Assert.InRange(clock.Elapsed.TotalSeconds, 4, 8);
		Host.Run(0.2f);
		// Green, yellow and orange give gun 16, drawn as Weapon_16.
		Drawn("Weapon_16");
		Host.Click(Drawn("btnPlay").rect);
		Host.Step();
		// Play stops the camera, stores 16 as both the chosen and the last-selected gun, and goes
		// through LoadingScreen to Area1, where Gun_Controller shows the parts and fire rate for
		// gun 16.
		Assert.False(CameraDevice.Instance.IsRunning);
		Assert.Equal(16, GlobalVariables.GunNumber);
		Assert.Equal(16, PlayerPrefs.GetInt("LastSelectedGun"));
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Host.Step();
		Assert.Equal("Area1", Application.loadedLevelName);
		Host.Step();
		Gun_Controller gun = (Gun_Controller)GameObject.Find("Gun").GetComponent(typeof(Gun_Controller));
		Assert.Equal(new[] { 1, 2, 1 }, new[] { Scenes.Shown(gun.GunBody), Scenes.Shown(gun.GunAttachmentFront), Scenes.Shown(gun.GunAttachmentTop) });
		Assert.Equal(gun.FireRate[16], Gun_Controller.GunFireRate);
		NoErrors();
	}

	[Fact]
	public void HsvConversionGivesDegreesAndA255Scale()
	{
		GunDetector detector = Add<GunDetector>("d");
		// Green (80,200,20): max 200, min 20, delta 180; hue 60 × ((20 − 80) / 180 + 2) = 100,
		// saturation 180 / 200 × 255 = 229.5, value 200.
		Assert.Equal(new[] { 100f, 229.5f, 200f }, detector.ConvertRGBToHSV(80, 200, 20), new FloatClose());
		// Orange has red as maximum: 60 × (110 − 20) / 200 = 27; red gives 60 × (30 − 60) / 190 +
		// 360 ≈ 350.5, and blue gives 60 × ((30 − 60) / 190 + 4) ≈ 230.5.
		Assert.Equal(27f, detector.ConvertRGBToHSV(220, 110, 20)[0], 3);
		Assert.Equal(350.5f, detector.ConvertRGBToHSV(220, 30, 60)[0], 1);
		Assert.Equal(230.5f, detector.ConvertRGBToHSV(30, 60, 220)[0], 1);
	}

	/// <summary>
	/// Compares floats within 0.01; the constant hash keeps values within that tolerance from being
	/// told apart by hash.
	/// </summary>
	class FloatClose : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 0.01f; }
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void RedBodyReadsAmmoFromTheTopAreaAndMapsToItsGunNumber()
	{
		GunDetectorScreen screen = Scanner(Frame(480, 320, (155, 120, 150, 96, Red), (310, 85, 100, 120, Green), (125, 15, 90, 100, Blue)));
		// With a red body the ammo is read from the blue rectangle near the top rather than the
		// lower area; the number 18 + 3 + 2 = 23 is drawn as Weapon_23.
		Check(screen, 4);
		Assert.Equal(1, screen.guiToShow);
		Assert.Equal(18 + 3 + 2, screen.gunNum);
		Host.Step();
		Drawn("Weapon_23");

		// Each range reports the colour of its hue; yellow ammo takes orange's place in the number.
		screen = Scanner(Frame(480, 320, (155, 120, 150, 96, Blue), (310, 85, 100, 120, Yellow), (263, 207, 80, 95, Yellow)));
		GunDetector detector = (GunDetector)screen.GetComponent(typeof(GunDetector));
		Check(screen, 4);
		Assert.Equal(new[] { GunDetector.GunPartColor.Blue, GunDetector.GunPartColor.Yellow, GunDetector.GunPartColor.Yellow }, new[] { detector.getBodyColor, detector.getNozzleColor, detector.getAmmoColor });
		// The three parts give 0 + 6 + 1 = 7.
		Assert.Equal(0 + 6 + 1, screen.gunNum);
	}

	[Fact]
	public void ColourThresholdsAndTheCountRule()
	{
		// A grey frame has no nozzle colour, so nothing is detected.
		GunDetectorScreen screen = Scanner(Frame(480, 320));
		GunDetector detector = (GunDetector)screen.GetComponent(typeof(GunDetector));
		// Five checks of a grey frame never start verification and log the missing nozzle.
		Check(screen, 5);
		Assert.False(detector.isVerifyingGun);
		Assert.Contains("Can't find nozzle", Host.Log);
		// A nozzle colour on less than a tenth of the sampled area does not count.
		CameraDevice.FramePath = Frame(480, 320, (155, 120, 150, 96, Green), (310, 85, 100, 10, Yellow), (263, 207, 80, 95, Orange));
		// A 100 × 10 nozzle patch in place of 100 × 120 covers about 8 percent of that area.
		Check(screen, 5);
		Assert.False(detector.isVerifyingGun);
		// Three checks of one combination are not enough; a change of colour starts the count again.
		CameraDevice.FramePath = GreenYellowOrange();
		// Three checks start verification without confirming; changing the ammo to red restarts
		// the count, so three more do not confirm and the fourth does, giving 9 + 6 = 15.
		Check(screen, 3);
		Assert.True(detector.isVerifyingGun);
		CameraDevice.FramePath = Frame(480, 320, (155, 120, 150, 96, Green), (310, 85, 100, 120, Yellow), (263, 207, 80, 95, Red));
		Check(screen, 3);
		Assert.Equal(0, screen.guiToShow);
		Check(screen);
		Assert.Equal(1, screen.guiToShow);
		Assert.Equal(9 + 6, screen.gunNum);
		// No frame at all: the camera gives no image.
		CameraDevice.FramePath = null;
		Check(screen);
		Assert.Contains("Can't get image", Host.Log);
	}

	[Fact]
	public void ScanScreenButtons()
	{
		GunDetectorScreen screen = Scanner(GreenYellowOrange());
		GunDetector detector = (GunDetector)screen.GetComponent(typeof(GunDetector));
		Host.Run(0.2f);
		// btnLastRayGun is not drawn until a LastSelectedGun preference exists, which is set to 5
		// further down.
		Assert.Null(Host.Find("btnLastRayGun"));
		Check(screen, 4);
		Host.Run(0.2f);
		// Back from the result screen sets guiToShow to 0 and clears isGunDetected, so scanning
		// starts over.
		Host.Click(Drawn("btnBack").rect);
		Host.Step();
		Assert.Equal(0, screen.guiToShow);
		Assert.False(detector.isGunDetected);

		Host.Run(0.2f);
		// btnNoRayGun opens screen 2 and stops the camera; Back restarts it; Play from screen 2
		// picks gun 10.
		Host.Click(Drawn("btnNoRayGun").rect);
		Host.Step();
		Assert.Equal(2, screen.guiToShow);
		Assert.False(CameraDevice.Instance.IsRunning);
		Host.Run(0.2f);
		Host.Click(Drawn("btnBack").rect);
		Host.Step();
		Assert.Equal(0, screen.guiToShow);
		Assert.True(CameraDevice.Instance.IsRunning);
		Host.Run(0.2f);
		Host.Click(Drawn("btnNoRayGun").rect);
		Host.Run(0.2f);
		Host.Click(Drawn("btnPlay").rect);
		Host.Step();
		Assert.Equal(10, GlobalVariables.GunNumber);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);

		PlayerPrefs.SetInt("LastSelectedGun", 5);
		screen = Scanner(Frame(480, 320));
		Host.Run(0.2f);
		Host.Click(Drawn("btnLastRayGun").rect);
		Host.Step();
		Assert.Equal(5, GlobalVariables.GunNumber);

		// Back from the scan screen itself stops the camera, which then gives no image, and the
		// next frame goes to TitleScreen.
		screen = Scanner(Frame(480, 320));
		Host.Run(0.2f);
		Host.Click(Drawn("btnBack").rect);
		Host.Step();
		Assert.False(CameraDevice.Instance.IsRunning);
		Assert.Null(CameraDevice.Instance.GetCameraImage(Image.PIXEL_FORMAT.RGB888));
		Host.Step();
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void LoadingScreenLoadsTheScreenFirstThenTheLevel()
	{
		Scenes.Register();
		Host.LoadScene("GunScanner");
		GameObject scripts = GameObject.Find("RunTimeScripts");
		// setGunNumber clamps to the range 0 to 26: 40 gives 26 and −3 gives 0.
		scripts.SendMessage("setScreenToLoad", "GunScanner");
		scripts.SendMessage("setLevelToLoad", "Area1");
		scripts.SendMessage("setGunNumber", 40);
		Assert.Equal(26, GlobalVariables.GunNumber);
		scripts.SendMessage("setGunNumber", -3);
		Assert.Equal(0, GlobalVariables.GunNumber);
		// LoadingScreen loads a pending screenToLoad first and clears it, then loads levelToLoad
		// on the next visit; with both empty it stays where it is and logs Loading complete.
		Host.LoadScene("LoadingScreen");
		Host.Step();
		Assert.Equal("GunScanner", Application.loadedLevelName);
		Assert.Equal(string.Empty, GlobalVariables.screenToLoad);
		Host.LoadScene("LoadingScreen");
		Host.Step();
		Assert.Equal("Area1", Application.loadedLevelName);
		GlobalVariables.levelToLoad = string.Empty;
		Host.LoadScene("LoadingScreen");
		Host.Run(0.5f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Contains("Loading complete", Host.Log);
	}
}
