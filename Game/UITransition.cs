/// <summary>
/// Computes a timed slide-and-fade between old and new controls: the constructor records the start
/// time, and each Update call recomputes both sets' offsets and alpha colours from elapsed time.
/// New controls move from initialOffset to zero while old ones move from zero to its negation, both
/// on an ease-out curve.
/// </summary>
[System.Serializable]
public class UITransition
{
    private float timeStarted;
    public float duration;
    public UnityEngine.Vector2 initialOffset;

    // "from" alpha, "to" alpha is always 1
    public float initalAlpha;

    public bool removeOldControlsWhenDone;

    // calculated during transition 
    public UnityEngine.Vector2 newOffset;
    public UnityEngine.Color newAlpha;
    public UnityEngine.Vector2 oldOffset;
    public UnityEngine.Color oldAlpha;

    public UITransition(float dur, UnityEngine.Vector2 offset, float alpha, bool adding)
    {
        // Real time, so the transition ignores Time.timeScale.
        timeStarted = UnityEngine.Time.realtimeSinceStartup;
        duration = dur;
        initialOffset = offset;
        initalAlpha = alpha;
        removeOldControlsWhenDone = !adding;
    }

    public virtual void Update()
    {
        float ix = UnityEngine.Time.realtimeSinceStartup - timeStarted;
        if (!(ix >= duration))
        {
            float cx = ix / duration;
            // At a quarter of duration dx is 0.5625, placing new controls at 0.5625 of
            // initialOffset.
            float dx = (1 - cx) * (1 - cx);
            float ex = 1 - dx;
            newOffset = dx * initialOffset;
            newAlpha = new UnityEngine.Color(1, 1, 1, initalAlpha * dx + ex);
            oldOffset = new UnityEngine.Vector2(0, 0) - ex * initialOffset;
            oldAlpha = new UnityEngine.Color(1, 1, 1, dx + initalAlpha * ex);
        }
        else
        {
            newOffset = new UnityEngine.Vector2(0, 0);
            newAlpha = new UnityEngine.Color(1, 1, 1, 1);
            oldOffset = new UnityEngine.Vector2(0, 0) - initialOffset;
            oldAlpha = new UnityEngine.Color(1, 1, 1, 0);
        }
    }
}
