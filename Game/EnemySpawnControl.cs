/*
 * Spawns copies of enemyType every spawnRate seconds, starting with the first frame after Start,
 * at random points in a square of half-width spawnRadius around this object at height 0.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySpawnControl : MonoBehaviour
{
	public Transform enemyType;
	public float spawnRate;
	public float spawnRadius;
	private float nextSpawn;
	public EnemySpawnControl()
	{
		this.spawnRate = 3f;
		this.spawnRadius = 30f;
	}

	public void Start()
	{
		this.nextSpawn = Time.time;
	}

	public void Update()
	{
		if (!(Time.time <= this.nextSpawn))
		{
			this.nextSpawn = Time.time + this.spawnRate;
			// The int overload of Random.Range excludes its upper bound, so count is 2 every time.
			int count = UnityEngine.Random.Range(2, 3);
			int spawned = 0;
			while (spawned < count)
			{
				Instantiate(this.enemyType, new Vector3(this.transform.position.x - UnityEngine.Random.Range(-this.spawnRadius, this.spawnRadius), 0f, this.transform.position.z - UnityEngine.Random.Range(-this.spawnRadius, this.spawnRadius)), this.transform.rotation);
				spawned++;
			}
		}
	}
}
