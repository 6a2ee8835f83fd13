using UnityEngine;

public class TextTimer : MonoBehaviour {
    //-----------------------------------------------
    // Setup Functions
    //-----------------------------------------------
    public SpriteText TextDisplay;
    public TimerType type = TimerType.CountDown;
    public DisplayType display = DisplayType.Seconds;
    public int TimerLengthInSeconds = 0;
    public bool StartOnLevelLoad = false;
    public GameObject ScriptWithMethodToInvoke;
    public string MethodToInvoke;
    public float Delay;
	public float LB_time;

	
    //-----------------------------------------------
    // Privates
    //-----------------------------------------------
    private float startTime;
    private int Minutes = 0;
    private float currentTime = 0;
    private string displayTime;
    private bool TimerActive = false;
	
	// Use this for initialization
	void Start () {
		DisplayProperTime();
		if(StartOnLevelLoad) BeginTimer();
	}
	
    //-----------------------------------------------
    // Timer Setup and Activation Functions
    //-----------------------------------------------
    public void BeginTimer()
    {
        TimerActive = true; // Activate Timer
        Minutes = 0; // Reset Minutes
        startTime = Time.time; // Get the start time
        // Count-up always restarts from zero, discarding any length set in the inspector.
        if (type == TimerType.CountUp) TimerLengthInSeconds = 0;
    }

    public void DisplayProperTime()
    {
        // Shows the starting value before the timer runs.
        switch (type)
        {
            case TimerType.CountUp: // countup Timer Starts @ 0
                currentTime = 0;
                break;
            case TimerType.CountDown: // Countdown Timer starts @TimerLength
                currentTime = TimerLengthInSeconds;
                break;
        }
        Minutes = (int)(currentTime / 60);
        switch (display)
        {
            case DisplayType.Seconds: // Seconds Display
                displayTime = string.Format("{0:00}", currentTime);
                break;
            case DisplayType.Tenths: // Tenths Display
                displayTime = string.Format("{0:00.0}", currentTime);
                break;
            case DisplayType.Hundreths: // Hundreths Display
                displayTime = string.Format("{0:00.00}", currentTime);
                break;
            case DisplayType.MinutesWithSeconds: // Minutes with Seconds Display
                // Keeps only the seconds part; for 125 seconds with Minutes 2 the text is 2:05.
                currentTime = currentTime % 60; // Shows current time as a 60 second period
                displayTime = string.Format("{0}:{1:00}", Minutes, currentTime);
                break;
            case DisplayType.MinutesWithTenths: // Minutes with Tenths Display
                currentTime = currentTime % 60; // Shows current time as a 60 second perios
                displayTime = string.Format("{0}:{1:00.0}", Minutes, currentTime);
                break;
            case DisplayType.MinutesWithHundreths: // Minutes with Hundreths Display
                currentTime = currentTime % 60; // Shows current time as a 60 second period
                displayTime = string.Format("{0}:{1:00.00}", Minutes, currentTime);
                break;
        }
        TextDisplay.Text = displayTime;
    }
	
    //-----------------------------------------------
    // Core Functions
    //-----------------------------------------------
    void FixedUpdate() // Update is called once per frame
    {
        if (!TimerActive) return; // Everything after this happens only if the Timer is active
        // Time.time is scaled time, so pausing with a time scale of 0 also stops this timer.
        float newTime = Time.time - startTime; // Gets the new time checked against the start time

        switch (type)
        {
            case TimerType.CountUp: // Setting up for Countup Timer
                currentTime = TimerLengthInSeconds + newTime; // Add time since start to timer length
                Minutes = (int)((newTime + TimerLengthInSeconds) / 60); // Minutes based on elapsed time variable
                break;
            case TimerType.CountDown: // Setting up for CountDown Timer
                currentTime = TimerLengthInSeconds - newTime; // Subtract elapsed time from timer length
                LB_time = TimerLengthInSeconds - newTime; // Subtract elapsed time from timer length
			
                // The cast truncates toward zero, so between 0 and -60 seconds Minutes is still 0.
                Minutes = (int)(currentTime / 60); // Minutes based on current time variable
                // Stops further updates, but this tick still formats and shows the current value,
                // which may be slightly below zero.
                if (currentTime <= 0) TimerOff(); 
                break;
        }
        switch (display)
        {
            case DisplayType.Seconds: // Seconds Display
                displayTime = string.Format("{0:00}", currentTime);
                break;
            case DisplayType.Tenths: // Tenths Display
                displayTime = string.Format("{0:00.0}", currentTime);
                break;
            case DisplayType.Hundreths: // Hundreths Display
                displayTime = string.Format("{0:00.00}", currentTime);
                break;
            case DisplayType.MinutesWithSeconds: // Minutes with Seconds Display
                currentTime = currentTime % 60; // Shows current time as a 60 second perios
                displayTime = string.Format("{0}:{1:00}", Minutes, currentTime);
                break;
            case DisplayType.MinutesWithTenths: // Minutes with Tenths Display
                currentTime = currentTime % 60; // Shows current time as a 60 second period
                displayTime = string.Format("{0}:{1:00.0}", Minutes, currentTime);
                break;
            case DisplayType.MinutesWithHundreths: // Minutes with Hundreths Display
                currentTime = currentTime % 60; // Shows current time as a 60 second period
                displayTime = string.Format("{0}:{1:00.00}", Minutes, currentTime);
                break;
        }
        TextDisplay.Text = displayTime; // Display the time on the HUD
    }
	
    //-----------------------------------------------
    // Timer Functions
    //-----------------------------------------------
    public void StopTimer() // If the Timer needs to be stopped -- use this function
    {
        TimerActive = false; 
    }
    public void TimerOff() // When the Timer reaches 0 -- this function calls a function in a specified script
    {
        TimerActive = false;
        // Runs after Delay seconds of scaled time; ScriptWithMethodToInvoke and MethodToInvoke
        // must be set, or UserMethod fails when called.
        Invoke("UserMethod", Delay);
    }
    public void UserMethod() // User defined method, to be invoked -- call a function from a different script
    {
        ScriptWithMethodToInvoke.SendMessage(MethodToInvoke); // Call a function from a different script
    }
}
