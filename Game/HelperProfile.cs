/*
 * Shows a saved profile's name on its button and, when picked, asks RunTime_Scripts to start or
 * continue that profile.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperProfile : MonoBehaviour
{
    public SpriteText ProfileName;
    public int ProfileNumber;
    private GameObject RunTimeScripts;
    public virtual void Start()
    {
        RunTimeScripts = GameObject.Find("RunTime_Scripts");
    }

    public virtual void OnEnable()
    {
        ProfileName.Text = PlayerPrefs.GetString("PlayerName_" + ProfileNumber);
    }

    public virtual void ProfileSelected()
    {
        // A PlayerContinue_ value of 0, including a key that was never saved, counts as a new
        // profile.
        if (PlayerPrefs.GetInt("PlayerContinue_" + ProfileNumber) == 0) RunTimeScripts.SendMessage("NewProfile", ProfileNumber); else RunTimeScripts.SendMessage("ContinueProfile", ProfileNumber);
    }
}
