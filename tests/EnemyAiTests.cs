/*
 * Exercises the Enemy_OLD state machine on a three-state graph built by Scene. In that graph, idle
 * goes to charge once there is a target, charge goes to shoot in range or back to idle with no
 * target, and shoot returns to charge out of range. Each test calls Scene first, then advances
 * Host and checks state names, interruptions, perception and the Destroyable body's damage rules.
 * The fields enemy, body and hero are reassigned on every Scene call, so after a second call they
 * refer only to the newest build.
 */
using UnityEngine;
using Xunit;

public class EnemyAiTests : EngineTest
{
	Enemy_OLD enemy;
	Destroyable body;
	GameObject hero;

	/// <summary>
	/// Names the loop clip after the id plus "Loop", so the charge state plays "chargeLoop", which
	/// the first test looks for. The transitions keep the order of the tuples passed in; that order
	/// matters because the next test expects the first passing transition to win.
	/// </summary>
	static AI_State State(AI_State_Id id, Animation animation, params (AI_State_Condition when, AI_State_Id to)[] transitions)
	{
		AI_State state = new AI_State { name = id, maxDuration = 0.3f, loopAnimation = Clip(animation, id + "Loop") };
		state.transitions = System.Array.ConvertAll(transitions, t => new AI_State_Transition { condition = t.when, newState = t.to });
		return state;
	}

	/// <summary>
	/// The hero starts 10 units out on z, well past attackRange 2, so the enemy has to charge
	/// before it can reach shoot. The sense defaults to psychic; only the perception test passes
	/// another value.
	/// </summary>
	void Scene(SenseType sense = SenseType.psychic)
	{
		Host.Build(() =>
		{
			hero = Make("Hero");
			hero.tag = "Player";
			hero.transform.position = new Vector3(0, 0, 10);
			enemy = Add<Enemy_OLD>("Bug");
			enemy.gameObject.AddComponent<Collider>();
			Animation animation = enemy.gameObject.AddComponent<Animation>();
			enemy.hurtAnim = Clip(animation, "Hurt", 0.5f);
			enemy.stunnedAnim = Clip(animation, "Stunned", 0.5f);
			enemy.deathAnim = Clip(animation, "Death", 1);
			enemy.sense = sense;
			enemy.attackRange = 2;
			// Scene registers exactly these three states, so in the first test idle, charge and
			// shoot are the only names the enemy can reach.
			enemy.states = new[]
			{
				State(AI_State_Id.idle, animation, (AI_State_Condition.target, AI_State_Id.charge)),
				State(AI_State_Id.charge, animation, (AI_State_Condition.targetInRange, AI_State_Id.shoot), (AI_State_Condition.noTarget, AI_State_Id.idle)),
				State(AI_State_Id.shoot, animation, (AI_State_Condition.targetOutOfRange, AI_State_Id.charge)),
			};
			GameObject bolt = Host.Prefab("Bolt");
			bolt.AddComponent<Rigidbody>();
			Bullet shot = bolt.AddComponent<Bullet>();
			shot.ParticleObj = new ParticleEmitter[1];
			// The speed of 10 is what the first test reads back as the bolt's rigidbody speed.
			enemy.shoot1Attack = new EnemyAttack { projectile = shot, speed = 10, timeBeforeFirstShot = 0.5f, timeBetweenShots = 0.3f };
			body = enemy.gameObject.AddComponent<Destroyable>();
			// With 3 health, Hit(1) only hurts the enemy, while Hit(5) kills it in one blow.
			body.maxHealth = 3;
		});
	}

