/*
 * Enemy that turns toward the Player on the y axis through iTween on every physics step and keeps
 * within a distance band of it, moving with its CharacterController and choosing walk, idle or
 * attack animations. While standing in the band it attacks on a randomized timer, either sending
 * TakeDamage straight to the player when Melee or firing Projectile 0.8 seconds later. TakeDamage
 * flashes the hit material and triggers a hit reaction. At zero hit points it awards Points
 * through the GUI object, tells Gate, and uses up a life, respawning around SpawnPosition until
 * Lives runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemyControl : MonoBehaviour
{
	public float topSpeed;
	public int hitPoints;
	public int knockBackForce;
	[HideInInspector]
	public CharacterController controller;
	public float range;
	public float AttackRate;
	public bool Melee;
	public int Lives;
	[HideInInspector]
	public GameObject Gate;
	public int Points;
	public GameObject EnemyModel;
	public AnimationClip IdleAnimation;
	public AnimationClip WalkAnimation;
	public AnimationClip HitReactionAnimation;
	public AnimationClip AttackAnimation;
	public Transform SpawnFX;
	public Transform DeathFX;
	public Transform HitFX;
	public Transform Projectile;
	public Transform ProjectileEmit;
	public GameObject EnemyMesh;
	public Material BaseMaterial;
	public Material HitMaterial;
	public float SpawnRadius;
	public Vector3 SpawnPosition;
	private float nextMatSwap;
	private bool MatSwap;
	private Transform target;
	private bool hit;
	private int hitCounter;
	private float nextAttackTime;
	private GameObject GUI_obj;
	private int defaultHitPoints;
	private Vector3 StartPos;
	public EnemyControl()
	{
		this.topSpeed = 3f;
		this.hitPoints = 10;
		this.knockBackForce = 30;
		this.range = 5f;
		this.AttackRate = 1.5f;
		this.Lives = 1;
		this.Points = 100;
	}

	public void Start()
	{
		this.controller = (CharacterController)this.GetComponent(typeof(CharacterController));
		// The Player and GUI objects are looked up by name only once, so both must exist when this
		// enemy starts.
		this.target = GameObject.Find("Player").transform;
		this.GUI_obj = GameObject.Find("GUI");
		this.StartPos = this.transform.position;
		this.defaultHitPoints = this.hitPoints;
		this.Spawn();
	}

	public void Spawn()
	{
		// Each axis gets an offset between -SpawnRadius and SpawnRadius, so spawns land in a
		// square around SpawnPosition at height 0.
		Vector3 position = new Vector3(this.SpawnPosition.x - UnityEngine.Random.Range(-this.SpawnRadius, this.SpawnRadius), 0f, this.SpawnPosition.z - UnityEngine.Random.Range(-this.SpawnRadius, this.SpawnRadius));
		this.transform.position = position;
		this.hitPoints = this.defaultHitPoints;
		// With AttackRate 1.5, the first attack comes between 0.75 and 3.75 seconds after
		// spawning.
		this.nextAttackTime = Time.time + this.AttackRate + UnityEngine.Random.Range(-this.AttackRate * 0.5f, this.AttackRate * 1.5f);
		Instantiate(this.SpawnFX, this.transform.position, Quaternion.identity);
	}

	public void FixedUpdate()
	{
		Hashtable hash = new Hashtable();
		hash.Add("looktarget", this.target.position);
		hash.Add("time", 2);
		hash.Add("axis", "y");
		iTween.LookUpdate(this.gameObject, hash);
		float distance = Vector3.Distance(this.transform.position, this.target.position);
		Vector3 forward = this.transform.TransformDirection(Vector3.forward);
		// With range 5, the enemy advances when farther than 5, backs away when closer than 4, and
		// holds position in between, the only band where it attacks.
		if (distance > this.range)
		{
			this.controller.SimpleMove(forward * this.topSpeed);
			if (!EnemyModel.animation.IsPlaying(this.AttackAnimation.name))
			{
				EnemyModel.animation.CrossFade(this.WalkAnimation.name);
			}
		}
		else if (distance < this.range - 1.0)
		{
			this.controller.SimpleMove(forward * -this.topSpeed);
			if (!EnemyModel.animation.IsPlaying(this.AttackAnimation.name))
			{
				EnemyModel.animation.CrossFade(this.WalkAnimation.name);
			}
		}
		else
		{
			this.controller.SimpleMove(forward * 0f);
			if (!EnemyModel.animation.IsPlaying(this.AttackAnimation.name))
			{
				EnemyModel.animation.CrossFade(this.IdleAnimation.name);
			}
			if (Time.time > this.nextAttackTime)
			{
				this.nextAttackTime = Time.time + this.AttackRate + UnityEngine.Random.Range(-this.AttackRate * 0.5f, this.AttackRate * 1.5f);
				EnemyModel.animation.Play(this.AttackAnimation.name, PlayMode.StopAll);
				if (this.Melee)
				{
					this.target.gameObject.SendMessage("TakeDamage");
				}
				else
				{
					this.Invoke("FireProjectile", 0.8f);
				}
			}
		}
		// The hit reaction is crossfaded for 30 physics steps after the latest TakeDamage resets
		// hitCounter.
		if (this.hit)
		{
			EnemyModel.animation.CrossFade(this.HitReactionAnimation.name);
			this.hitCounter++;
			if (this.hitCounter >= 30)
			{
				this.hit = false;
			}
		}
		Vector3 position = this.transform.position;
		position.y = 0f;
		this.transform.position = position;
	}

	public IEnumerator TakeDamage(float amount)
	{
		this.hitCounter = 0;
		this.hit = true;
		// The float damage is truncated to an int, so 10 hit points minus 1.5 leaves 8.
		this.hitPoints = (int)(this.hitPoints - amount);
		this.EnemyMesh.renderer.material = this.HitMaterial;
		if (this.hitPoints <= 0)
		{
			this.GUI_obj.SendMessage("UpdatePoints", this.Points);
			Instantiate(this.DeathFX, this.transform.position, Quaternion.identity);
			this.Lives--;
			// Gate is hidden in the inspector and is not assigned in this class, so it must be set
			// from outside before a killing hit.
			this.Gate.SendMessage("KilledEnemy");
			if (this.Lives <= 0)
			{
				Destroy(this.gameObject);
			}
			else
			{
				this.transform.position = this.StartPos;
				this.Spawn();
			}
		}
		// After 0.1 s the base material comes back, so the hit material shows only as a brief
		// flash.
		yield return new WaitForSeconds(0.1f);
		this.EnemyMesh.renderer.material = this.BaseMaterial;
	}

	public void FireProjectile()
	{
		Instantiate(this.Projectile, this.ProjectileEmit.position, this.transform.rotation);
	}

	public void SpawnHitFX(Vector3 hitPosition)
	{
		Instantiate(this.HitFX, hitPosition, Quaternion.identity);
	}

	public void KnockBack(Vector3 hitPosition)
	{
		this.rigidbody.AddForce(hitPosition * -this.knockBackForce);
	}
}
