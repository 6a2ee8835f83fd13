using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh player: no objects, scenes, prefs or leftover statics.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		Host.Reset();
		Host.IsEditor = false;
		Host.Platform = RuntimePlatform.Android;
		Host.ScreenWidth = 960;
		Host.ScreenHeight = 640;
		UnityEngine.Random.seed = 7;
		foreach (Type t in new[] { typeof(UI), typeof(Menu) })
			t.GetField("singleton", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		GlobalVariables.screenToLoad = GlobalVariables.levelToLoad = string.Empty;
		GlobalVariables.GunNumber = 10;
		Messenger.instance = null;
		Spawn.totalSpawnBudget = 0;
		Menu.visible = true;
		CameraDevice.Instance.Deinit();
		CameraDevice.FramePath = null;
	}

	protected static GameObject Make(string name, GameObject parent = null) { return Scenes.Make(name, parent ? parent.transform : null); }

	protected static T Add<T>(string name, GameObject parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }

	protected static Transform Prefab<T>(string name) where T : Component
	{
		GameObject prefab = Host.Prefab(name);
		prefab.AddComponent<T>();
		return prefab.transform;
	}

	protected static AnimationClip Clip(Animation animation, string name, float length = 1)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		animation.AddClip(clip, name);
		return clip;
	}

	protected static Draw Drawn(string textOrTexture)
	{
		Draw? d = Host.Find(textOrTexture);
		Assert.True(d.HasValue, textOrTexture + " not drawn; drew " + string.Join(", ", Host.Draws));
		return d.Value;
	}

	protected static void NoErrors() { Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors)); }
}
