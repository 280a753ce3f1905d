/*
 * Counts up seconds of frame time on each Tick until Reset sets it back to zero.
 */
using UnityEngine;

public class ElapsedTime
{
    public float Elapsed { get; protected set; }

    public ElapsedTime()
    {
        Elapsed = 0;
    }

    public virtual void Reset()
    {
        Elapsed = 0;
    }

    public virtual void Tick()
    {
        Elapsed += Time.deltaTime;
    }
}
