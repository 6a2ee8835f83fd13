/*
 * Drives the player each physics step: reads move and aim from keys in the editor or from two
 * GUIJoystick inputs otherwise, turns toward the aim and fires while aiming, moves through
 * CharacterController.SimpleMove, then picks a crossfaded animation. Health is four hit points
 * shown by three HealthMeter objects, which TakeDamage and HealthPickUp keep in step. At zero, the
 * static Dead flag stops all input, and "Death" is sent to the GUI object two seconds later. Start
 * caches the transform, controller and GUI object that the other methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class PlayerControl : MonoBehaviour
{
    public GUIJoystick moveJoystick;
    public GUIJoystick rotateJoystick;
    public float speed = 5;
    public float rotationSpeed = 5.0f;

    public Transform[] projectile;
    public GameObject[] projectileAudio;
    public Transform bulletEmitter;
    public float fireRate = 0.5f;

    public GameObject Lighting;

    /// <summary>
    /// Static, so it is shared by every instance and readable elsewhere; Start resets it to false.
    /// </summary>
    public static bool Dead;
    /// <summary>
    /// Static; when false, Shoot skips the muzzle lighting flash.
    /// </summary>
    public static bool LightingOn = true;

    public Transform BloodEmitter;
    public Transform DeathFX;
    public Transform HitFX;

    public GameObject[] HealthMeter;

    public GameObject PlayerModel;
    public AnimationClip IdleAnimation;
    public AnimationClip ForwardAnimation;
    public AnimationClip BackAnimation;
    public AnimationClip RightAnimation;
    public AnimationClip LeftAnimation;
    public AnimationClip HitReactionAnimation;
    public AnimationClip DeathAnimation;

    public GameObject PlayerMesh;
    public Material BaseMaterial;
    public Material HitMaterial;
    /// <summary>
    /// While hit is true, TakeDamage ignores new damage; AnimateCharacter clears it after 30 calls.
    /// </summary>
    bool hit;
    int hitCounter;

    Transform thisTransform;
    CharacterController character;
    Vector3 MovementVector;
    Vector3 ShootVector;
    float nextFire;
    float nextMatSwap;
    bool MatSwap;

    GameObject GUI_obj;
    /// <summary>
    /// Ranges from 0 to 4; HealthPickUp caps it at 4.
    /// </summary>
    int HitPoints = 4;


    public virtual void Start() {
        thisTransform = GetComponent(typeof(Transform)) as Transform;
        character = GetComponent(typeof(CharacterController)) as CharacterController;
        GUI_obj = GameObject.Find("GUI");
        // The projectile array needs at least three entries.
        projectile[2].gameObject.active = false;
        Dead = false;
    }

    public virtual void FixedUpdate() {
        // Cast to int these give 1 and -1, so keyboard axes are only -1, 0 or 1.
        float maxDis = 1.5f;
        float minDis = (-1.5f);
            
        if (Dead)
            return;

        // At one hit point the mesh alternates base and hit material every 0.15 s.
        if (HitPoints == 1 && Time.time > nextMatSwap) {
            nextMatSwap = Time.time + 0.15f;
            if (MatSwap) {
                MatSwap = false;
                PlayerMesh.renderer.material = BaseMaterial;
            }
            else {
                MatSwap = true;
                PlayerMesh.renderer.material = HitMaterial;
            }
        }
        
        MovementVector = Vector3.zero;
        ShootVector = Vector3.zero;
        
        if (Application.isEditor) {
            int xMove = 0;
            int zMove = 0;
            int xShoot = 0;
            int zShoot = 0;
            
            // With both keys held the first test wins, so Up beats Down.
            if (Input.GetKey(KeyCode.UpArrow))
                zMove = (int)maxDis;
            else if (Input.GetKey(KeyCode.DownArrow))
                zMove = (int)minDis;
                
            if (Input.GetKey(KeyCode.LeftArrow))
                xMove = (int)minDis;
            else if (Input.GetKey(KeyCode.RightArrow))
                xMove = (int)maxDis;
                
            if (Input.GetKey(KeyCode.W))
                zShoot = (int)maxDis;
            else if (Input.GetKey(KeyCode.S))
                zShoot = (int)minDis;
                
            if (Input.GetKey(KeyCode.D))
                xShoot = (int)maxDis;
            else if (Input.GetKey(KeyCode.A))
                xShoot = (int)minDis;

            // Sends FinishLevel on every physics step while the key is held.
            if (Input.GetKey(KeyCode.RightShift)) {
                GameObject p = GameObject.Find("/GUI");
                p.SendMessage("FinishLevel");
            }

            MovementVector = new Vector3(xMove, 0, zMove);
            ShootVector = new Vector3(xShoot, 0, zShoot);
        }
        else {
            // Stick x and y map to world x and z.
            MovementVector = new Vector3(moveJoystick.joystickPos.x, 0, moveJoystick.joystickPos.y);
            ShootVector = new Vector3(rotateJoystick.joystickPos.x, 0, rotateJoystick.joystickPos.y);
        }
        
        
        // A squared threshold of 0.01 is a length of 0.1. Shoot is called every step while aiming,
        // and rate limiting happens inside Shoot.
        if (ShootVector.sqrMagnitude > 0.01f) {
            thisTransform.forward = Vector3.Lerp(thisTransform.forward, ShootVector.normalized, Time.deltaTime * rotationSpeed);
            Shoot();
            Debug.Log("Shooting");
        }
        
        // Normalizing gives full speed for any stick deflection and no diagonal speedup;
        // SimpleMove ignores y and applies gravity.
        character.SimpleMove(MovementVector.normalized * speed);
        
        AnimateCharacter();
    }

    public virtual void Shoot() {
        if (Time.time <= nextFire)
            return;

        // The interval between shots comes from Gun_Controller.GunFireRate.
        nextFire = Time.time + Gun_Controller.GunFireRate;
            
        // GlobalVariables.GunNumber indexes both projectile and projectileAudio, so the two arrays
        // must line up.
        Instantiate(projectile[GlobalVariables.GunNumber], bulletEmitter.position, transform.rotation);

        if (LightingOn)
            StartCoroutine(PlayerLighting());

        projectileAudio[GlobalVariables.GunNumber].audio.Play();
    }

    public virtual IEnumerator PlayerLighting() {
        Lighting.active = true;
        yield return new WaitForSeconds(0.1f);
        Lighting.active = false;
    }

    public virtual void ShootOff() {
        projectile[2].gameObject.active = false;
    }

    public virtual void AnimateCharacter() {
        // Squared magnitude below 0.1 counts as standing still.
        if (MovementVector.sqrMagnitude < 0.1f) {
            PlayerModel.animation.CrossFade((IdleAnimation).name);
        }
        else {
            float movementDotShooting = 0;
            Vector3 leftRight = Vector3.zero;

            // Direction is judged against the aim when aiming, otherwise against current facing;
            // the vectors are not normalized, so keyboard diagonals give larger values.
            if (ShootVector.sqrMagnitude > 0.01f) {
                movementDotShooting = Vector3.Dot(MovementVector, ShootVector);
                leftRight = Vector3.Cross(MovementVector, ShootVector);
            }
            else {
                movementDotShooting = Vector3.Dot(MovementVector, thisTransform.forward);
                leftRight = Vector3.Cross(MovementVector, thisTransform.forward);
            }

            if (movementDotShooting >= 0)
                PlayerModel.animation.CrossFade((ForwardAnimation).name);
            else
                PlayerModel.animation.CrossFade((BackAnimation).name);

            // The later CrossFade overrides forward/back. Example: moving (1,0,0) while aiming
            // (0,0,1) gives dot 0 and cross y = 0·0 − 1·1 = −1, so RightAnimation plays.
            if (Mathf.Abs(leftRight.y) > 0.4f) {
                if (leftRight.y > 0)
                    PlayerModel.animation.CrossFade((LeftAnimation).name);
                else
                    PlayerModel.animation.CrossFade((RightAnimation).name);
            }
        }

        // The hit reaction overrides locomotion until hitCounter reaches 30.
        if (hit) {
            PlayerModel.animation.CrossFade((HitReactionAnimation).name);
            hitCounter++;
            if (hitCounter >= 30)
                hit = false;
        }

    }

    /// <summary>
    /// Runs as a coroutine, so the hit material is swapped back 0.1 s later.
    /// </summary>
    public virtual IEnumerator TakeDamage() {
        if (hit || Dead)
            yield break;

        Instantiate(HitFX, BloodEmitter.position, Quaternion.identity);
        HitPoints--;
        GUI_obj.SendMessage("HitFlash");

        print("Take Damage " + HitPoints);
        hitCounter = 0;
        hit = true;
        PlayerMesh.renderer.material = HitMaterial;

        // The meter shows two segments at 3, one at 2, and none at 1.
        if (HitPoints == 3) {
            HealthMeter[0].active = false;
            HealthMeter[1].active = true;
            HealthMeter[2].active = true;
        }

        if (HitPoints == 2) {
            HealthMeter[0].active = false;
            HealthMeter[1].active = false;
            HealthMeter[2].active = true;
        }

        if (HitPoints == 1) {
            HealthMeter[0].active = false;
            HealthMeter[1].active = false;
            HealthMeter[2].active = false;
        }

        // Dead stops FixedUpdate input at once; the GUI is told two seconds later by Death.
        if (HitPoints == 0) {
            Instantiate(DeathFX, BloodEmitter.position, Quaternion.identity);
            PlayerModel.animation.Play((DeathAnimation).name, PlayMode.StopAll);
            Dead = true;
            StartCoroutine(Death());
        }


        yield return new WaitForSeconds(0.1f);
        PlayerMesh.renderer.material = BaseMaterial;
    }

    public virtual void HealthPickUp() {
        // Resetting the material clears any flash left from the one-hit-point blink.
        if (HitPoints < 4) HitPoints++;
        print("Health PickUp " + HitPoints);
        PlayerMesh.renderer.material = BaseMaterial;
        GUI_obj.SendMessage("Health");

        if (HitPoints == 4) {
            HealthMeter[0].active = true;
            HealthMeter[1].active = true;
            HealthMeter[2].active = true;
        }

        // There is no branch for 1: a live value of 1 becomes 2 after the increment.
        if (HitPoints == 3) {
            HealthMeter[0].active = false;
            HealthMeter[1].active = true;
            HealthMeter[2].active = true;
        }

        if (HitPoints == 2) {
            HealthMeter[0].active = false;
            HealthMeter[1].active = false;
            HealthMeter[2].active = true;
        }
    }

    public virtual IEnumerator Death() {
        // The delay lets the death animation play before the GUI reacts.
        yield return new WaitForSeconds(2);
        GUI_obj.SendMessage("Death");
    }
}
