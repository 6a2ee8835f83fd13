/*
 * Sets two control preferences at startup, and on each level load finds the camera, recognizer and
 * player objects by name and resets level state. When a player camera exists, the recognizer is
 * switched off, the score cleared and time resumed; otherwise the global UI pops a menu.
 * EndOfLevel records progress and the per-level high score, freezes time and opens the debrief
 * menu. Recognizer switches between recognizer and camera, and UpdateGun forwards a gun refresh to
 * the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameManager : MonoBehaviour
{
    public GameObject player_camera;
    public GameObject recognizer;
    public GameObject player;
    public bool usingARRecognizer = true;

    public virtual void Awake()
    {
        // These run on every Awake, so any saved values for these two preferences are overwritten
        // with 1 and 0.
        PlayerPrefs.SetInt("fixedCamera", 1);
        PlayerPrefs.SetInt("relativeStick", 0);
    }

    public virtual void OnLevelWasLoaded(int which)
    {
        player_camera = GameObject.Find("player_camera");
        recognizer = GameObject.Find("recognizer");
        player = GameObject.Find("player");
        Spawn.totalSpawnBudget = 20;
        UI ui = null;
        if (player_camera)
        {
            // The camera starts active with the recognizer off, and timeScale goes back to 1
            // because EndOfLevel leaves it at 0.
            Recognizer("off");
            PlayerPrefs.SetInt("score", 0);
            Time.timeScale = 1f;
            ui = UI.GlobalUI();
        }
        else
        {
            ui = UI.GlobalUI();
            ui.PopMenu();
        }
    }

    public virtual IEnumerator EndOfLevel(int whichLevel)
    {
        // The one-second wait runs on scaled time, which still flows because time is frozen only
        // after it.
        yield return new WaitForSeconds(1f);
        if (PlayerPrefs.GetInt("max_level_completed") < whichLevel)
            PlayerPrefs.SetInt("max_level_completed", whichLevel);
        // The key is per level, for example level_3_highscore for level 3, and it defaults to 0,
        // so any positive score on a first clear is stored.
        if (PlayerPrefs.GetInt("level_" + whichLevel + "_highscore", 0) < PlayerPrefs.GetInt("score"))
            PlayerPrefs.SetInt("level_" + whichLevel + "_highscore",
                PlayerPrefs.GetInt("score"));
        // Freezing time pauses play behind the debrief menu until a level with a player camera
        // loads and resets it.
        Time.timeScale = 0f;
        UI ui = UI.GlobalUI();
        ui.StartCoroutine_Auto(ui.LoadMenu("debrief", false));
    }

    public virtual void ExitLevel()
    {
        UI ui = UI.GlobalUI();
        ui.PopMenus(2);
    }

    public virtual void Recognizer(string setting)
    {
        if (recognizer && player_camera)
        {
            Debug.Log("Recognizer [" + setting + "] " + Time.timeSinceLevelLoad);
            // Any setting other than "on" turns the recognizer off and the camera on, while "on"
            // does something only when usingARRecognizer is set.
            if (setting == "on")
            {
                if (usingARRecognizer)
                {
                    recognizer.SetActiveRecursively(true);
                    player_camera.SetActiveRecursively(false);
                }
            }
            else
            {
                recognizer.SetActiveRecursively(false);
                player_camera.SetActiveRecursively(true);
            }
        }
        else
        {
            Debug.Log("Error -- missing recognizer or player_camera " + Time.timeSinceLevelLoad);
        }
    }

    public virtual void UpdateGun()
    {
        Debug.Log("GUN UPDATED");
        Recognizer("off");
        player = GameObject.Find("player");
        player.SendMessage("UpdateGun", null, SendMessageOptions.DontRequireReceiver);
    }
}
