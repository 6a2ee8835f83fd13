/*
 * Base class for the engine tests. Its constructor resets Host and the game's statics, and its
 * helpers build objects, clips, the level HUD, the player and an enemy prefab with the fields the
 * game scripts read. Parallel runs are switched off for the whole assembly because these tests
 * share static state: Host, GlobalVariables, Spawn's budget, the UI and Menu singletons and
 * CameraDevice. Count, Drawn and NoErrors read back what Host recorded during a test.
 */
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
		Host.ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		Host.IsEditor = false;
		Host.Platform = RuntimePlatform.Android;
		Host.ScreenWidth = 960;
		Host.ScreenHeight = 640;
		// A fixed seed makes random spawn positions repeat from run to run, which the range checks
		// on spawned enemies rely on.
		UnityEngine.Random.seed = 7;
		// The singleton field is private and static, so it is cleared through reflection. If the
		// field were renamed, GetField would return null and SetValue would throw a
		// NullReferenceException.
		foreach (Type t in new[] { typeof(UI), typeof(Menu) })
			t.GetField("singleton", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		GlobalVariables.screenToLoad = GlobalVariables.levelToLoad = string.Empty;
		// Each test starts from gun 10, and gun tests that need another gun set it before
		// building.
		GlobalVariables.GunNumber = 10;
		Messenger.instance = null;
		Spawn.totalSpawnBudget = 0;
		Menu.visible = true;
		CameraDevice.Instance.Deinit();
		CameraDevice.FramePath = null;
	}

	/// <summary>
	/// The conditional on parent uses Unity's object-to-bool conversion, so a null parent produces
	/// a root object.
	/// </summary>
	protected static GameObject Make(string name, GameObject parent = null) { return Scenes.Make(name, parent ? parent.transform : null); }

	protected static T Add<T>(string name, GameObject parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }

	protected static Transform Prefab<T>(string name) where T : Component
	{
		GameObject prefab = Host.Prefab(name);
		prefab.AddComponent<T>();
		return prefab.transform;
	}

	/// <summary>
	/// The clip is registered under its own name, so IsPlaying checks can use that same string. Its
	/// length defaults to 1 s.
	/// </summary>
	protected static AnimationClip Clip(Animation animation, string name, float length = 1)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		animation.AddClip(clip, name);
		return clip;
	}

	protected static Draw Drawn(string textOrTexture)
	{
		Draw? d = Host.Find(textOrTexture);
		// On failure, the message lists everything Host drew, to show what appeared instead.
		Assert.True(d.HasValue, textOrTexture + " not drawn; drew " + string.Join(", ", Host.Draws));
		return d.Value;
	}

	protected static void NoErrors() { Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors)); }

	/// <summary>The level HUD as the Area scenes hold it, on an object named GUI.</summary>
	protected static GUI_Controller BuildGui()
	{
		GameObject gui = Make("GUI");
		GUI_Controller c = gui.AddComponent<GUI_Controller>();
		c.PanelManager = Add<UIPanelManager>("Panels", gui);
		// All four panels start inactive; the tests read which one the panel manager shows.
		foreach (string panel in new[] { "Panel_HUD", "Panel_Death", "Panel_LevelFinish", "Panel_OutOfTime" }) Make(panel, c.PanelManager.gameObject).active = false;
		c.Text_Points = Add<SpriteText>("Points", gui);
		c.Ready_obj = Make("Ready", gui);
		Clip(c.Ready_obj.AddComponent<Animation>(), "Ready");
		c.Go_obj = Make("Go", gui);
		Clip(c.Go_obj.AddComponent<Animation>(), "Go");
		c.AreaComplete_obj = Make("AreaComplete", gui);
		Clip(c.AreaComplete_obj.AddComponent<Animation>(), "AreaComplete");
		c.Text_AreaComplete = Add<SpriteText>("AreaText", gui);
		c.Timer = Add<TextTimer>("Timer", gui);
		c.Timer.TextDisplay = c.Timer.gameObject.AddComponent<SpriteText>();
		c.Timer.TimerLengthInSeconds = 120;
		// The timer is set to call TimerUp on the GUI object, with a 120 s length.
		c.Timer.ScriptWithMethodToInvoke = gui;
		c.Timer.MethodToInvoke = "TimerUp";
		c.Text_FinishTime = Add<SpriteText>("FinishTime", gui);
		c.Sound_SoundTrack = Add<AudioSource>("SoundTrack", gui).gameObject;
		c.Sound_Victory = Add<AudioSource>("Victory", gui).gameObject;
		c.HitFlashObj = Add<Renderer>("HitFlash", gui);
		c.HitFlashObj.material = new Material();
		return c;
	}

	/// <summary>An enemy prefab with everything EnemyControl reaches for.</summary>
	protected static Transform EnemyPrefab()
	{
		GameObject enemy = Host.Prefab("Enemy");
		// The Enemy tag is what EnemyTests looks up with FindGameObjectsWithTag.
		enemy.tag = "Enemy";
		EnemyControl control = enemy.AddComponent<EnemyControl>();
		enemy.AddComponent<CharacterController>();
		enemy.AddComponent<Rigidbody>();
		control.EnemyModel = Make("Model", enemy);
		Animation animation = control.EnemyModel.AddComponent<Animation>();
		control.IdleAnimation = Clip(animation, "Idle");
		control.WalkAnimation = Clip(animation, "Walk");
		control.HitReactionAnimation = Clip(animation, "Hit");
		control.AttackAnimation = Clip(animation, "Attack");
		control.EnemyMesh = Make("Mesh", enemy);
		control.EnemyMesh.AddComponent<Renderer>();
		control.BaseMaterial = new Material { name = "Base" };
		control.HitMaterial = new Material { name = "Hit" };
		control.SpawnFX = Host.Prefab("SpawnFX").transform;
		control.DeathFX = Host.Prefab("DeathFX").transform;
		control.HitFX = Host.Prefab("HitFX").transform;
		// Projectiles are cloned from the EnemyShot prefab, and that clone name is what the
		// shooting check counts.
		control.Projectile = Host.Prefab("EnemyShot").transform;
		control.ProjectileEmit = Make("Emit", enemy).transform;
		return enemy.transform;
	}

	protected GUI_Controller gui;
	protected PlayerControl player;

	/// <summary>A level's HUD and player (and what more adds), with a fire rate of 0.5 s, one frame in.</summary>
	protected void PlayerScene(Action more = null)
	{
		Host.Build(() =>
		{
			gui = BuildGui();
			player = BuildPlayer();
			more?.Invoke();
		});
		Gun_Controller.GunFireRate = 0.5f;
		Host.Step(0.02f);
	}

	/// <summary>The player as the Area scenes hold it, named and tagged Player.</summary>
	protected static PlayerControl BuildPlayer()
	{
		PlayerControl player = Add<PlayerControl>("Player");
		player.tag = "Player";
		// Creates one projectile and one sound per gun number, 0 through 26, matching the 27
		// combinations GunTests walks.
		player.projectile = new Transform[27];
		player.projectileAudio = new GameObject[27];
		for (int i = 0; i < 27; i++)
		{
			player.projectile[i] = Host.Prefab("Shot" + i).transform;
			player.projectileAudio[i] = Add<AudioSource>("ShotSound" + i, player.gameObject).gameObject;
		}
		player.bulletEmitter = Make("Emitter", player.gameObject).transform;
		player.BloodEmitter = player.bulletEmitter;
		player.Lighting = Make("Lighting", player.gameObject);
		player.DeathFX = Host.Prefab("DeathFX").transform;
		player.HitFX = Host.Prefab("HitFX").transform;
		// Three pips make up the health meter; the tests watch them switch off from index 0 upward
		// as hits land.
		player.HealthMeter = new[] { Make("Pip0"), Make("Pip1"), Make("Pip2") };
		player.PlayerModel = Make("Model", player.gameObject);
		Animation animation = player.PlayerModel.AddComponent<Animation>();
		player.IdleAnimation = Clip(animation, "Idle");
		player.ForwardAnimation = Clip(animation, "Forward");
		player.BackAnimation = Clip(animation, "Back");
		player.RightAnimation = Clip(animation, "Right");
		player.LeftAnimation = Clip(animation, "Left");
		player.HitReactionAnimation = Clip(animation, "HitReaction");
		// The 2 s death clip is what GunTests times the pause and death panel against.
		player.DeathAnimation = Clip(animation, "Death", 2);
		player.PlayerMesh = Make("Mesh", player.gameObject);
		player.PlayerMesh.AddComponent<Renderer>();
		player.BaseMaterial = new Material { name = "Base" };
		player.HitMaterial = new Material { name = "Hit" };
		player.moveJoystick = Add<GUIJoystick>("Move");
		player.rotateJoystick = Add<GUIJoystick>("Aim");
		foreach (GUIJoystick stick in new[] { player.moveJoystick, player.rotateJoystick })
		{
			stick.button = stick.gameObject.AddComponent<UIButton>();
			stick.background = Make(stick.name + "Background");
		}
		return player;
	}

	/// <summary>
	/// Only live objects whose name matches exactly are counted. Instantiated copies carry Unity's
	/// "(Clone)" suffix, so the callers pass names such as "Bolt(Clone)".
	/// </summary>
	protected static int Count(string name) { return Host.Live().FindAll(g => g.name == name).Count; }
}
