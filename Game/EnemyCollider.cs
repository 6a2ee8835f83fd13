/*
 * Sends a parameterless TakeDamage to an object named Player that enters this trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyCollider : MonoBehaviour
{

	public void OnTriggerEnter(Collider other)
	{
		if (other.name == "Player")
		{
			other.gameObject.SendMessage("TakeDamage");
		}
	}
}
