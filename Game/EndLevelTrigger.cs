/*
 * When an object named Player enters this trigger, GUI_obj is told to finish the level.
 */
using System;
using UnityEngine;

[Serializable]
public class EndLevelTrigger : MonoBehaviour
{
	public GameObject GUI_obj;

	public void OnTriggerEnter(Collider other)
	{
		if (other.name == "Player")
		{
			this.GUI_obj.SendMessage("FinishLevel");
		}
	}
}
