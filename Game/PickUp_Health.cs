/*
 * Sends HealthPickUp to whatever enters the trigger, then destroys the pickup.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PickUp_Health : MonoBehaviour
{
    public virtual void OnTriggerEnter(Collider other)
    {
        other.SendMessage("HealthPickUp");
        Destroy(this.gameObject);
    }
}
