/*
 * Completes once the given number of seconds of frame time has passed, and reports itself as not
 * loggable.
 */
using SynoNix;
using UnityEngine;

public class WaitRoutine : Routine
{
    private readonly float waitTime;
    private float timer;

    public WaitRoutine(float wait_time)
    {
        waitTime = timer = wait_time;
    }

    public override bool CanBeLogged
    {
        get
        {
            return false;
        }
    }

    public override void Update()
    {
        // A zero or negative wait completes on the first Update. ToString still shows the original
        // waitTime, because only timer counts down.
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            CallOnCompleted(true);
        }
    }

    public override string ToString()
    {
        return "WaitRoutine : " + waitTime.ToString();
    }
}
