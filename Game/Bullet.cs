/*
 * Player projectile that destroys itself after life seconds. It either moves straight forward
 * every frame or, when ForceBased, is launched once by rigidbody forces. On hitting an
 * Enemy-tagged object it sends TakeDamage and SpawnHitFX to that object and vanishes; any other
 * collision leaves it alive until its life runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Bullet : MonoBehaviour
{
	public int speed;
	public float damageAmount;
	public Transform PockHit;
	public Transform HitFlash;
	public ParticleEmitter[] ParticleObj;
	public LayerMask layerMask;
	public bool ForceBased;
	public int ForceForward;
	public int ForceUp;
	public bool RandomRotate;
	public float life;
	public Bullet()
	{
		this.speed = 100;
		this.damageAmount = 1.5f;
		this.ForceForward = 1500;
		this.ForceUp = 200;
		this.life = 1f;
	}

	public IEnumerator Start()
	{
		Destroy(this.gameObject, this.life);
		if (this.ForceBased)
		{
			this.rigidbody.AddRelativeForce(Vector3.forward * this.ForceForward);
			this.rigidbody.AddRelativeForce(Vector3.up * this.ForceUp);
		}
		if (this.RandomRotate)
		{
			int yaw = UnityEngine.Random.Range(0, 360);
			Vector3 eulerAngles = this.transform.eulerAngles;
			eulerAngles.y = yaw;
			this.transform.eulerAngles = eulerAngles;
		}
		if (this.ParticleObj.Length > 0 && this.ParticleObj[0])
		{
			for (int i = 0; i < this.ParticleObj.Length; i++)
			{
				Destroy(this.ParticleObj[i].gameObject, this.life + 2f);
			}
			int index = 0;
			// Particles stop emitting 0.1 s before the bullet dies and are unparented so they
			// outlive it. With life 1 they stop at 0.9 s, the bullet goes at 1 s, and the
			// particles are destroyed at 3 s.
			yield return new WaitForSeconds(this.life - 0.1f);
			while (index < this.ParticleObj.Length)
			{
				this.ParticleObj[index].emit = false;
				this.ParticleObj[index].transform.parent = null;
				index++;
			}
		}
	}

	public void Update()
	{
		// Force-based bullets are moved by physics alone; the others travel speed units per second
		// along their own forward axis.
		if (!this.ForceBased)
		{
			this.transform.Translate(Vector3.forward * Time.deltaTime * this.speed);
		}
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Enemy"))
		{
			collision.gameObject.SendMessage("TakeDamage", this.damageAmount);
			collision.gameObject.SendMessage("SpawnHitFX", this.transform.position);
			Destroy(this.gameObject);
		}
	}
}
