/*
 * Enemy projectile that flies along its local forward axis at speed units per second and destroys
 * itself after life seconds. It can damage any object that implements TakeDamage, not only the
 * player.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletEnemy : MonoBehaviour
{
	public int speed;
	public float damageAmount;
	public Transform PockHit;
	public Transform HitFlash;
	public LayerMask layerMask;
	public float life;
	public BulletEnemy()
	{
		this.speed = 100;
		this.damageAmount = 1.5f;
		this.life = 1f;
	}

	public void Start()
	{
		Destroy(this.gameObject, this.life);
	}

	public void Update()
	{
		this.transform.Translate(Vector3.forward * Time.deltaTime * this.speed);
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Whatever it touches may take damageAmount, and the bullet is gone either way.
		collision.gameObject.SendMessage("TakeDamage", this.damageAmount, SendMessageOptions.DontRequireReceiver);
		Destroy(this.gameObject);
	}
}
