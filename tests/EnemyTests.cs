/*
 * Drives EnemyControl enemies, their spawners and the gate through a level built by PlayerScene,
 * which supplies the HUD and player. Level adds a gate that expects two kills and has an
 * electricity child. The long test follows one spawned enemy from SpawnTrigger and SpawnPoint
 * through approaching, melee, shooting and two deaths, then checks the score text and the gate
 * opening. The remaining tests cover EnemyCollider, EnemySpawnControl waves, and Spawn's budget,
 * slot limit and distance rules.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : EngineTest
{
	Gate gate;

	void Level()
	{
		PlayerScene(() =>
		{
			gate = Add<Gate>("Gate");
			gate.gameObject.AddComponent<Collider>();
			gate.Enemies = 2;
			gate.ElectricityFX = Make("Electricity", gate.gameObject);
		});
	}

	/// <summary>
	/// Measures distance in the xz plane only. a and b are Vector3 values passed by copy, so
	/// zeroing y here leaves the caller's positions untouched.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

	[Fact]
	public void SpawnedEnemiesApproachAttackDieRespawnAndOpenTheGate()
	{
		Level();
		SpawnTrigger trigger = Add<SpawnTrigger>("Trigger");
		trigger.Gate = gate.gameObject;
		SpawnPoint point = Add<SpawnPoint>("Point", trigger.gameObject);
		point.transform.position = new Vector3(0, 0, 20);
		point.Enemy = EnemyPrefab();
		point.Lives = 2;
		point.spawnRadius = 3;
		// After two trigger entries, two enemies are expected. The checks that follow confirm the
		// spawned EnemyControl received the point's gate, lives and radius, and was made the
		// parent of its model.
		trigger.SendMessage("OnTriggerEnter", player.collider);
		trigger.SendMessage("OnTriggerEnter", player.collider);
		Assert.Equal(2, Count("Enemy(Clone)"));
		EnemyControl enemy = (EnemyControl)GameObject.Find("Enemy(Clone)").GetComponent(typeof(EnemyControl));
		Assert.Equal(gate.gameObject, enemy.Gate);
		Assert.Equal(2, enemy.Lives);
		Assert.Equal(3, enemy.SpawnRadius);
		Assert.Equal(enemy.transform, enemy.EnemyModel.transform.parent);
		Host.Step(0.02f);
		// After one step the enemy stands within spawnRadius 3 of the point at z 20.
		Assert.InRange(enemy.transform.position.z, 17, 23);
		Assert.InRange(enemy.transform.position.x, -3, 3);
		Assert.Equal(2, Count("SpawnFX(Clone)"));
		// One of the two tagged enemies is destroyed, leaving only one to follow.
		Object.Destroy(GameObject.FindGameObjectsWithTag("Enemy")[1]);

		// The enemy is turned toward the player, and in one second it is expected to close 2.5 to
		// 3.1 units while playing Walk.
		enemy.transform.LookAt(player.transform);
		float before = Flat(enemy.transform.position, player.transform.position);
		Host.Run(1);
		Assert.InRange(before - Flat(enemy.transform.position, player.transform.position), 2.5f, 3.1f);
		Assert.True(enemy.EnemyModel.animation.IsPlaying("Walk"));
		// The enemy is placed 2 units along its own backward axis. Half a second later it is
		// expected to be 3 to 3.6 units from the player.
		enemy.transform.position = enemy.transform.forward * -2;
		Host.Run(0.5f);
		Assert.InRange(Flat(enemy.transform.position, player.transform.position), 3, 3.6f);
		enemy.transform.position = enemy.transform.forward * -4.5f;
		// With Melee set at 4.5 units, four seconds leave the distance unchanged and clear the
		// player's first health pip.
		enemy.Melee = true;
		Host.Run(4);
		Assert.Equal(4.5f, Flat(enemy.transform.position, player.transform.position), 2);
		Assert.False(player.HealthMeter[0].active);
		enemy.Melee = false;
		Host.Run(3.9f);
		Assert.Equal(1, Count("EnemyShot(Clone)"));

		// 1.5 damage leaves 8 hit points and swaps in the Hit material, which is back to Base 0.2
		// s later.
		enemy.SendMessage("TakeDamage", 1.5f);
		Assert.Equal(8, enemy.hitPoints);
		Assert.Equal("Hit", enemy.EnemyMesh.renderer.material.name);
		Host.Run(0.2f);
		Assert.Equal("Base", enemy.EnemyMesh.renderer.material.name);
		// The first kill scores 100 and takes the gate count from 2 to 1. With lives left, the
		// enemy is restored to 10 hit points and plays DeathFX rather than being destroyed.
		enemy.SendMessage("TakeDamage", 8f);
		Assert.Equal("100", gui.Text_Points.Text);
		Assert.Equal(1, gate.Enemies);
		Assert.Equal(10, enemy.hitPoints);
		Assert.Equal(1, Count("DeathFX(Clone)"));
		// The second kill destroys the enemy, doubles the score, shows the area text and opens the
		// gate by disabling its collider and hiding the electricity.
		enemy.SendMessage("TakeDamage", 10f);
		Host.Step();
		Assert.False(enemy);
		Assert.Equal("200", gui.Text_Points.Text);
		Assert.Equal("Area 1 Complete!", gui.Text_AreaComplete.Text);
		Assert.False(gate.collider.enabled);
		Assert.False(gate.ElectricityFX.active);
		gate.SendMessage("KilledEnemy");
		// A further KilledEnemy message is expected to take the count below zero, to -1.
		Assert.Equal(-1, gate.Enemies);
		NoErrors();
	}

	[Fact]
	public void EnemyColliderHurtsOnlyThePlayer()
	{
		Level();
		EnemyCollider claws = Add<EnemyCollider>("Claws");
		// The gate's collider is not the player's, so the first pip must stay on.
		claws.SendMessage("OnTriggerEnter", gate.collider);
		Assert.True(player.HealthMeter[0].active);
		claws.SendMessage("OnTriggerEnter", player.collider);
		Assert.False(player.HealthMeter[0].active);
	}

	[Fact]
	public void SpawnControlSendsAWaveOfTwoEverySpawnRate()
	{
		EnemySpawnControl spawner = Add<EnemySpawnControl>("Spawner");
		spawner.transform.position = new Vector3(10, 5, 10);
		spawner.enemyType = Host.Prefab("Grunt").transform;
		spawner.spawnRadius = 2;
		// The first step spawns nothing and the second spawns a wave of two. The grunts land at y
		// 0, not the spawner's y 5, and within spawnRadius 2 of x 10.
		Host.Step(0.02f);
		Assert.Equal(0, Count("Grunt(Clone)"));
		Host.Step(0.02f);
		Assert.Equal(2, Count("Grunt(Clone)"));
		GameObject grunt = GameObject.Find("Grunt(Clone)");
		Assert.Equal(0, grunt.transform.position.y);
		Assert.InRange(grunt.transform.position.x, 8, 12);
		// The next wave is expected between 2.9 and 3.1 s after the first.
		Host.Run(2.9f);
		Assert.Equal(2, Count("Grunt(Clone)"));
		Host.Run(0.2f);
		Assert.Equal(4, Count("Grunt(Clone)"));
	}

	[Fact]
	public void SpawnFillsFreeSlotsWithinItsBudgetAndDistances()
	{
		GameObject hero = Make("Hero");
		hero.tag = "Player";
		hero.AddComponent<Collider>();
		hero.transform.position = new Vector3(15, 0, 0);
		Spawn.totalSpawnBudget = 3;
		Spawn spawn = null;
		Host.Build(() =>
		{
			spawn = Add<Spawn>("Nest");
			spawn.spawns = new[] { Host.Prefab("Imp").transform };
			spawn.maxActive = 2;
		});
		// The Spawn builds its own sphere trigger with radius 20; the hero at x 15 is inside it.
		Assert.Equal(20, ((SphereCollider)spawn.collider).radius);
		Host.Run(1);
		// Nothing spawns until the trigger is entered.
		Assert.Equal(0, Count("Imp(Clone)"));
		spawn.SendMessage("OnTriggerEnter", hero.collider);
		Host.Run(0.3f);
		Assert.Equal(1, Count("Imp(Clone)"));
		Host.Run(1);
		Assert.Equal(2, Count("Imp(Clone)"));
		// Budget 3 pays for two imps, leaving 1. Refilling a destroyed imp spends the last unit,
		// so the next loss stays unfilled.
		Assert.Equal(1, Spawn.totalSpawnBudget);
		Object.Destroy(GameObject.Find("Imp(Clone)"));
		Host.Run(0.5f);
		Assert.Equal(2, Count("Imp(Clone)"));
		Assert.Equal(0, Spawn.totalSpawnBudget);
		Object.Destroy(GameObject.Find("Imp(Clone)"));
		Host.Run(0.5f);
		Assert.Equal(1, Count("Imp(Clone)"));

		Spawn.totalSpawnBudget = 5;
		// At x 25, outside the radius 20 trigger, no imps are added even with a budget of 5. At x
		// 5 the nest removes itself.
		hero.transform.position = new Vector3(25, 0, 0);
		Host.Run(0.5f);
		Assert.Equal(1, Count("Imp(Clone)"));
		hero.transform.position = new Vector3(5, 0, 0);
		Host.Run(0.5f);
		Assert.False(spawn);

		Spawn limited = Add<Spawn>("Limited");
		limited.spawns = new[] { Host.Prefab("Imp").transform };
		limited.maxSpawn = 1;
		hero.transform.position = new Vector3(15, 0, 0);
		limited.SendMessage("OnTriggerEnter", hero.collider);
		Host.Run(0.6f);
		// With maxSpawn 1, the limited spawn adds one imp, beside the one left over, and spends
		// one unit of budget from 5 to 4 before removing itself.
		Assert.False(limited);
		Assert.Equal(2, Count("Imp(Clone)"));
		Assert.Equal(4, Spawn.totalSpawnBudget);
	}
}
