/*
 * Counts a window down from its full length to zero using frame time. The clamp stops the count at
 * exactly 0, which is the value IsElapsed checks for. With a 0.2 s window at 60 fps it elapses
 * after about 12 ticks.
 */
using UnityEngine;

public class ElapsedTimeFrame : ElapsedTime
{
    private readonly float elapsedWindow;

    public ElapsedTimeFrame(float window = 0.5f)
    {
        elapsedWindow = window;
        // Starts full, so a new timer is not elapsed until it has been ticked down.
        Reset();
    }

    public bool IsElapsed()
    {
        return Elapsed == 0;
    }

    public override void Reset()
    {
        Elapsed = elapsedWindow;
    }

    public override void Tick()
    {
        if (Elapsed <= 0)
        {
            // Nothing to do
            return;
        }

        Elapsed -= Time.deltaTime;
        Elapsed = Mathf.Clamp(Elapsed, 0, elapsedWindow);
    }
}
