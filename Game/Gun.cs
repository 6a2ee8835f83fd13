/*
 * Fires bullets whose behaviour comes from barrel and bullet-source choices saved in player
 * preferences. UpdateGun reads those choices and sets scale factors for speed, fire rate and shot
 * count, plus a texture offset. Fire applies these to every bullet it spawns. FixedUpdate counts
 * firingCycle down, and Fire shoots only once the count has gone below zero, which gives the gun
 * its cooldown.
 */
using UnityEngine;

[System.Serializable]
public class Gun : MonoBehaviour
{
    public float cycleTime = 0.5f;
    public Bullet bullet;
    public Transform gunObj;
    public Transform bulletOrigin;
    public Transform bulletHeading;
    public float bulletVelocity = 10;
    public float bulletRange = 10;
    public float bulletDamage = 5;
    public Vector3 bulletInitialOffset = new Vector3(0, 0, 0.25f);
    public float bulletDuration;
    public int bulletType;
    public int barrelType;
    public int gripType;
    private float firingCycle;
    private Vector2 bulletTextureOffset;
    private float velocityScale = 1f;
    private float damageScale = 1f;
    private float cycleScale = 1f;
    private float durationScale = 1f;
    private int numberOfShots = 1;
    private float spread = 30;
    private float bulletScale = 1f;

    public virtual void Awake()
    {
        if (!bulletOrigin) bulletOrigin = transform;
        if (!bulletHeading) bulletHeading = bulletOrigin;
        // Bullets must live at least long enough to cover the full range; with range 10 and
        // velocity 10 the minimum is 1 second.
        if (!(bulletDuration >= bulletRange / bulletVelocity)) bulletDuration = bulletRange / bulletVelocity;
        UpdateGun();
    }

    public virtual void UpdateGun()
    {
        Debug.Log("GUN -- WAS UPDATED!");
        bulletType = PlayerPrefs.GetInt("source");
        barrelType = PlayerPrefs.GetInt("barrel");
        gripType = PlayerPrefs.GetInt("grip");
        // A barrel value outside 0–3 matches no case and keeps the scales from the previous call.
        switch (barrelType)
        {
            case 0:
                velocityScale = 1f;
                cycleScale = 0.6f;
                damageScale = 1f;
                durationScale = 1f;
                numberOfShots = 1;
                bulletScale = 1f;
                break;
            case 1:
                velocityScale = 1.5f;
                cycleScale = 2f;
                damageScale = 3f;
                durationScale = 1f;
                numberOfShots = 1;
                bulletScale = 1.5f;
                break;
            case 2:
                velocityScale = 1f;
                cycleScale = 1.5f;
                damageScale = 1f;
                durationScale = 0.7f;
                numberOfShots = 3;
                bulletScale = 1f;
                break;
            case 3:
                velocityScale = 1f;
                cycleScale = 1f;
                damageScale = 1f;
                durationScale = 1f;
                numberOfShots = 1;
                bulletScale = 1f;
                break;
        }
        // This is applied after the switch, so barrel 1 fires at 1.5 × 2.5 = 3.75 times
        // bulletVelocity.
        velocityScale *= 2.5f;
        // The source choice only selects which region of the bullet texture is shown; an unmatched
        // value keeps the last offset.
        switch (bulletType)
        {
            case 0:
                bulletTextureOffset = new Vector2(0.5f, -0.5f);
                break;
            case 1:
                bulletTextureOffset = new Vector2(0, -0.75f);
                break;
            case 2:
                bulletTextureOffset = new Vector2(0, -0.5f);
                break;
            case 3:
                bulletTextureOffset = new Vector2(0, -0.25f);
                break;
        }
    }

    public virtual void FixedUpdate()
    {
        firingCycle -= Time.deltaTime;
    }

    public virtual void Fire()
    {
        // In a spread, the first bullet turns by minus half the spread and each later one by
        // spread/(n-1); three shots with spread 30 go out at -15, 0 and 15 degrees.
        float rotation = numberOfShots != 1 ? -spread * 0.5f : 0;
        if (!(firingCycle >= 0))
        {
            // Cooldown example: barrel 0 gives 0.5 × 0.6 × 0.9 = 0.27 seconds between volleys.
            firingCycle = cycleTime * cycleScale * 0.9f;
            for (int i = 0; i < numberOfShots; i++)
            {
                Bullet bullet = (Bullet) Instantiate(this.bullet, bulletOrigin.position + bulletHeading.TransformDirection(bulletInitialOffset),
                    bulletHeading.rotation);
                // Reading renderer.material gives each bullet its own material instance, so the
                // offset changes only that bullet.
                bullet.renderer.material.SetTextureOffset("_MainTex", bulletTextureOffset);
                if (numberOfShots > 1)
                {
                    bullet.transform.Rotate(new Vector3(0, rotation, 0));
                    rotation += spread / (numberOfShots - 1);
                }
                if (rigidbody)
                {
                    // Half of the gun's own rigidbody velocity is added, so bullets fired from a
                    // moving body carry part of its motion.
                    bullet.rigidbody.velocity = bullet.transform.forward * bulletVelocity * velocityScale + rigidbody.velocity * 0.5f;
                }
                else
                {
                    bullet.rigidbody.velocity = bullet.transform.forward * bulletVelocity * velocityScale;
                }
            }
        }
    }
}
