/*
 * Serializable data describing one enemy attack's projectile, offset, speed and shot timing.
 */
using UnityEngine;

[System.Serializable]
public class EnemyAttack
{
    public Bullet projectile;
    public Vector3 offset;
    public float speed;
    public float timeBeforeFirstShot;
    public float timeBetweenShots;
}
