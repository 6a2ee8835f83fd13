/*
 * On the first entry of an object named Player, broadcasts Spawn with Gate to this object and its
 * children.
 */
using UnityEngine;

[System.Serializable]
public class SpawnTrigger : MonoBehaviour
{
    public GameObject Gate;
    bool SpawnTriggerActive = true;

    public virtual void OnTriggerEnter(Collider other) {
        if (other.name == "Player") {
            if (SpawnTriggerActive)
                BroadcastMessage("Spawn", Gate);
            // Cleared even if already false, so later entries do nothing.
            SpawnTriggerActive = false;
        }
    }
}
