/*
 * When sent Spawn with a gate object, creates Amount enemies at random spots around this point at
 * height 0, and hands each EnemyControl the gate, Lives, spawnRadius and this point's position.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPoint : MonoBehaviour
{
    public Transform Enemy;
    public int Amount = 2;
    public int Lives = 1;
    public float spawnRadius = 30.0f;

    public virtual void Spawn(GameObject Gate) {
        int i = 0;
        while (i < Amount) {
            // X and z are drawn independently, so enemies land in a square of half-width
            // spawnRadius. Subtracting a symmetric range spreads them the same way adding would.
            Vector3 position = new Vector3(transform.position.x - Random.Range(-spawnRadius, spawnRadius), 0, transform.position.z - Random.Range(-spawnRadius, spawnRadius));
            Transform tempEnemy = Instantiate(Enemy, position, Quaternion.identity) as Transform;
            (tempEnemy.GetComponent(typeof(EnemyControl)) as EnemyControl).Gate = Gate;
            (tempEnemy.GetComponent(typeof(EnemyControl)) as EnemyControl).Lives = Lives;
            (tempEnemy.GetComponent(typeof(EnemyControl)) as EnemyControl).SpawnRadius = spawnRadius;
            (tempEnemy.GetComponent(typeof(EnemyControl)) as EnemyControl).SpawnPosition = transform.position;
            i++;
        }
    }

    /// <summary>
    /// The sphere shows spawnRadius, but square corners reach spawnRadius·√2 from the centre.
    /// </summary>
    public virtual void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1, 1, 1, 0.3f);
        Gizmos.DrawSphere(transform.position, spawnRadius);
    }
}
