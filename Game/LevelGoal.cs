/*
 * Ends the level when something enters the trigger. It looks up the object named UI, waits until
 * finalBoss is gone, and then sends it EndOfLevel with this goal's level number.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LevelGoal : MonoBehaviour
{
    public int levelCompleted = 1;
    public Transform finalBoss;
    private GameObject gameManager;
    private bool triggered;

    public virtual void OnTriggerEnter()
    {
        gameManager = GameObject.Find("UI");
        if (gameManager) StartCoroutine_Auto(TriggerEnd());
    }

    public virtual IEnumerator TriggerEnd()
    {
        if (!triggered)
        {
            // The flag stops repeated trigger entries from running the end sequence a second time.
            triggered = true;
            // Checks every quarter second until the boss object is destroyed; if no boss is
            // assigned, the level ends at once.
            while (finalBoss)
                yield return new WaitForSeconds(0.25f);
            gameManager.SendMessage("EndOfLevel", levelCompleted);
        }
    }
}
