/*
 * Checks the player's weapons and controls. This covers Gun_Controller choosing gun parts and fire
 * rate from GlobalVariables.GunNumber in the Area1 scene, and HUD gun selection. It also covers
 * editor-key and joystick movement and shooting, the three-pip health meter, and Gun and Bullet
 * barrels, cooldowns and collisions. Area1 loads the scene and returns its Gun object, and Build
 * reads the shown index of body, front and top. Fire stores barrel and source in PlayerPrefs
 * before building a gun, fires once, and collects the live bullets.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GunTests : EngineTest
{
	Gun_Controller Area1()
	{
		Scenes.Register();
		Host.LoadScene("Area1");
		Host.Step();
		return (Gun_Controller)GameObject.Find("Gun").GetComponent(typeof(Gun_Controller));
	}

	static int[] Build(Gun_Controller gun)
	{
		return new[] { Scenes.Shown(gun.GunBody), Scenes.Shown(gun.GunAttachmentFront), Scenes.Shown(gun.GunAttachmentTop) };
	}

	[Fact]
	public void GunNumberPicksBodyFrontTopAndFireRate()
	{
		GlobalVariables.GunNumber = 14;
		Gun_Controller gun = Area1();
		// Gun 14 works out as 14 / 9 = 1 for the body, 14 / 3 % 3 = 4 % 3 = 1 for the front, and
		// 14 % 3 = 2 for the top.
		Assert.Equal(new[] { 1, 1, 2 }, Build(gun));
		Assert.Equal(gun.FireRate[14], Gun_Controller.GunFireRate);
		Assert.False(PlayerControl.LightingOn);
		for (int n = 0; n < 27; n++)
		{
			GlobalVariables.GunNumber = n;
			gun.UpdateGun();
			// Each gun number is read as three base-3 digits (body, front, top), which is why
			// there are exactly 27 numbers. LightingOn must be true only for the listed numbers.
			Assert.Equal(new[] { n / 9, n / 3 % 3, n % 3 }, Build(gun));
			Assert.Equal(System.Array.IndexOf(new[] { 1, 2, 5, 10, 12, 16, 23, 24 }, n) >= 0, PlayerControl.LightingOn);
		}
		// Releasing LeftShift is expected to reset the gun to 0 with every part at index 0.
		Host.Release(KeyCode.LeftShift);
		Host.Step();
		Assert.Equal(0, GlobalVariables.GunNumber);
		Assert.Equal(new[] { 0, 0, 0 }, Build(gun));
		// Holding Space across a second step keeps the game paused. Only a release followed by a
		// new press resumes it.
		Host.Press(KeyCode.Space);
		Host.Step();
		Assert.Equal(0f, Time.timeScale);
		Host.Step();
		Assert.Equal(0f, Time.timeScale);
		Host.Release(KeyCode.Space);
		Host.Press(KeyCode.Space);
		Host.Step();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SelectGunFromTheHudUnpausesAndBringsTheHudIn()
	{
		Gun_Controller gun = Area1();
		GUI_Controller gui = BuildGui();
		Host.Step();
		gui.SendMessage("PauseGame");
		// Gun 3 comes out as body 0, front 1 and top 0. Selecting it from pause also restores
		// time, starts the soundtrack and shows the HUD panel.
		gui.SendMessage("SelectGun3");
		Assert.Equal(new[] { 0, 1, 0 }, Build(gun));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(gui.Sound_SoundTrack.audio.isPlaying);
		Assert.Equal("Panel_HUD", gui.PanelManager.CurrentPanel.name);
	}

	[Fact]
	public void EditorKeysMoveTurnAndShoot()
	{
		// Keyboard input is exercised with the editor flag set. One second of UpArrow is expected
		// to move the player about 5 units along z.
		Host.IsEditor = true;
		GlobalVariables.GunNumber = 1;
		PlayerControl.LightingOn = true;
		PlayerScene();
		Host.Press(KeyCode.UpArrow);
		Host.Run(1);
		Host.Release(KeyCode.UpArrow);
		Assert.InRange(player.transform.position.z, 4.8f, 5.2f);
		Assert.True(player.PlayerModel.animation.IsPlaying("Forward"));
		Assert.Equal(0, Count("Shot1(Clone)"));

		// Pressing D fires Shot1 at once, since the gun number is 1, and lights the player
		// briefly. Holding it about 0.94 s yields a second shot and leaves the player facing +x.
		Host.Press(KeyCode.D);
		Host.Step(0.02f);
		Assert.Equal(1, Count("Shot1(Clone)"));
		Assert.True(player.projectileAudio[1].audio.isPlaying);
		Assert.True(player.Lighting.active);
		Host.Run(0.2f);
		Assert.False(player.Lighting.active);
		Host.Run(0.7f);
		Host.Release(KeyCode.D);
		Host.Step(0.02f);
		Assert.Equal(2, Count("Shot1(Clone)"));
		Assert.True(player.transform.forward.x > 0.9f);
		NoErrors();
	}

	[Fact]
	public void FourHitsKillAndPickupsHeal()
	{
		PlayerScene();
		player.SendMessage("TakeDamage");
		player.SendMessage("TakeDamage");
		// Two hits clear pips 0 and 1, flash the HUD and show the Hit material for less than 0.2
		// s.
		Assert.Equal(new[] { false, true, true }, System.Array.ConvertAll(player.HealthMeter, p => p.active));
		Assert.True(gui.HitFlashObj.enabled);
		Assert.Equal("Hit", player.PlayerMesh.renderer.material.name);
		Host.Run(0.2f);
		Assert.Equal("Base", player.PlayerMesh.renderer.material.name);

		GameObject pickup = Add<PickUp_Health>("Health").gameObject;
		pickup.SendMessage("OnTriggerEnter", player.collider);
		Host.Step();
		Assert.False(pickup);
		Assert.Equal(new[] { true, true, true }, System.Array.ConvertAll(player.HealthMeter, p => p.active));
		// At full health a pickup adds nothing, so four hits still kill.
		Add<PickUp_Health>("Health").SendMessage("OnTriggerEnter", player.collider);

		// Four hits, each after 0.7 s, empty all three pips and kill the player.
		for (int hit = 1; hit <= 4; hit++)
		{
			Host.Run(0.7f);
			player.SendMessage("TakeDamage");
		}
		Assert.Equal(new[] { false, false, false }, System.Array.ConvertAll(player.HealthMeter, p => p.active));
		Assert.True(PlayerControl.Dead);
		Assert.True(player.PlayerModel.animation.IsPlaying("Death"));
		// The 2 s death clip keeps time running at 1.9 s. By 2.1 s the game is paused with the
		// death panel shown.
		Host.Run(1.9f);
		Assert.NotEqual(0f, Time.timeScale);
		Host.Run(0.2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Panel_Death", gui.PanelManager.CurrentPanel.name);
		NoErrors();
	}

	[Fact]
	public void JoysticksDriveThePlayerOffTheEditor()
	{
		PlayerScene();
		Assert.False(player.moveJoystick.background.active);
		player.moveJoystick.transform.localPosition = new Vector3(3, 0, 0);
		player.moveJoystick.button.controlState = UIButton.CONTROL_STATE.ACTIVE;
		Host.Run(1);
		// A knob offset of 3 on x reads as a joystick position of (1, 0). While the button is
		// active, the background shows and the player moves about 5 units on x per second.
		Assert.Equal(new Vector2(1, 0), player.moveJoystick.joystickPos);
		Assert.True(player.moveJoystick.background.active);
		Assert.InRange(player.transform.position.x, 4.6f, 5.2f);
		player.moveJoystick.button.controlState = UIButton.CONTROL_STATE.NORMAL;
		Host.Step(0.02f);
		Assert.False(player.moveJoystick.background.active);
	}

	Gun gun;
	Bullet bulletPrefab;

	List<Bullet> Fire(int barrel, int source)
	{
		PlayerPrefs.SetInt("barrel", barrel);
		PlayerPrefs.SetInt("source", source);
		Host.Build(() =>
		{
			GameObject prefab = Host.Prefab("Bullet");
			bulletPrefab = prefab.AddComponent<Bullet>();
			prefab.AddComponent<Renderer>().material = new Material();
			prefab.AddComponent<Rigidbody>();
			gun = Add<Gun>("Gun");
			gun.bullet = bulletPrefab;
		});
		Host.Step(0.02f);
		gun.Fire();
		List<Bullet> shots = new List<Bullet>();
		foreach (GameObject go in Host.Live())
			if (go.name == "Bullet(Clone)") shots.Add((Bullet)go.GetComponent(typeof(Bullet)));
		return shots;
	}

	[Fact]
	public void BarrelTableAndSourceOffsets()
	{
		float[] speeds = { 25, 37.5f, 25, 25 }, cooldowns = { 0.27f, 0.9f, 0.675f, 0.45f };
		Vector2[] offsets = { new Vector2(0.5f, -0.5f), new Vector2(0, -0.75f), new Vector2(0, -0.5f), new Vector2(0, -0.25f) };
		for (int barrel = 0; barrel < 4; barrel++)
		{
			// Fire builds a new scene each time, so Host is reset before each barrel.
			Host.Reset();
			List<Bullet> shots = Fire(barrel, barrel);
			// Barrel 2 fires three bullets at yaw 345, 0 and 15; every other barrel fires one.
			// Speeds and texture offsets follow the tables above.
			Assert.Equal(barrel == 2 ? 3 : 1, shots.Count);
			Assert.Equal(speeds[barrel], shots[0].rigidbody.velocity.magnitude, 3);
			Assert.Equal(offsets[barrel], shots[0].renderer.material.GetTextureOffset("_MainTex"));
			if (barrel == 2)
				Assert.Equal(new[] { 345f, 0f, 15f }, shots.ConvertAll(b => Mathf.Round(b.transform.eulerAngles.y) % 360).ToArray());
			// Firing 0.02 s before the cooldown ends adds nothing. 0.04 s later it doubles the
			// bullet count.
			Host.Run(cooldowns[barrel] - 0.02f);
			gun.Fire();
			Assert.Equal(shots.Count, Count("Bullet(Clone)"));
			Host.Run(0.04f);
			gun.Fire();
			Assert.Equal(2 * shots.Count, Count("Bullet(Clone)"));
		}
	}

	[Fact]
	public void BulletsFlyHitEnemiesAndExpire()
	{
		Bullet bullet = Fire(0, 0)[0];
		bullet.rigidbody.velocity = Vector3.zero;
		bullet.life = 1;
		bullet.ParticleObj = new[] { Add<ParticleEmitter>("Trail", bullet.gameObject) };
		// With its rigidbody velocity zeroed, the bullet is still expected near z 50 after 0.5 s.
		// Near the end of its 1 s life the trail is detached and stops emitting, and then the
		// bullet is destroyed.
		Host.Run(0.5f);
		Assert.InRange(bullet.transform.position.z, 49, 51);
		Host.Run(0.46f);
		Assert.True(bullet.ParticleObj[0].transform.parent == null);
		Assert.False(bullet.ParticleObj[0].emit);
		Host.Run(0.1f);
		Assert.False(bullet);

		bullet = (Bullet)Object.Instantiate(bulletPrefab);
		bullet.ForceBased = true;
		bullet.ParticleObj = new ParticleEmitter[] { null };
		Host.Step();
		// A force-based bullet ends its first step with velocity (0, 4, 30).
		Assert.Equal(new Vector3(0, 4, 30), bullet.rigidbody.velocity);

		bullet.SendMessage("OnCollisionEnter", new Collision(Make("Wall")));
		Host.Step();
		// A wall hit leaves the bullet alive. An enemy hit destroys it, takes the enemy to 8 hit
		// points and spawns one HitFX.
		Assert.True(bullet);
		PlayerScene();
		EnemyControl target = (EnemyControl)((Transform)Object.Instantiate(EnemyPrefab())).GetComponent(typeof(EnemyControl));
		Host.Step();
		bullet.SendMessage("OnCollisionEnter", new Collision(target.gameObject));
		Host.Step();
		Assert.False(bullet);
		Assert.Equal(8, target.hitPoints);
		Assert.Equal(1, Count("HitFX(Clone)"));

		BulletEnemy shot = Add<BulletEnemy>("EnemyShot");
		shot.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
		Host.Step();
		Assert.False(shot);
		// An enemy shot that hits the player is destroyed and clears the first health pip.
		Assert.False(player.HealthMeter[0].active);
	}
}
