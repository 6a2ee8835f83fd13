using UnityEngine;
using System.Collections;

[System.Serializable]
public class Enemy_OLD : MonoBehaviour {
	public GameObject explosionType;

	public SenseType sense 		= SenseType.vision;
	public float senseRange 	= 20f;
	public float visionArc		= 180f;	// Angle of cone
	public float attackRange 	= 0.5f;
	public float attackArc		= 90;
	public bool cannotMoveAndTurn;
	
	public AI_State[] states;

	public PlayerControl					targetPlayer;			// the target player's script instance
	public Transform					target;					// Target to Chomp
	public Vector3						destination;			// Destination to Chomp	
	public int							scoreValue 				= 1;		// How many points to award player on death
	public Animation					animationTarget;
	public AnimationClip				hurtAnim;
	public AnimationClip				stunnedAnim;
	public AnimationClip				deathAnim;
	
	public float						speed 					= 3;
	public bool							pointAtTarget;
	public float						rotationSpeed 			= 360; // Amount of turning we can do in degrees per second
	
	public EnemyAttack					shoot1Attack;
	public EnemyAttack					shoot2Attack;
	public float						lastShotFired			= 0;	// Either the last time the initial shot was fired, or the last follow-up shot was fired
	
	private float attackCosine;
	private float visionCosine;
	
	[System.NonSerialized]
	public static float timeBetweenDestinationUpdates 	= 0.25f;	// (in seconds) How often the Chomper decides to look at a target's destination again
	[System.NonSerialized]
	public static float timeBetweenThoughts				= 0.2f;
	
	private bool hasRaycast = false;
	private RaycastHit lastAIRaycastHit;
	
	public AI_State currentAIState;
	
	public AI_State_Interruption interruption = AI_State_Interruption.none;
	
	private bool	hasDestination;
	
	private bool	firstShotFired;
	
	private float	timeSinceDestinationUpdated;
	private float stateRotationSpeed;
	private float stateSpeed;

    public float deathAnimYOffset = 1f;
	
	// ------------------------------------------------------------------
	// Awake is called when the script is being loaded.
	// ------------------------------------------------------------------
	public virtual void Awake () {
		if (!animationTarget)
			animationTarget = (Animation) gameObject.GetComponentInChildren(typeof(Animation));
		
		hasDestination						= true;
		destination							= transform.position;
		// A random start offset keeps enemies that spawn together from updating on the same frame.
		timeSinceDestinationUpdated			= Random.value * timeBetweenDestinationUpdates;

		// Stores the cosine of half the arc so the arc tests can compare it directly against a dot
		// product. For example, a 180 degree vision arc gives cos(90°) = 0, which accepts anything
		// in the front half. A 90 degree attack arc gives cos(45°) ≈ 0.707.
		visionCosine						= Mathf.Cos(visionArc * 0.5f * Mathf.Deg2Rad);
		attackCosine						= Mathf.Cos(attackArc * 0.5f * Mathf.Deg2Rad);
	}
		
	// ------------------------------------------------------------------
	// Use this for initialization.
	// ------------------------------------------------------------------
	public virtual void Start () {
		StartCoroutine(Think());
	}
	
	// ------------------------------------------------------------------
	// Selects the nearest visible player
	// ------------------------------------------------------------------
	public virtual void PickPlayer () {
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		for (int i = 0; i < players.Length; i++) {
			if (Perceives(players[i].transform)) {
				// Every perceived player overwrites the previous one, so the last perceived player
				// in the tag search's order becomes the target. Distances are not compared.
				targetPlayer						= (PlayerControl) players[i].GetComponent(typeof(PlayerControl));
				target								= players[i].transform;
				destination							= target.position;
				
				hasDestination						= true;
			}
		}
	}
	
	public virtual bool Perceives (Transform what) {
		if (!what) return false;
		
		Vector3 delta					= what.position - transform.position;
		float distance					= delta.magnitude;
		
		// Within a third of senseRange, vision needs neither the arc nor line of sight. With
		// senseRange 20, that means closer than about 6.67 units.
		if (sense == SenseType.vision && distance * 3 < senseRange) {
			return true;	//the player can always see them when theyre very close
		
		} else if (sense == SenseType.vision && Vector3.Dot(delta.normalized, transform.forward) > visionCosine && distance < senseRange && HasLineOfSightTo(what)) {
			return true;

		} else if (sense == SenseType.hearing && delta.magnitude * 2 < senseRange || sense == SenseType.hearing && delta.magnitude < senseRange && HasLineOfSightTo(what)) {
			return true;
		
		} else if (sense == SenseType.psychic && delta.magnitude < senseRange) {
			return true;
		} else {
			return false;
		}
	}
	
