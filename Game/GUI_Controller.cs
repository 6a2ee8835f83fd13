/*
 * Drives the in-game HUD and level flow. Start resets the shared point total, shows the HUD panel,
 * plays the Ready and Go animations about 0.2s and 1.0s in, then starts the timer. The pause,
 * death, finish and out-of-time handlers stop play by setting Time.timeScale to 0 and bringing in
 * a panel. The gun-select handlers resume play and return to the HUD. Replay and Exit both go
 * through the LoadingScreen scene, passing the real target in GlobalVariables.levelToLoad.
 */
using System;
using UnityEngine;

[Serializable]
public class GUI_Controller : MonoBehaviour
{
    public UIPanelManager PanelManager;
    public SpriteText Text_Points;
    public GameObject Ready_obj;
    public GameObject Go_obj;
    public GameObject AreaComplete_obj;
    public SpriteText Text_AreaComplete;
    public TextTimer Timer;
    public SpriteText Text_FinishTime;
    public GameObject SoundController;
    public GameObject Sound_SoundTrack;
    public GameObject Sound_Victory;
    public Renderer HitFlashObj;
    private GameObject Gun;
    private GameObject GameCenter;
    [NonSerialized]
    public static int LevelPoints;
    public virtual System.Collections.IEnumerator Start()
    {
        Gun = GameObject.Find("Gun");
        HitFlashObj.enabled = false;
        LevelPoints = 0;
        UpdatePoints(0);
        GameCenter = GameObject.Find("GameCenter");
        // Restores normal speed, since Death, FinishLevel, TimerUp and PauseGame leave timeScale
        // at 0 when a level is replayed or left.
        Time.timeScale = 1f;
        Invoke("HUD", 0);
        // WaitForSeconds runs on scaled time, so this countdown would stall if timeScale were
        // still 0.
        yield return new WaitForSeconds(0.2f);
        Ready_obj.animation.Play();
        yield return new WaitForSeconds(0.8f);
        Go_obj.animation.Play();
        Timer.BeginTimer();
    }

    public virtual void PauseGame()
    {
        Time.timeScale = 0;
        Sound_SoundTrack.audio.Pause();
    }

    public virtual void UnPauseGame()
    {
        Time.timeScale = 1f;
        Sound_SoundTrack.audio.Play();
    }

    public virtual void Replay()
    {
        GlobalVariables.levelToLoad = Application.loadedLevelName;
        Application.LoadLevel("LoadingScreen");
    }

    public virtual void Exit()
    {
        GlobalVariables.levelToLoad = "TitleScreen";
        Application.LoadLevel("LoadingScreen");
    }

    /// <summary>
    /// Only turns the flash on at 30% alpha; nothing in this class hides it again.
    /// </summary>
    public virtual void HitFlash()
    {
        HitFlashObj.enabled = true;
        Color color = HitFlashObj.material.color;
        color.a = 0.3f;
        HitFlashObj.material.color = color;
    }

    public virtual void Death()
    {
        Time.timeScale = 0;
        PanelManager.BringIn("Panel_Death");
        Sound_SoundTrack.audio.Stop();
    }

    public virtual void FinishLevel()
    {
        Time.timeScale = 0;
        // Copies the timer's displayed text, so the finish panel shows the same time the HUD
        // showed.
        Text_FinishTime.Text = ((SpriteText)Timer.gameObject.GetComponent(typeof(SpriteText))).Text;
        PanelManager.BringIn("Panel_LevelFinish");
        Sound_Victory.audio.Play();
        Sound_SoundTrack.audio.Stop();
        Debug.Log("Time finished: " + Timer.LB_time);
        // Posts a leaderboard time only when it is positive and only in scenes Area1, Area2 or
        // Area3; any other scene posts nothing.
        if (Timer.LB_time > 0)
        {
            if (Application.loadedLevelName == "Area1") GameCenter.SendMessage("GC_PostLeaderboard_Farm", Timer.LB_time);
            if (Application.loadedLevelName == "Area2") GameCenter.SendMessage("GC_PostLeaderboard_Town", Timer.LB_time);
            if (Application.loadedLevelName == "Area3") GameCenter.SendMessage("GC_PostLeaderboard_Base", Timer.LB_time);
        }
    }

    public virtual void TimerUp()
    {
        Time.timeScale = 0;
        PanelManager.BringIn("Panel_OutOfTime");
    }

    public virtual void AreaComplete(int number)
    {
        Text_AreaComplete.Text = "Area " + number + " Complete!";
        AreaComplete_obj.animation.Play();
        Sound_Victory.audio.Play();
    }

    public virtual void Health()
    {
        Sound_Victory.audio.Play();
    }

    public virtual void UpdatePoints(int amount)
    {
        LevelPoints += amount;
        // Concatenating with "" turns the int into text, so a total of 40 plus an amount of 10
        // shows "50".
        Text_Points.Text = "" + LevelPoints;
    }

    public virtual void HUD()
    {
        print("HUD");
        PanelManager.BringIn("Panel_HUD");
    }

    /// <summary>
    /// Each SelectGunN sends its own message name to the Gun object found in Start, so Start must
    /// have run before any of them is called.
    /// </summary>
    public virtual void SelectGun1()
    {
        Gun.SendMessage("SelectGun1");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun2()
    {
        Gun.SendMessage("SelectGun2");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun3()
    {
        Gun.SendMessage("SelectGun3");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun4()
    {
        Gun.SendMessage("SelectGun4");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun5()
    {
        Gun.SendMessage("SelectGun5");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun6()
    {
        Gun.SendMessage("SelectGun6");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun7()
    {
        Gun.SendMessage("SelectGun7");
        UnPauseGame();
        HUD();
    }

    public virtual void SelectGun8()
    {
        Gun.SendMessage("SelectGun8");
        UnPauseGame();
        HUD();
    }
}
