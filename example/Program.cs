// Starts the game on the engine stand-in and plays the main path as a player would: the title
// screen's Area1 button, the loading screen, the gun scanner (frames from the PPM file named on the
// command line; without one the player takes No-gun, then Play), the loading screen again and Area1.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0) CameraDevice.FramePath = args[0];
		Host.Reset();
		Scenes.Register();
		Host.LoadScene("TitleScreen");
		Frame(1);
		UIPanelManager panels = (UIPanelManager)GameObject.Find("Panels").GetComponent(typeof(UIPanelManager));
		Console.WriteLine("[TitleScreen] shows {0}; the player presses Area1", panels.CurrentPanel.name);
		GameObject.Find("TitleScripts").SendMessage("Area1");
		Frame();
		Frame();

		GunDetectorScreen screen = (GunDetectorScreen)GameObject.Find("ARCamera").GetComponent(typeof(GunDetectorScreen));
		for (float scanned = 0; screen.guiToShow == 0 && scanned < (args.Length > 0 ? 8 : 2); scanned += 0.05f)
		{
			Thread.Sleep(50);
			Host.Step(0.05f);
		}
		Frame(0.2f);
		if (screen.guiToShow == 0)
		{
			Console.WriteLine("[GunScanner] no gun read; the player presses No-gun");
			Host.Click(Host.Find("btnNoRayGun").Value.rect);
			Frame(0.2f);
		}
		Console.WriteLine("[GunScanner] the player presses Play");
		Host.Click(Host.Find("btnPlay").Value.rect);
		Frame();
		Frame();
		Frame();

		Gun_Controller gun = (Gun_Controller)GameObject.Find("Gun").GetComponent(typeof(Gun_Controller));
		Console.WriteLine("[Area1] gun {0}: body {1}, front {2}, top {3}, fire rate {4}", GlobalVariables.GunNumber,
			Scenes.Shown(gun.GunBody), Scenes.Shown(gun.GunAttachmentFront), Scenes.Shown(gun.GunAttachmentTop), Gun_Controller.GunFireRate);
		foreach (string error in Host.Errors) Console.WriteLine("error: " + error);
		return Host.Errors.Count == 0 ? 0 : 1;
	}

	/// <summary>Runs frames for the given seconds and prints what the last one drew, and any level change.</summary>
	private static void Frame(float seconds = 0)
	{
		string level = Application.loadedLevelName;
		Host.Run(Math.Max(seconds, 0.02f));
		if (Host.Draws.Count > 0)
			Console.WriteLine("[{0}] drew: {1}", level, string.Join(", ", Host.Draws.ConvertAll(d => d.kind + " " + (d.texture ?? d.text))));
		if (Application.loadedLevelName != level) Console.WriteLine("loaded {0}", Application.loadedLevelName);
	}
}
