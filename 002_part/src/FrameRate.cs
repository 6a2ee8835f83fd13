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
        timeleft -= Time.deltaTime;
        // Sums per-frame rates scaled by timeScale, so 60 fps at timeScale 0.5 reads 30.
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