	[Fact]
	public void ChargesThePlayerShootsAndScoresWhenKilled()
	{
		Scene();
		// The budget starts at 4 and is expected at 5 after the kill, so a death returns one unit
		// to the shared Spawn budget.
		Spawn.totalSpawnBudget = 4;
		Host.Run(1.5f);
		Assert.Equal(hero.transform, enemy.target);
		Assert.Equal(AI_State_Id.charge, enemy.currentAIState.name);
		Assert.True(enemy.animationTarget.IsPlaying("chargeLoop"));
		// Three more seconds bring the enemy into range, and the state check and the bolt speed
		// both come from the shoot attack set up in Scene. The last argument to Assert.Equal is a
		// precision in decimal places.
		Host.Run(3);
		Assert.Equal(AI_State_Id.shoot, enemy.currentAIState.name);
		Assert.True(Count("Bolt(Clone)") > 0);
		Bullet bolt = (Bullet)GameObject.Find("Bolt(Clone)").GetComponent(typeof(Bullet));
		Assert.Equal(10, bolt.rigidbody.velocity.magnitude, 3);

		// The interruption turns to dead immediately. The collider is gone one step later, and
		// after 0.6 s the enemy itself is gone, having added one point, one budget unit and one
		// explosion.
		body.Hit(5);
		Assert.Equal(AI_State_Interruption.dead, enemy.interruption);
		Host.Step();
		Assert.False(enemy.collider);
		Host.Run(0.6f);
		Assert.False(enemy);
		Assert.Equal(1, PlayerPrefs.GetInt("score"));
		Assert.Equal(5, Spawn.totalSpawnBudget);
		Assert.Equal(1, Count("Explosion(Clone)"));
		NoErrors();
	}

	[Fact]
	public void TheFirstPassingTransitionIsTaken()
	{
		Scene();
		// The never transition comes first and must be skipped. Each later case then shows which
		// of the remaining three fires first for a given target and position.
		enemy.currentAIState = new AI_State { name = AI_State_Id.faceTarget, transitions = new[]
		{
			new AI_State_Transition { condition = AI_State_Condition.never, newState = AI_State_Id.idle },
			new AI_State_Transition { condition = AI_State_Condition.targetInRangeAndArc, newState = AI_State_Id.shoot },
			new AI_State_Transition { condition = AI_State_Condition.targetOutOfAttackArc, newState = AI_State_Id.idle },
			new AI_State_Transition { condition = AI_State_Condition.target, newState = AI_State_Id.charge },
		} };
		// ChangeState replaces currentAIState, so the test saves the start state and restores it
		// before each call.
		AI_State start = enemy.currentAIState;
		enemy.ChangeState();
		Assert.Equal(AI_State_Id.idle, enemy.currentAIState.name);
		enemy.currentAIState = start;
		enemy.target = hero.transform;
		// The hero sits at z 10, outside range but not behind the enemy, so the target transition
		// to charge is the first one that passes.
		enemy.ChangeState();
		Assert.Equal(AI_State_Id.charge, enemy.currentAIState.name);
		enemy.currentAIState = start;
		// At z 1 the hero is within attackRange 2 and in front, so targetInRangeAndArc sends the
		// state to shoot.
		hero.transform.position = new Vector3(0, 0, 1);
		enemy.ChangeState();
		Assert.Equal(AI_State_Id.shoot, enemy.currentAIState.name);
		enemy.currentAIState = start;
		// At z -1 the hero is behind the enemy, so targetOutOfAttackArc fires and the state goes
		// to idle. It fires before the target transition listed after it.
		hero.transform.position = new Vector3(0, 0, -1);
		enemy.ChangeState();
		Assert.Equal(AI_State_Id.idle, enemy.currentAIState.name);
	}

	[Fact]
	public void EachSensePerceivesAsItSays()
	{
		Scene(SenseType.vision);
		// The ray reaches the hero's own collider, which does not block the view; a wall does.
		hero.AddComponent<SphereCollider>().center = new Vector3(0, 0.5f, 0);
		Assert.True(enemy.Perceives(hero.transform));
		GameObject wall = Make("Wall");
		wall.AddComponent<Collider>();
		wall.transform.position = new Vector3(0, 0.5f, 5);
		Assert.False(enemy.Perceives(hero.transform));
		// The expected results are these. Vision sees the hero at 10 and at -6, but not at -10,
		// not at 25, and not through the wall at 5. Hearing reaches -15. Psychic reaches -15 but
		// not -21. A null target is never perceived.
		hero.transform.position = new Vector3(0, 0, -6);
		Assert.True(enemy.Perceives(hero.transform));
		hero.transform.position = new Vector3(0, 0, -10);
		Assert.False(enemy.Perceives(hero.transform));
		hero.transform.position = new Vector3(0, 0, 25);
		Assert.False(enemy.Perceives(hero.transform));
		enemy.sense = SenseType.hearing;
		hero.transform.position = new Vector3(0, 0, -15);
		Assert.True(enemy.Perceives(hero.transform));
		enemy.sense = SenseType.psychic;
		Assert.True(enemy.Perceives(hero.transform));
		hero.transform.position = new Vector3(0, 0, -21);
		Assert.False(enemy.Perceives(hero.transform));
		Assert.False(enemy.Perceives(null));
	}

