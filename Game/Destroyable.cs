/*
 * Health component. Hit lowers health after applying avoidance and mitigation, and Die spawns a
 * corpse, plays a sound, notifies its own object and destroys the configured objects. FixedUpdate
 * regenerates health up to maxHealth.
 */
using System;
using UnityEngine;

[Serializable]
public class Destroyable : MonoBehaviour
{
	public float maxHealth;
	public float avoidance;
	public float mitigation;
	public float regeneration;
	public bool destroyWhenKilled;
	public Transform corpse;
	public Transform destroyIfDestroyed;
	public bool playSoundWhenDestroyed;
	private float health;
	public Destroyable()
	{
		this.maxHealth = 1f;
	}

	public void Awake()
	{
		this.health = this.maxHealth;
	}

	public void Hit(float damage)
	{
		// Damage below avoidance is ignored; the rest is scaled by 1 - mitigation, so damage 5
		// with avoidance 1 and mitigation 0.25 removes 3 health.
		if (damage < this.avoidance)
		{
			return;
		}
		this.health -= (damage - this.avoidance) * (1f - this.mitigation);
		if (this.health <= 0f)
		{
			this.Die();
		}
		else
		{
			this.gameObject.SendMessage("DestroyableHurt", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Die()
	{
		// Once dead, FixedUpdate stops, so Die is not repeated each physics step.
		this.enabled = false;
		if (this.corpse)
		{
			Instantiate(this.corpse, this.transform.position, this.transform.rotation);
		}
		if (this.playSoundWhenDestroyed)
		{
			this.audio.Play();
		}
		this.gameObject.SendMessage("DestroyableKilled", null, SendMessageOptions.DontRequireReceiver);
		if (this.destroyIfDestroyed)
		{
			Destroy(this.destroyIfDestroyed.gameObject);
		}
		if (this.destroyWhenKilled)
		{
			Destroy(this.gameObject);
		}
	}

	public void FixedUpdate()
	{
		if (this.health < 0f)
		{
			this.Die();
			return;
		}
		// Regeneration is a per-second rate, and health is capped at maxHealth after each step.
		this.health += this.regeneration * Time.deltaTime;
		if (this.health > this.maxHealth)
		{
			this.health = this.maxHealth;
		}
	}
}
