/*
 * Packs an area effect's origin object, range, damage and knockback into a serializable message.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageAreaEffect : Message {
	public GameObject origin;
	public float range;
	public int damage;
	public float knockback;

	/// <summary>
	/// Passes "gameplay" to the Message base constructor and stores each argument unchecked.
	/// </summary>
	public MessageAreaEffect(GameObject origin, float range, int damage, float knockback) : base("gameplay") {
		this.origin = origin;
		this.range = range;
		this.damage = damage;
		this.knockback = knockback;
	}
}
