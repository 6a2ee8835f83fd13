/*
 * Shows one of 27 gun builds by switching parts on and off in three groups, picked by the shared
 * number GlobalVariables.GunNumber. Start shows the build for the current number. Update reads
 * keys each frame: Space pauses or resumes through Time.timeScale, and Left Shift moves to the
 * next build number. UpdateGun passes the number to one SelectGun method. That method copies the
 * build's fire rate into the static GunFireRate, sets PlayerControl.LightingOn, and sets all nine
 * part flags.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows one of 27 gun builds, each made of one body, one front attachment and one top attachment.
/// </summary>
[System.Serializable]
public class Gun_Controller : MonoBehaviour
{
    /// <summary>
    /// The three part arrays each need at least 3 entries, and FireRate needs 27.
    /// </summary>
    public GameObject[] GunBody;
    /// <summary>
    /// Indexed by the front part, which is (n / 3) % 3 for gun number n. Only indices 0 to 2 are
    /// ever written, so any later entries keep whatever active state they already had.
    /// </summary>
    public GameObject[] GunAttachmentFront;
    /// <summary>
    /// Indexed by the top part, which is n % 3 for gun number n. For example, build 7 gives 7 % 3 =
    /// 1.
    /// </summary>
    public GameObject[] GunAttachmentTop;
    public Transform[] GunBodyFrontHelper;
    public Transform[] GunBodyTopHelper;
    /// <summary>
    /// Indexed directly by gun number, not by part, so two builds that share a part can still fire
    /// at different rates.
    /// </summary>
    public float[] FireRate;
    /// <summary>
    /// Static, so the selected fire rate is shared with other scripts and survives scene loads.
    /// </summary>
    [NonSerialized]
    public static float GunFireRate;

    /// <summary>
    /// Shows the build for whatever GunNumber already holds, so a number set before this scene
    /// loaded appears without any key press.
    /// </summary>
    public virtual void Start()
    {
        UpdateGun();
    }

    /// <summary>
    /// Runs every frame, and Unity still calls Update while Time.timeScale is 0, so the Space check
    /// here can resume a paused game.
    /// </summary>
    public virtual void Update()
    {
        // Each press of Space flips the pause state once.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Any scale of 0.9 or more counts as running. For example, a scale of 0.5 set
            // elsewhere is not paused by Space; it is set to 1.
            if (Time.timeScale >= 0.9f) Time.timeScale = 0f; else Time.timeScale = 1f;
        }
        // GetKeyUp fires once on release, so holding Shift down changes nothing until the key is
        // let go.
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            // Left Shift steps through builds 0 to 26, wrapping back to 0 after 26.
            GlobalVariables.GunNumber++;
            // Wraps only on the high side. A negative number set elsewhere goes up one per press
            // and shows no change until it reaches 0, because UpdateGun ignores numbers outside 0
            // to 26.
            if (GlobalVariables.GunNumber > 26) GlobalVariables.GunNumber = 0;
            Debug.Log("Gun number " + GlobalVariables.GunNumber);
            // Called right after the increment, so the new build appears in the same frame as the
            // key release.
            UpdateGun();
        }
    }

    /// <summary>
    /// Gun number n = body * 9 + front * 3 + top, with each part index from 0 to 2, e.g. 14 = 1*9 +
    /// 1*3 + 2. Numbers outside 0 to 26 change nothing.
    /// </summary>
    public virtual void UpdateGun()
    {
        // Inside this class GunNumber changes only in the Left Shift handler, so a value set by
        // another script shows only at the next Start or UpdateGun call.
        switch (GlobalVariables.GunNumber)
        {
            // Cases 0 to 8 all use body 0, 9 to 17 body 1, and 18 to 26 body 2, following the body
            // * 9 layout.
            case 0:
                SelectGun0();
                break;
            case 1:
                SelectGun1();
                break;
            case 2:
                SelectGun2();
                break;
            case 3:
                SelectGun3();
                break;
            case 4:
                SelectGun4();
                break;
            case 5:
                SelectGun5();
                break;
            case 6:
                SelectGun6();
                break;
            case 7:
                SelectGun7();
                break;
            case 8:
                SelectGun8();
                break;
            case 9:
                SelectGun9();
                break;
            case 10:
                SelectGun10();
                break;
            case 11:
                SelectGun11();
                break;
            case 12:
                SelectGun12();
                break;
            case 13:
                SelectGun13();
                break;
            case 14:
                SelectGun14();
                break;
            case 15:
                SelectGun15();
                break;
            case 16:
                SelectGun16();
                break;
            case 17:
                SelectGun17();
                break;
            case 18:
                SelectGun18();
                break;
            case 19:
                SelectGun19();
                break;
            case 20:
                SelectGun20();
                break;
            case 21:
                SelectGun21();
                break;
            case 22:
                SelectGun22();
                break;
            case 23:
                SelectGun23();
                break;
            case 24:
                SelectGun24();
                break;
            case 25:
                SelectGun25();
                break;
            case 26:
                SelectGun26();
                break;
        }
    }

    /// <summary>
    /// Each SelectGun method turns on exactly one part in each of the three groups and turns the
    /// other two off, so every build leaves three parts visible.
    /// </summary>
    public virtual void SelectGun0()
    {
        // FireRate is read before anything else. If the array is too short, this line throws
        // before LightingOn or any part changes, and the previous build stays on screen.
        GunFireRate = FireRate[0];
        // LightingOn is set to true only for builds 1, 2, 5, 10, 12, 16, 23 and 24.
        PlayerControl.LightingOn = false;
        // Every group is written in full instead of changing only the parts that differ, so the
        // result is the same no matter which build was shown before.
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        // The front group starts here; its flags follow the same one-on, two-off pattern as the
        // body group.
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        // The top group is written last, so if one of its entries is missing, the body and front
        // are already updated when the error is thrown.
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 0, front 0, top 1.
    /// </summary>
    public virtual void SelectGun1()
    {
        GunFireRate = FireRate[1];
        // Top 1 turns lighting on here, but build 4 also uses top 1 and keeps it off, so lighting
        // is set per build, not per part.
        PlayerControl.LightingOn = true;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 0, front 0, top 2.
    /// </summary>
    public virtual void SelectGun2()
    {
        GunFireRate = FireRate[2];
        // Build 8 also uses top 2 yet leaves lighting off; only the whole build number decides the
        // value.
        PlayerControl.LightingOn = true;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 0, front 1, top 0.
    /// </summary>
    public virtual void SelectGun3()
    {
        GunFireRate = FireRate[3];
        // Build 3 has lighting off, while build 12 (body 1, front 1, top 0) turns it on; so body 1
        // with the same front and top gives a different lighting result.
        PlayerControl.LightingOn = false;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 0, front 1, top 1.
    /// </summary>
    public virtual void SelectGun4()
    {
        GunFireRate = FireRate[4];
        PlayerControl.LightingOn = false;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 0, front 1, top 2.
    /// </summary>
    public virtual void SelectGun5()
    {
        GunFireRate = FireRate[5];
        // Build 5 is the only body 0 build with front 1 that turns lighting on.
        PlayerControl.LightingOn = true;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 0, front 2, top 0.
    /// </summary>
    public virtual void SelectGun6()
    {
        // With front 2, body 0 never turns lighting on; builds 6, 7 and 8 all set it to false.
        GunFireRate = FireRate[6];
        PlayerControl.LightingOn = false;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 0, front 2, top 1.
    /// </summary>
    public virtual void SelectGun7()
    {
        GunFireRate = FireRate[7];
        PlayerControl.LightingOn = false;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 0, front 2, top 2.
    /// </summary>
    public virtual void SelectGun8()
    {
        GunFireRate = FireRate[8];
        PlayerControl.LightingOn = false;
        GunBody[0].active = true;
        GunBody[1].active = false;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 1 starts here at 9 = 1*9; front 0, top 0.
    /// </summary>
    public virtual void SelectGun9()
    {
        GunFireRate = FireRate[9];
        PlayerControl.LightingOn = false;
        // From build 9 on, GunBody[0] is switched off and GunBody[1] on; the fire rate is still
        // read first.
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 1, front 0, top 1.
    /// </summary>
    public virtual void SelectGun10()
    {
        GunFireRate = FireRate[10];
        // Among body 1 builds, this is the first of three that turn lighting on; the others are 12
        // and 16.
        PlayerControl.LightingOn = true;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 1, front 0, top 2.
    /// </summary>
    public virtual void SelectGun11()
    {
        GunFireRate = FireRate[11];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 1, front 1, top 0.
    /// </summary>
    public virtual void SelectGun12()
    {
        GunFireRate = FireRate[12];
        // Same front and top as build 3, but lighting is on here, so copying a neighbouring method
        // needs this flag checked by hand.
        PlayerControl.LightingOn = true;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 1, front 1, top 1.
    /// </summary>
    public virtual void SelectGun13()
    {
        GunFireRate = FireRate[13];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 1, front 1, top 2.
    /// </summary>
    public virtual void SelectGun14()
    {
        GunFireRate = FireRate[14];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 1, front 2, top 0.
    /// </summary>
    public virtual void SelectGun15()
    {
        // GunFireRate is static, so any script reading it after this call gets FireRate[15] until
        // another build is selected.
        GunFireRate = FireRate[15];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 1, front 2, top 1.
    /// </summary>
    public virtual void SelectGun16()
    {
        GunFireRate = FireRate[16];
        // Build 16 turns lighting on, while builds 15 and 17, which share its body and front,
        // leave it off.
        PlayerControl.LightingOn = true;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 1, front 2, top 2.
    /// </summary>
    public virtual void SelectGun17()
    {
        GunFireRate = FireRate[17];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = true;
        GunBody[2].active = false;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 2 starts here at 18 = 2*9; front 0, top 0.
    /// </summary>
    public virtual void SelectGun18()
    {
        GunFireRate = FireRate[18];
        PlayerControl.LightingOn = false;
        // From build 18 on, only GunBody[2] is left active, so GunBody must hold at least three
        // entries.
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 2, front 0, top 1.
    /// </summary>
    public virtual void SelectGun19()
    {
        // Body 2 with front 0 never turns lighting on; builds 18, 19 and 20 all set it to false.
        GunFireRate = FireRate[19];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 2, front 0, top 2.
    /// </summary>
    public virtual void SelectGun20()
    {
        GunFireRate = FireRate[20];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = true;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 2, front 1, top 0.
    /// </summary>
    public virtual void SelectGun21()
    {
        GunFireRate = FireRate[21];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 2, front 1, top 1.
    /// </summary>
    public virtual void SelectGun22()
    {
        GunFireRate = FireRate[22];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 2, front 1, top 2.
    /// </summary>
    public virtual void SelectGun23()
    {
        GunFireRate = FireRate[23];
        // Builds 23 and 24 are the only body 2 builds that turn lighting on.
        PlayerControl.LightingOn = true;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = true;
        GunAttachmentFront[2].active = false;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }

    /// <summary>
    /// Body 2, front 2, top 0.
    /// </summary>
    public virtual void SelectGun24()
    {
        GunFireRate = FireRate[24];
        // Front 2 with top 0 here turns lighting on, while build 6 and build 15, which also use
        // front 2 and top 0, leave it off.
        PlayerControl.LightingOn = true;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = true;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// Body 2, front 2, top 1.
    /// </summary>
    public virtual void SelectGun25()
    {
        GunFireRate = FireRate[25];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = true;
        GunAttachmentTop[2].active = false;
    }

    /// <summary>
    /// The last build, 26 = 2*9 + 2*3 + 2, uses index 2 for every part.
    /// </summary>
    public virtual void SelectGun26()
    {
        // Index 26 is the highest that UpdateGun ever passes to FireRate, so 27 entries are enough
        // for every build.
        GunFireRate = FireRate[26];
        PlayerControl.LightingOn = false;
        GunBody[0].active = false;
        GunBody[1].active = false;
        GunBody[2].active = true;
        GunAttachmentFront[0].active = false;
        GunAttachmentFront[1].active = false;
        GunAttachmentFront[2].active = true;
        GunAttachmentTop[0].active = false;
        GunAttachmentTop[1].active = false;
        GunAttachmentTop[2].active = true;
    }
}