	// ------------------------------------------------------------------
	// Draws the last raycast, the destination and the target
	// ------------------------------------------------------------------
	public virtual void OnDrawGizmos () {
		if (hasRaycast) {
			Gizmos.color		= Color.yellow;
			Gizmos.DrawLine (transform.position, lastAIRaycastHit.point);
		}
		
		if (hasDestination) {
			Gizmos.color		= Color.green;
			Gizmos.DrawLine (transform.position, destination);
		}

		if (target) {
			Gizmos.color		= Color.red;
			Gizmos.DrawLine (transform.position, target.position);
		}
	}
	
	public virtual void OnDrawGizmosSelected () {
		// Show sense range and attack range when selected
		Gizmos.color 			= Color.yellow;
		Gizmos.DrawWireSphere(transform.position, senseRange);
		Gizmos.color 			= Color.red;
		Gizmos.DrawWireSphere(transform.position, attackRange);
	}
	
	// ------------------------------------------------------------------
	// Checks whether nothing blocks the view to the given transform.
	// ------------------------------------------------------------------
	public virtual bool HasLineOfSightTo (Transform t) {
		if (!t) return false;
		
		Vector3 source				= transform.position;
		Vector3 dest				= t.position;
		
		//	Set Y coordinates manually (should change this below to use a Vector from the enemy to head)
		source.y					= 0.5f;
		dest.y						= 0.5f;
		
		Vector3 direction				= dest - source;
		float magnitude					= direction.magnitude;
		direction.Normalize();

		hasRaycast						= true;

		// Any collider hit within the distance counts as blocking, save the target's own. The hit is
		// kept for the yellow gizmo.
		return (Physics.Raycast(source, direction, out lastAIRaycastHit, magnitude))
			? lastAIRaycastHit.transform == t
			: true;
	}

