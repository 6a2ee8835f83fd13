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
		Host.Run(1);
		Show();
		GameObject.Find("TitleScripts").SendMessage("Area1");
		Host.Step();
		Show();
		Host.Step();
		Show();

		GunDetectorScreen screen = (GunDetectorScreen)GameObject.Find("ARCamera").GetComponent(typeof(GunDetectorScreen));
		float scanned = 0;
		while (screen.guiToShow == 0 && scanned < (args.Length > 0 ? 8 : 2))
		{
			Thread.Sleep(50);
			Host.Step(0.05f);
			scanned += 0.05f;
		}
		Host.Run(0.2f);
		Show();
		if (screen.guiToShow == 0)
		{
			Host.Click(Host.Find("btnNoRayGun").Value.rect);
			Host.Run(0.5f);
			Show();
		}
		Host.Click(Host.Find("btnPlay").Value.rect);
		Host.Step();
		Show();
		Host.Step();
		Host.Step();
		Show();

		Gun_Controller gun = (Gun_Controller)GameObject.Find("Gun").GetComponent(typeof(Gun_Controller));
		Console.WriteLine("Area1 set up gun {0}: body {1}, front {2}, top {3}, fire rate {4}",
			GlobalVariables.GunNumber, Scenes.Shown(gun.GunBody), Scenes.Shown(gun.GunAttachmentFront), Scenes.Shown(gun.GunAttachmentTop), Gun_Controller.GunFireRate);
		Show();
		return 0;
	}

	private static void Show()
	{
		foreach (string error in Host.Errors) Console.WriteLine("error: " + error);
		Host.Errors.Clear();
		Console.WriteLine("[{0}] drew: {1}", Application.loadedLevelName, string.Join(", ", Host.Draws.ConvertAll(d => d.kind + " " + (d.texture ?? d.text))));
		foreach (UIPanelManager panels in Array.ConvertAll(GameObject.FindGameObjectsWithTag("Untagged"), g => (UIPanelManager)g.GetComponent(typeof(UIPanelManager))))
			if (panels && panels.CurrentPanel) Console.WriteLine("[{0}] panel shown: {1}", Application.loadedLevelName, panels.CurrentPanel.name);
	}
}
