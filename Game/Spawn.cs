/*
 * Spawns enemies around itself while a player who entered its trigger stays within range. Awake
 * sizes maxActive slots, adds a trigger sphere if no collider exists, and starts a coroutine.
 * Every cycleTime that coroutine fills at most one empty slot with a random prefab from spawns.
 * Each spawn uses up both the shared static totalSpawnBudget and this spawner's maxSpawn. The
 * spawner destroys itself when maxSpawn hits zero, or when the player comes inside
 * deactivateDistance and reactivate is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Spawn : MonoBehaviour
{
    public Transform[] spawns;
    public float cycleTime = 0.25f;
    public int maxActive = 10;
    /// <summary>
    /// It is decremented before the zero test, so −1 goes to −2, −3 and so on and never stops
    /// spawning.
    /// </summary>
    public int maxSpawn = -1;
    public float spawnRadius = 1.0f;
    public float activateDistance = 20.0f;
    public float deactivateDistance = 10.0f;
    public bool reactivate;

    /// <summary>
    /// Shared by all spawners and zero by default; while it is zero or less nothing spawns.
    /// </summary>
    public static int totalSpawnBudget;

    private Transform activatingPlayer;
    private bool spawnActive;
    /// <summary>
    /// A slot is free again once its instance has been destroyed, because Unity treats destroyed
    /// objects as false.
    /// </summary>
    private Transform[] activeSpawns;

    public virtual void Awake() {
        activeSpawns = new Transform[maxActive];

        if (!collider) {
            SphereCollider sphereCollider = gameObject.AddComponent(typeof(SphereCollider)) as SphereCollider;
            sphereCollider.isTrigger = true;
            sphereCollider.center = Vector3.zero;
            // The trigger radius matches activateDistance, so entry marks the outer band edge.
            sphereCollider.radius = activateDistance;
        }
        
        StartCoroutine(GoForthAndMultiply());
    }

    public virtual void OnTriggerEnter(Collider other) {
        // Only the first tagged player is captured, and it is never cleared.
        if (!activatingPlayer && other.transform.tag == "Player") {
            activatingPlayer = other.transform;
            spawnActive = true;
        }
    }

    public virtual void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, deactivateDistance);
          
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, activateDistance);
    }

    public virtual IEnumerator GoForthAndMultiply() {
        // A random first delay of up to cycleTime staggers spawners that start together.
        yield return new WaitForSeconds(Random.value * cycleTime);

        while (spawns.Length > 0) {
            if (activatingPlayer) {
                float distance = Vector3.Distance(activatingPlayer.position, transform.position);

                // With activate 20 and deactivate 10: at 25 spawning pauses, at 15 it runs, at 5
                // it stops and the spawner is destroyed unless reactivate is set.
                if (distance > activateDistance)
                    spawnActive = false;
                else if (distance <= activateDistance && distance >= deactivateDistance)
                    spawnActive = true;
                else {
                    spawnActive = false;
                    if (!reactivate) {
                        Destroy(gameObject);
                        yield break;
                    }
                }
            }

            if (spawnActive && Spawn.totalSpawnBudget > 0) {
                // Fills the first empty slot, then breaks, so at most one spawn happens per cycle.
                for (int i = 0; i < activeSpawns.Length; ++i) {
                    if (!activeSpawns[i]) {
                        Vector3 position = Random.onUnitSphere;
                        position.y = 0;
                        // The offset is flattened and set to spawnRadius; a straight-up sample
                        // becomes zero.
                        position = position.normalized * spawnRadius;

                        // The integer Random.Range excludes its upper bound, so any prefab index
                        // can be picked.
                        activeSpawns[i] = Instantiate(spawns[Random.Range(0, spawns.Length)], transform.position + position, transform.rotation) as Transform;
                        Vector3 angles = activeSpawns[i].eulerAngles;
                        angles.y = Random.Range(0.0f, 360.0f);
                        activeSpawns[i].eulerAngles = angles;

                        maxSpawn--;
                        Spawn.totalSpawnBudget--;
                        if (maxSpawn == 0) {
                            Destroy(gameObject);
                            yield break;
                        }

                        break;
                    }
                }
            }

            yield return new WaitForSeconds(cycleTime);
        }
    }
}