	// ------------------------------------------------------------------
	// Award this enemy's score value to the player.
	// ------------------------------------------------------------------
	public virtual void Die () {
		// The score accumulates in PlayerPrefs under the key "score".
		PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + scoreValue);
	}
	
	// ------------------------------------------------------------------
	// All the AI is in Think
	// ------------------------------------------------------------------
	public virtual IEnumerator Think () {
		currentAIState				= states[0];
		
		// A random delay of up to one second spreads the first decisions of enemies spawned
		// together.
		yield return new WaitForSeconds(Random.value * 1.0f);
		
		while (interruption != AI_State_Interruption.dead) {
			if (!target) {
				PickPlayer();
			} else if (!Perceives(target)) {
				// A target that is no longer perceived is dropped. A new one is only picked on the
				// next loop pass.
				target				= null;
			}
			
			yield return new WaitForSeconds(0.1f);
			
			ChangeState();
			
			// The current state lasts for its maxDuration. If that is zero and the state has a
			// loop animation, PerformTransition replaces it with the loop's length when the loop
			// starts.
			yield return new WaitForSeconds(currentAIState.maxDuration);
			
			// While stunned, thinking is held here. It resumes only after DestroyableStunned sets
			// the interruption back to none.
			while (interruption == AI_State_Interruption.stunned)
				yield return new WaitForSeconds(0.1f);
							
		}
	}
	
	// ------------------------------------------------------------------
	// Check state AI_Conditions
	// ------------------------------------------------------------------
	public virtual bool ChangeState () {
		// With no target, distance stays at 1000 so range conditions read as out of range.
		// attackCheck stays at 1, which means facing straight ahead.
		float distance				= 1000f;					// Distance to Target Object
		float attackCheck			= 1;						// True/False: if the enemy is facing the target so that the target is within the attackArc
		
		if (target) {
			Vector3 delta			= target.position - transform.position;
			distance				= delta.magnitude;
			attackCheck				= Vector3.Dot(delta.normalized, transform.forward);
		}
		
		// Transitions are checked in array order and the first one that passes is taken, so their
		// order sets their priority.
		for (int i = 0; i < currentAIState.transitions.Length; i++) {
			AI_State_Transition transition	= currentAIState.transitions[i];
			bool transit				= false;
			
			switch (transition.condition) {
			case AI_State_Condition.always:
				transit				= true;
				break;
			case AI_State_Condition.never:
				break;
			case AI_State_Condition.destination:
				transit				= (hasDestination || target);
				break;
			case AI_State_Condition.noDestination:
				transit				= (!hasDestination && !target);
				break;
			case AI_State_Condition.random25:
				if (Random.value < 0.25f)
					transit			= true;
				break;
			case AI_State_Condition.random50:
				if (Random.value < 0.5f)
					transit			= true;
				break;
			case AI_State_Condition.random75:
				if (Random.value < 0.75f)
					transit			= true;
				break;
			case AI_State_Condition.target:
				transit				= (target)
									? true
									: false;
				break;
			case AI_State_Condition.targetInRange:
				if (target && distance <= attackRange)
					transit			= true;
				break;
			case AI_State_Condition.targetInRangeAndArc:
				if (target && attackCheck >= attackCosine && distance <= attackRange)
					transit			= true;
				break;
			case AI_State_Condition.targetOutOfRange:
				if (!target || distance > attackRange)
					transit			= true;
				break;
			case AI_State_Condition.targetOutOfAttackArc:
				if (!target || attackCheck < attackCosine)
					transit			= true;
				break;
			case AI_State_Condition.targetOutOfVisionArc:
				if (!target || attackCheck < visionCosine)
					transit			= true;
				break;
			case AI_State_Condition.noTarget:
				transit				= (target)
									? false
									: true;
				break;
			}
			
			if (transit) {
				// This runs as a coroutine because the transition waits out the entry animation.
				StartCoroutine(PerformTransition(transition));
				break;
			}
		}
		
		// The result is always false.
		return false;
	}
	
	// ------------------------------------------------------------------
	// Perform transition to another state and play its animations.
	// ------------------------------------------------------------------
	public virtual IEnumerator PerformTransition (AI_State_Transition transition) {
		
		AI_State_Id newState			= transition.newState;
			
		// Choosing the current state again changes nothing, and firstShotFired keeps its value.
		if (currentAIState.name != newState) {
			// This resets the flag so the first shot in the new state waits timeBeforeFirstShot.
			firstShotFired				= false;
			
			for (int i = 0; i < states.Length; i++) {
				if (states[i].name == newState) {
					currentAIState				= states[i];
					
					if (!currentAIState.entryAnimation && !currentAIState.loopAnimation) {
						Debug.Log(transform.name + " has no animation for state " + currentAIState.name);
						// Debug.Break pauses the editor so the missing setup is noticed.
						Debug.Break();
					}
					
					// State deltas are added to the base values. A negative delta can make the
					// turn rate zero or less, and then the tracking methods do not rotate.
					stateSpeed					= speed					+ currentAIState.moveSpeedDelta;
					stateRotationSpeed			= rotationSpeed			+ currentAIState.rotationSpeedDelta;
					
					// Play the animation presuming we are not stunned nor dead
					if (currentAIState.entryAnimation && interruption == AI_State_Interruption.none) {
						currentAIState.entryAnimation.wrapMode = WrapMode.Once;
						// Rewind makes the entry animation start from its first frame.
						animationTarget.Rewind();
						animationTarget.Play(currentAIState.entryAnimation.name);
						
						yield return new WaitForSeconds(currentAIState.entryAnimation.length);
					}
						
					// Play the state's looping animation
					if (currentAIState.loopAnimation && interruption == AI_State_Interruption.none) {
						if (currentAIState.maxDuration == 0)
							currentAIState.maxDuration = currentAIState.loopAnimation.length;
						currentAIState.loopAnimation.wrapMode		= WrapMode.Loop;
						animationTarget.Play(currentAIState.loopAnimation.name);
					}
					
					yield break;
				}
			}
			
			Debug.Log(transform.name + " is missing state "+newState);
			Debug.Break();
		}

		yield return null;

	}
	
	// ------------------------------------------------------------------
	// Points this Enemy towards its current target
	// ------------------------------------------------------------------
	public virtual void TrackTarget () { 
		// Rotate if we are allowed
		// Point towards see target
		if (target) {
			if (pointAtTarget) {
				transform.LookAt(target);
			}
			
            else if (stateRotationSpeed > 0) {
				Quaternion before				= transform.rotation;
				
				transform.LookAt(target);
				
				Quaternion upright				= transform.rotation;
				// Clearing the x term removes most of the pitch toward the look point before
				// turning.
				upright.x						= 0;
				// The turn is capped at stateRotationSpeed degrees per second. For example, 360 at
				// a 0.02 s fixed step gives 7.2° per step.
				transform.rotation				= Quaternion.RotateTowards(before, upright, stateRotationSpeed * Time.deltaTime);
			}

		} else {
			TrackDestination();
		}
	}
	
	// ------------------------------------------------------------------
	// Points this Enemy towards its current destination
	// ------------------------------------------------------------------
	public virtual void TrackDestination () {
		//	Rotate if we are allowed
		//	Point towards see target
		if (hasDestination) {
			if (pointAtTarget) {
				transform.LookAt(destination);
			}
			
            else if (stateRotationSpeed > 0) {
			
				Quaternion before				= transform.rotation;
			
				transform.LookAt(destination);
			
				Quaternion upright				= transform.rotation;
				upright.x						= 0;
				transform.rotation				= Quaternion.RotateTowards(before, upright, stateRotationSpeed * Time.deltaTime);
			}
		}
	}
	
	// ------------------------------------------------------------------
	// Apply the given speed to this enemy's rigidbody or maually move it
	// ------------------------------------------------------------------
	public virtual void SetSpeed (Vector3 s) {

		// With a rigidbody, physics moves the enemy by velocity. Without one, the position is
		// moved by speed × deltaTime directly.
		if (rigidbody)
			rigidbody.velocity		= s;
		else
			transform.position		= transform.position + (Time.deltaTime * s);

	}
	
	// ------------------------------------------------------------------
	// Every fixed frame the enemy may change velocity and animation based
	// on various stateProperties
	// ------------------------------------------------------------------
	public virtual void FixedUpdate () {
		// Only move if we're not interrupted
		if (interruption == AI_State_Interruption.none) {
			switch (currentAIState.name) {
			case AI_State_Id.idle:
				TrackDestination();
				SetSpeed(Vector3.zero);
	        	break;
			case AI_State_Id.charge:
                if (!cannotMoveAndTurn)
				    TrackTarget();
				SetSpeed(transform.forward * stateSpeed);
				break;
			case AI_State_Id.flee:
				if (target) {
					// This builds the unit vector from the enemy to the target.
					destination			= target.position - transform.position;
					destination.Normalize();
					hasDestination		= true;
					// The destination is put 100 units past the target on the side away from it.
					// For example, with a target 5 units east, the destination is 95 units west of
					// the enemy.
					destination			= target.position - 100 * destination;
				}
				TrackDestination();
				SetSpeed(transform.forward * stateSpeed);
				break;
			case AI_State_Id.faceTarget:
				TrackTarget();
				SetSpeed(Vector3.zero);
				break;
			case AI_State_Id.faceRandom:
			case AI_State_Id.walkRandom:
			case AI_State_Id.patrol:
				Debug.Log("Behavior not yet implemented");
				Debug.Break();
				break;
			case AI_State_Id.shoot:
				TrackTarget();
				FireShot(shoot1Attack);
				break;
			case AI_State_Id.shoot2:
				TrackTarget();
				FireShot(shoot2Attack);
				break;
			case AI_State_Id.melee:
				TrackTarget();
				break;
			case AI_State_Id.melee2:
				TrackTarget();
				break;
			case AI_State_Id.hiding:
			case AI_State_Id.popout:
			case AI_State_Id.hide:
			case AI_State_Id.shield:
				SetSpeed(Vector3.zero);
				break;
			default:
				Debug.Log(transform.name + " has Unimplemented AI_State_Id");
				Debug.Break();
				break;
			}
		}
	}
	
	// ------------------------------------------------------------------
	// This enemy has fired a shot. Present the player with a projectile.
	// ------------------------------------------------------------------
	public virtual void FireShot (EnemyAttack attack) {
		Bullet bullet				= null;
		
		if (!attack.projectile) {
			Debug.Log(transform.name + " has attack with no projectile");
			Debug.Break();
		
		} else if (attack.speed == 0) {
			Debug.Log(transform.name + " has attack with zero speed");
			Debug.Break();
		
		} else {
			// Check if we are firing for the first time (e.g. due to an attack switch)
			if (!firstShotFired) {
				// The first shot of a state waits timeBeforeFirstShot since the last shot. Since
				// lastShotFired starts at 0, the first shot ever is timed from level load.
				if (Time.timeSinceLevelLoad - lastShotFired > attack.timeBeforeFirstShot) {
					firstShotFired		= true;
					lastShotFired		= Time.timeSinceLevelLoad;
					bullet				= Instantiate(attack.projectile, transform.position + transform.TransformDirection(attack.offset), transform.rotation) as Bullet;
				}
			
			// This is not the first shot being fired
			} else if (attack.timeBetweenShots > 0) {
				if (Time.timeSinceLevelLoad - lastShotFired > attack.timeBetweenShots) {
					lastShotFired		= Time.timeSinceLevelLoad;
					bullet				= Instantiate(attack.projectile, transform.position + transform.TransformDirection(attack.offset), transform.rotation) as Bullet;
				}
			}
		
			if (bullet) {
				if (rigidbody)
					bullet.rigidbody.velocity 	= bullet.transform.forward * attack.speed + rigidbody.velocity * 0.5f;
				else
					bullet.rigidbody.velocity	= bullet.transform.forward * attack.speed;
			}
		}
	}

	// ------------------------------------------------------------------
	// Temporary Hurt interruption
	// ------------------------------------------------------------------
	public virtual IEnumerator DestroyableHurt () {
		
		// Hurt starts only from the uninterrupted state, so it never overrides a stun or death.
		if (interruption == AI_State_Interruption.none && hurtAnim) {
			interruption		= AI_State_Interruption.hurt;
			
			animationTarget.Play(hurtAnim.name);
			yield return new WaitForSeconds(hurtAnim.length);
			
			if (interruption != AI_State_Interruption.dead) interruption = AI_State_Interruption.none;
		}
	}
	
	// ------------------------------------------------------------------
	// Temporary Stunned interruption
	// ------------------------------------------------------------------
	public virtual IEnumerator DestroyableStunned () {
		
		// A new stun may restart a running one. The earlier coroutine can still clear the
		// interruption when its own wait ends.
		if ((interruption == AI_State_Interruption.none || interruption == AI_State_Interruption.stunned) && stunnedAnim) {
			interruption		= AI_State_Interruption.stunned;
			animationTarget.Play(stunnedAnim.name);
			
			yield return new WaitForSeconds(stunnedAnim.length);
			
			if (interruption != AI_State_Interruption.dead) interruption = AI_State_Interruption.none;
		}
	}
	
	// ------------------------------------------------------------------
	// Destroyed infinite interruption
	// ------------------------------------------------------------------
	public virtual IEnumerator DestroyableKilled () {

		// The collider is removed before the death guard, so nothing can hit the enemy again even
		// on a repeat call.
		Destroy(collider);

		// This guard keeps score and explosion side effects from running twice when several kill
		// calls arrive.
		if (interruption != AI_State_Interruption.dead) {
			interruption		= AI_State_Interruption.dead;
			
			if (deathAnim) {
				SetSpeed(Vector3.zero);
				
				// Use the animation's 'speed' to make an effect where each instance of the enemy dies at slightly different speeds,reducing uniformity in the spawned enemies
				animationTarget.Play(deathAnim.name);
				
				// The speed is set after Play so it applies to the death clip. At 1.5 to 2 times
				// speed, waiting half the clip length covers most or all of it. For example, a 2 s
				// clip at speed 2 ends after 1 s.
				foreach (AnimationState state in animationTarget) state.speed = Random.Range(1.5f, 2f);
				
				yield return new WaitForSeconds(deathAnim.length/2);
			}

			Die();
			
			// Each death returns one unit to the shared spawn budget.
			Spawn.totalSpawnBudget++;
			
			// The explosion is lowered by deathAnimYOffset from the enemy's position.
			Instantiate(Resources.Load("Prefabs/Explosion"), 
                new Vector3(transform.position.x, 
                transform.position.y - deathAnimYOffset, 
                transform.position.z), 
                transform.rotation);
			
			Destroy(gameObject);
		}
	}
}
