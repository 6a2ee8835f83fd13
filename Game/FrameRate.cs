using UnityEngine;

[System.Serializable]
public class FrameRate : MonoBehaviour
{
    public SpriteText Display;
    public float updateInterval = 0.5f;
    private float accum;
    private int frames;
    private float timeleft;

    public virtual void Start()
    {
        timeleft = updateInterval;
    }

    public virtual void Update()
    {
        // A paused frame has no time to divide by, so it is left out.
        if (Time.deltaTime == 0f) return;
        timeleft -= Time.deltaTime;
        // timeScale over the scaled deltaTime is the real rate, whatever the time scale.
        accum += Time.timeScale / Time.deltaTime;
        frames++;
        // Shows the mean once the interval runs out.
        if (!(timeleft > 0f)) {
            Display.Text = string.Empty + (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }
}
