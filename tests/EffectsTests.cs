/*
 * Runs camera, effect, lifetime, screenshot, frame-rate, tween-sample and gizmo scripts in the
 * simulated engine and checks what they do. Each test builds objects with the EngineTest helpers
 * Make and Add and fills public fields. It then advances time with Host.Step and Host.Run and
 * asserts on transforms, components, drawn GUI, gizmos and written files. Setups that parent
 * objects or attach extra components are passed to Host.Build as callbacks. Tests set
 * Host.Platform, Host.ScreenWidth, Time.timeScale and PlayerPrefs directly to choose platform- and
 * time-dependent branches.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EffectsTests : EngineTest
{
	[Fact]
	public void CamerasFollowTheirTargets()
	{
		GameObject hero = Make("Hero");
		hero.tag = "Player";
		hero.transform.position = new Vector3(5, 0, 5);
		PlayerPrefs.SetInt("fixedCamera", 1);
		TwoStickCamera fixedCam = null, freeCam = null;
		GameObject rig = null;
		Host.Build(() =>
		{
			fixedCam = Add<TwoStickCamera>("Fixed");
			freeCam = Add<TwoStickCamera>("Free");
			rig = Make("Rig");
			freeCam.transform.parent = rig.transform;
		});
		freeCam.fixedAngle = false;
		rig.transform.position = new Vector3(5, 0, 15);
		Host.Step();
		// (5,5,-5) is the hero's (5,0,5) shifted by (0,5,-10). The free camera, a child of the
		// rig, is expected at the rig's x and z, 5 units up.
		Assert.Equal(new Vector3(5, 5, -5), fixedCam.transform.position);
		// The rig itself must stay where it was put; only its child camera is placed.
		Assert.Equal(new Vector3(5, 0, 15), rig.transform.position);
		Assert.Equal(new Vector3(5, 5, 15), freeCam.transform.position);
		// A dot product above 0.999 means the fixed camera looks within about 2.6 degrees of the
		// direction to the hero.
		Assert.True(Vector3.Dot(fixedCam.transform.forward, (hero.transform.position - fixedCam.transform.position).normalized) > 0.999f);

		SmoothFollow1 follow = Add<SmoothFollow1>("Follow");
		follow.target = hero.transform;
		follow.Height = 10;
		follow.DistanceZ = -10;
		Host.Step(0.02f);
		// After one 0.02 s step only z is checked, in [-5, -4.5]; five more seconds must settle
		// the follower exactly on (5,10,-2).
		Assert.InRange(follow.transform.position.z, -5, -4.5f);
		Host.Run(5);
		Assert.Equal(new Vector3(5, 10, -2), follow.transform.position);

		DeviceFOV fov = Add<DeviceFOV>("FOV");
		fov.enabled = false;
		fov.GUICamera = fov.gameObject.AddComponent<Camera>();
		fov.FOV_iPhone = 1; fov.FOV_iPad = 2; fov.FOV_Android = 3; fov.FOV_AndroidWide = 4;
		// These follow the loop order. Android at 1024 wide gives FOV_AndroidWide 4, Android at
		// 960 gives 3, iPhone at 1024 gives FOV_iPad 2, and iPhone at 960 gives FOV_iPhone 1.
		float[] expected = { 4, 3, 2, 1 };
		int k = 0;
		foreach (RuntimePlatform platform in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer })
			foreach (int width in new[] { 1024, 960 })
			{
				Host.Platform = platform;
				Host.ScreenWidth = width;
				// Turning enabled on and off fires OnEnable and OnDisable, which the test expects
				// to apply the field of view, and leaves the component off for the next round.
				fov.enabled = true;
				fov.enabled = false;
				Assert.Equal(expected[k++], fov.GUICamera.fov);
			}
		fov.GUICamera.orthographic = true;
		fov.enabled = true;
		// With the camera orthographic, the last settings (iPhone, 960) set orthographicSize to
		// FOV_iPhone, 1. On OSXPlayer a size of 9 is left unchanged.
		Assert.Equal(1, fov.GUICamera.orthographicSize);
		fov.enabled = false;
		Host.Platform = RuntimePlatform.OSXPlayer;
		fov.GUICamera.orthographicSize = 9;
		fov.enabled = true;
		Assert.Equal(9, fov.GUICamera.orthographicSize);
	}

	[Fact]
	public void MovingEffects()
	{
		Transform rotor1 = Add<CircleRotate1>("Rotor1").transform, rotor2 = Add<CircleRotate2>("Rotor2").transform;
		Transform shrink = Add<ScaleDownScript>("Shrink").transform;
		GameObject owner = Make("Owner");
		ShadowFollow shadow = Add<ShadowFollow>("Shadow", owner);
		shadow.transform.position = new Vector3(0, 0.1f, 0);
		Disappear gone = Add<Disappear>("Gone");
		randomRotate spinner = Add<randomRotate>("Spinner");
		Host.Step(0.02f);
		// After the first step, Disappear has switched itself off and the shadow has left its
		// owner.
		Assert.False(gone.enabled);
		Assert.Null(shadow.transform.parent);
		owner.transform.position = new Vector3(3, 7, 4);
		Quaternion start = spinner.transform.rotation;
		Host.Run(1);
		// Precision 1 rounds to one decimal, so 2.04 is compared as 2.0; the angles are taken
		// after about 1.02 s in total.
		Assert.Equal(15.3f, rotor1.eulerAngles.y, 1);
		Assert.Equal(2.04f, rotor2.eulerAngles.y, 1);
		Assert.InRange(shrink.localScale.x, -0.05f, 0);
		Assert.Equal(new Vector3(shrink.localScale.x, 1, shrink.localScale.x), shrink.localScale);
		// The shadow copies the owner's x and z, (3,4), but keeps its own height, 0.1.
		Assert.Equal(new Vector3(3, 0.1f, 4), shadow.transform.position);
		Assert.NotEqual(start, spinner.transform.rotation);
		Host.Run(2.5f);
		// At about 3.52 s Disappear is expected to be enabled and sunk to about -0.5, and 0.6 s
		// later to be destroyed.
		Assert.True(gone.enabled);
		Assert.Equal(-0.5f, gone.transform.position.y, 1);
		Host.Run(0.6f);
		Assert.False(gone);
		Object.Destroy(owner);
		// Two steps are taken because the shadow is expected to be gone only after the frame that
		// follows the owner's removal.
		Host.Step();
		Host.Step();
		Assert.False(shadow);

		Shrapnel shrapnel = null;
		Host.Build(() =>
		{
			shrapnel = Add<Shrapnel>("Shrapnel");
			shrapnel.gameObject.AddComponent<Rigidbody>();
			Make("ShrapnelShadow", shrapnel.gameObject);
		});
		Host.Step(0.02f);
		Assert.NotEqual(Vector3.zero, shrapnel.rigidbody.velocity);
		Transform shrapnelShadow = shrapnel.transform.FindChild("ShrapnelShadow");
		// The child shadow must sit between 0.1 and 0.12 in world y while the shrapnel has a
		// non-zero velocity.
		Assert.InRange(shrapnelShadow.position.y, 0.1f, 0.12f);
		// An x scale just above 0.01 must lead to destruction within one more 0.02 s step.
		shrapnel.transform.localScale = new Vector3(0.010005f, 1, 1);
		Host.Step(0.02f);
		Assert.False(shrapnel);
	}

	[Fact]
	public void LifetimeAndLookEffects()
	{
		FadeOutObject fade = Add<FadeOutObject>("Fade");
		fade.gameObject.AddComponent<Renderer>().material = new Material();
		DestroyParticle particle = Add<DestroyParticle>("Particle");
		DestroyRubble rubble = Add<DestroyRubble>("Rubble");
		rubble.time = 1;
		rubble.particleEmitters = new[] { rubble.gameObject.AddComponent<ParticleEmitter>() };
		DestroyRubble keeps = Add<DestroyRubble>("Keeps");
		MaxParticleSizeNew clamp = Add<MaxParticleSizeNew>("Clamp");
		ParticleEmitter emitter = clamp.gameObject.AddComponent<ParticleEmitter>();
		emitter.particles = new[] { new Particle { size = 5 }, new Particle { size = 50 } };
		Host.Step(0.02f);
		// Sizes are clamped to 20, so 5 stays 5 and 50 becomes 20.
		Assert.Equal(new[] { 5f, 20f }, System.Array.ConvertAll(emitter.particles, p => p.size));
		Host.Run(1.1f);
		Assert.True(fade.renderer.material.color.a < 1);
		// Because rubble.time is 1, its emitter must stop by about 1.12 s and the rubble must be
		// gone by about 4.12 s; keeps, left with its defaults, survives.
		Assert.False(rubble.particleEmitters[0].emit);
		Host.Run(3);
		Assert.False(rubble);
		Assert.True(keeps);
		Host.Run(1);
		Assert.False(particle);
		// The fade ends with the renderer hidden but the object still alive.
		Assert.False(fade.renderer.enabled);
		Assert.True(fade);

		GameObject[] choices = { Make("A"), Make("B"), Make("C") };
		RandomObject random = Add<RandomObject>("Random");
		random.Obj = choices;
		togglePresence toggle = Add<togglePresence>("Toggle");
		toggle.gameObject.AddComponent<Renderer>();
		RandomSpeed speeds = Add<RandomSpeed>("Speeds");
		Animation animation = speeds.gameObject.AddComponent<Animation>();
		Clip(animation, "Run");
		Clip(animation, "Walk");
		Host.Step(0.02f);
		Assert.Equal(1, System.Array.FindAll(choices, c => c.active).Length);
		Assert.False(toggle.gameObject.active);
		toggle.SetActivated(true);
		Assert.True(toggle.gameObject.active);
		Assert.NotEqual(0, toggle.transform.eulerAngles.z);
		// Each clip state gets a speed in [0.9, 2] and starts disabled. After 5.1 s more,
		// RandomSpeed is gone and every state is enabled.
		foreach (AnimationState state in animation)
		{
			Assert.InRange(state.speed, 0.9f, 2);
			Assert.False(state.enabled);
		}
		Host.Run(5.1f);
		Assert.False(speeds);
		foreach (AnimationState state in animation) Assert.True(state.enabled);
		// The toggled object flickers and stays active.
		System.Collections.Generic.List<bool> shown = new System.Collections.Generic.List<bool>();
		// Twenty 0.02 s steps sample visibility; both shown and hidden must occur while the object
		// stays active.
		for (int i = 0; i < 20; i++)
		{
			Host.Step(0.02f);
			shown.Add(toggle.renderer.enabled);
		}
		Assert.True(toggle.gameObject.active);
		Assert.Contains(true, shown);
		Assert.Contains(false, shown);

		LightningMaterial lightning = null;
		Host.Build(() =>
		{
			lightning = Add<LightningMaterial>("Lightning");
			lightning.gameObject.AddComponent<Renderer>().material = new Material();
			lightning.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		});
		Host.Run(1);
		Vector2 offset = lightning.renderer.material.GetTextureOffset("_MainTex");
		// The offset y must be one of 0, 0.25 or 0.5, the texture scale x must be ±1, and the red
		// channel of the tint must stay near its initial 0.5.
		Assert.Contains(offset.y, new[] { 0f, 0.25f, 0.5f });
		Assert.Equal(1, Mathf.Abs(lightning.renderer.material.mainTextureScale.x));
		Assert.InRange(lightning.renderer.material.GetColor("_TintColor").r, 0.4f, 0.6f);

		Vegetron veg = null;
		Host.Build(() =>
		{
			veg = Add<Vegetron>("Veg");
			veg.parts = Make("Parts").transform;
			foreach (string name in new[] { "Tree1", "Tuft1", "Tile1", "Rock" }) Add<Renderer>(name, veg.parts.gameObject);
			veg.treeBudget = 3;
			veg.tuftBudget = 5;
		});
		Host.Step();
		Assert.False(veg.parts.FindChild("Tree1").renderer.enabled);
		// Budgets of 3 and 5 give exactly that many Tree1 and Tuft1 clones. The Tree1 template is
		// hidden, and the clones are placed with x in [-5, 5].
		Assert.Equal(3, Count("Tree1(Clone)"));
		Assert.Equal(5, Count("Tuft1(Clone)"));
		Assert.True(GameObject.Find("Tuft1(Clone)").renderer.enabled);
		Assert.InRange(GameObject.Find("Tree1(Clone)").transform.position.x, -5, 5);
	}

	[Fact]
	public void ScreenshotsAreSavedAndShown()
	{
		UploadScreenshot upload = Add<UploadScreenshot>("Upload");
		upload.StartCoroutine(upload.UploadPNG());
		Host.Step();
		byte[] png = File.ReadAllBytes(Path.Combine(Host.DataPath, "SavedScreen.png"));
		// The file must start with the PNG signature. Width and height are big-endian 32-bit
		// integers at offsets 16 and 20, expected to be 960 and 640.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[0..4]);
		Assert.Equal(960, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.Equal(640, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
		using (MemoryStream raw = new MemoryStream())
		{
			// Starting at 33 skips the 8-byte signature and the 25-byte IHDR chunk. The next 'I'
			// is taken as the IDAT chunk type, and adding 4 moves past it to the zlib data.
			int idat = System.Array.IndexOf(png, (byte)'I', 33) + 4;
			using (var z = new System.IO.Compression.ZLibStream(new MemoryStream(png, idat, png.Length - idat), System.IO.Compression.CompressionMode.Decompress))
				z.CopyTo(raw);
			// Each row is one filter byte plus 3 bytes per pixel, so (960 * 3 + 1) * 640 =
			// 1,843,840 bytes.
			Assert.Equal((960 * 3 + 1) * 640, raw.Length);
		}

		// The copy named screenshot3.png is what DisplayImage(3) is expected to load, as a
		// 960-wide texture named screenshot3.
		File.Copy(Path.Combine(Host.DataPath, "SavedScreen.png"), Path.Combine(Host.PersistentDataPath, "screenshot3.png"), true);
		DisplayScreenshot display = Add<DisplayScreenshot>("Display");
		display.gameObject.AddComponent<Renderer>().material = new Material();
		display.StartCoroutine(display.DisplayImage(3));
		Host.Step();
		Assert.Equal("screenshot3", display.renderer.material.mainTexture.name);
		Assert.Equal(960, display.renderer.material.mainTexture.width);
	}

	[Fact]
	public void FrameRateAndRootUi()
	{
		FrameRate rate = Add<FrameRate>("Rate");
		rate.Display = rate.gameObject.AddComponent<SpriteText>();
		Add<RootUI>("Root");
		Host.Scene("recognizer", () => Make("Recognizer"));
		Host.Run(0.52f);
		// The display must read 50.00, and halving timeScale must leave it unchanged.
		Assert.Equal("50.00", rate.Display.Text);
		Time.timeScale = 0.5f;
		Host.Run(1);
		Assert.Equal("50.00", rate.Display.Text);
		Time.timeScale = 1;
		Host.Step(0.025f);
		Drawn("CYRERIO Gameplay");
		// A 0.025 s frame gives 1 / 0.025 = 40.
		Drawn("Frame Rate: 40");
		// Clicking this button's rectangle and stepping once must load the recognizer scene
		// registered above.
		Host.Click(Drawn("Configure Gun").rect);
		Host.Step();
		Assert.Equal("recognizer", Application.loadedLevelName);
	}

	[Fact]
	public void ITweenSamplesMoveRotateAndLink()
	{
		Transform mover = Add<MoveSample>("Mover").transform, rotor = Add<RotateSample>("Rotor").transform;
		Add<SampleInfo>("Info");
		Host.Run(0.1f);
		// Counting from the start, the mover's x must be 0 at 0.1 s, 2 at 1.1 s, 0 at 2.1 s,
		// between 0.5 and 1.5 at 2.6 s, and 2 again at 3.1 s. The rotor's up must point forward at
		// 1.4 s and be near identity at 2.4 s.
		Assert.Equal(0, mover.position.x);
		Host.Run(1);
		Assert.Equal(2, mover.position.x, 2);
		Host.Run(0.3f);
		Assert.True(Vector3.Distance(rotor.up, Vector3.forward) < 0.01f);
		Host.Run(0.7f);
		Assert.Equal(0, mover.position.x, 2);
		Host.Run(0.3f);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, rotor.rotation), 0, 1);
		Host.Run(0.2f);
		Assert.InRange(mover.position.x, 0.5f, 1.5f);
		Host.Run(0.5f);
		Assert.Equal(2, mover.position.x, 2);

		Assert.StartsWith("iTween can spin", Host.Draws[0].text);
		// Clicking the drawn link label must record the same text as the first entry of
		// Host.OpenedUrls.
		Host.Click(Drawn("http://itween.pixelplacement.com").rect);
		Host.Step();
		Assert.Equal("http://itween.pixelplacement.com", Host.OpenedUrls[0]);

		BuildGui();
		PlayerControl player = BuildPlayer();
		player.transform.position = new Vector3(-20, 0, 20);
		EnemyControl enemy = (EnemyControl)((Transform)Object.Instantiate(EnemyPrefab())).GetComponent(typeof(EnemyControl));
		Host.Step(0.02f);
		enemy.transform.position = Vector3.zero;
		enemy.transform.rotation = Quaternion.Euler(10, 0, 5);
		Host.Run(2);
		Vector3 euler = enemy.transform.eulerAngles;
		// Seen from the origin, the player at (-20,0,20) lies at yaw atan2(-20, 20) = -45, that is
		// 315 degrees. A yaw from 315 to 345 is accepted, while the x and z tilt must stay exactly
		// 10 and 5.
		Assert.InRange(euler.y, 315, 345);
		Assert.Equal(new Vector2(10, 5), new Vector2(euler.x, euler.z));
	}

	[Fact]
	public void EditorGizmosMarkHelpersSpawnsAndEnemies()
	{
		Add<HelperIcon>("Icon");
		Add<HelperRedIcon>("Red");
		Add<HelperPurpleIcon>("Purple");
		SpawnPoint point = Add<SpawnPoint>("Point");
		Spawn spawn = Add<Spawn>("Spawn");
		Enemy_OLD enemy = Add<Enemy_OLD>("Bug");
		GameObject hero = Make("Hero");
		enemy.target = hero.transform;
		enemy.HasLineOfSightTo(hero.transform);
		// Unselected drawing must give the three icons in the order they were added. The line
		// colors are read from Host.Gizmos as that call left it, and selected drawing must give
		// the five spheres, each radius and color in order.
		Assert.Equal(new[] { "helper.tif", "helperRed", "helperPurple.tif" }, Host.DrawGizmos(false).FindAll(d => d.kind == "icon").ConvertAll(d => d.text).ToArray());
		Assert.Equal(new[] { Color.yellow, Color.green, Color.red }, Host.Gizmos.FindAll(d => d.kind == "line").ConvertAll(d => d.color).ToArray());
		var spheres = Host.DrawGizmos(true).FindAll(d => d.kind.Contains("sphere")).ConvertAll(d => (d.radius, d.color));
		Assert.Equal(new[] { (30f, new Color(1, 1, 1, 0.3f)), (10f, Color.red), (20f, Color.green), (20f, Color.yellow), (0.5f, Color.red) }, spheres.ToArray());
	}
}