	[Fact]
	public void HurtAndStunInterruptMovement()
	{
		Scene();
		Host.Run(1.5f);
		Assert.Equal(AI_State_Id.charge, enemy.currentAIState.name);
		// Hit(1) leaves the enemy alive, so the interruption is hurt rather than dead.
		body.Hit(1);
		Assert.Equal(AI_State_Interruption.hurt, enemy.interruption);
		Vector3 held = enemy.transform.position;
		// 0.4 s falls inside the 0.5 s hurt clip, so the enemy is expected not to move. After 0.2
		// s more the clip has ended and the interruption clears.
		Host.Run(0.4f);
		Assert.Equal(held, enemy.transform.position);
		Host.Run(0.2f);
		Assert.Equal(AI_State_Interruption.none, enemy.interruption);
		// The message is sent directly, with no damage, and sets the stunned interruption and
		// clip. That clip is also 0.5 s, so 0.6 s clears it.
		enemy.SendMessage("DestroyableStunned");
		Assert.Equal(AI_State_Interruption.stunned, enemy.interruption);
		Assert.True(enemy.animationTarget.IsPlaying("Stunned"));
		Host.Run(0.6f);
		Assert.Equal(AI_State_Interruption.none, enemy.interruption);

		// A kill during either wait stays a kill when the wait ends.
		foreach (string wait in new[] { "DestroyableHurt", "DestroyableStunned" })
		{
			Scene();
			// The death clip is stretched to 2 s, which outlasts the 0.6 s run. The 0.6 s run
			// itself outlasts the 0.5 s hurt and stun clips whose end is under test.
			enemy.deathAnim.length = 2;
			enemy.SendMessage(wait);
			body.Hit(5);
			Host.Run(0.6f);
			Assert.Equal(AI_State_Interruption.dead, enemy.interruption);
		}
	}

	[Fact]
	public void DestroyableAvoidsMitigatesRegeneratesAndDies()
	{
		Scene();
		Host.Step(0.02f);
		body.maxHealth = 4;
		body.avoidance = 1;
		body.mitigation = 0.25f;
		body.regeneration = 10;
		body.Awake();
		body.corpse = Host.Prefab("Corpse").transform;
		// The hero is given as the object to destroy alongside the body, and after one step it is
		// expected to be gone.
		body.destroyIfDestroyed = hero.transform;
		body.playSoundWhenDestroyed = true;
		body.destroyWhenKilled = true;
		// An AudioSource is added here so that playSoundWhenDestroyed has something to play, which
		// the test checks after the kill.
		enemy.gameObject.AddComponent<AudioSource>();
		// The expected outcomes are these: 0.5 does nothing, 4 hurts, 6.2 after a second of
		// regeneration leaves the body alive, and a further 1.2 kills it.
		body.Hit(0.5f);
		Assert.Equal(AI_State_Interruption.none, enemy.interruption);
		body.Hit(4);
		Assert.Equal(AI_State_Interruption.hurt, enemy.interruption);
		Host.Run(1);
		body.Hit(6.2f);
		Assert.NotEqual(AI_State_Interruption.dead, enemy.interruption);
		body.Hit(1.2f);
		Assert.Equal(AI_State_Interruption.dead, enemy.interruption);
		Assert.True(enemy.audio.isPlaying);
		Assert.Equal(1, Count("Corpse(Clone)"));
		Host.Step();
		Assert.False(hero);
		Assert.False(body);

		// A body left standing dies once, not on every physics step.
		Scene();
		body.corpse = Host.Prefab("Corpse").transform;
		body.Hit(5);
		Host.Run(0.2f);
		// The first body's corpse is still counted here. The second body's death over several
		// steps of the 0.2 s run must add exactly one more corpse.
		Assert.Equal(2, Count("Corpse(Clone)"));
	}
}
