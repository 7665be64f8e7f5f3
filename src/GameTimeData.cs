/*
 * Runs two one-second countdowns on real time: a bead recharge timer that adds a bead every five
 * minutes while BeadCount is below 20, and an ads cooldown that counts down to zero. Each
 * countdown lives in a coroutine started on demand and is read through its getter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameTimeData : MonoSingleton<GameTimeData>
{
    private bool isStartBeadChargeTimer = false;

    
    
    private Coroutine coroutine = null;
    private Coroutine adscooltimecoroutine = null;

    private TimeSpan timespan = TimeSpan.Zero;
    private TimeSpan adscooltimespan = TimeSpan.Zero;


    /// <summary>
    /// Calls while the timer is running are ignored; timespan is seeded from
    /// GlobalManager.BeadUpdateTime only when isfirst is true, otherwise counting resumes from the
    /// value left by BeadTimerStop.
    /// </summary>
    public void BeadTimerStart(bool isfirst = false)
    {
        if (!isStartBeadChargeTimer)
        {
            if (isfirst)
            {
                timespan = (GlobalManager.BeadUpdateTime - DateTime.Now);
            }

            isStartBeadChargeTimer = true;
            coroutine = StartCoroutine(CoBeadTimer());
        }
    }

    /// <summary>
    /// Stopping keeps timespan as it is, so a later non-first start continues the same countdown.
    /// </summary>
    public void BeadTimerStop()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
			isStartBeadChargeTimer = false;
		}

	}

    private IEnumerator CoBeadTimer()
    {
        while (true)
        {

            // Trace: from 2 seconds the ticks give 1, then 0, at which point one bead is added and
            // the timer resets to 5 minutes; a negative seed also adds just one bead on the first
            // tick. At 20 or more beads the timer is held at 5 minutes.
            if (GlobalManager.BeadCount < 20)
            {
                if (timespan > System.TimeSpan.Zero)
                {
                    timespan -= System.TimeSpan.FromSeconds(1);
                }

                if (timespan <= System.TimeSpan.Zero)
                {
                    timespan = System.TimeSpan.FromMinutes(5);
                    GlobalManager.BeadCount++;
                }
            }
            else
            {
                timespan = System.TimeSpan.FromMinutes(5);
            }
       
            // WaitForSecondsRealtime keeps the countdown ticking even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1.0f);
        }
    }

    public TimeSpan GetBeadTimer()
    {
        return timespan;
    }
    //Ads쿨타임

    public void StartAdsCoolTime()
    {
        // The cooldown is updated only when adsTimer is still in the future; otherwise the
        // remaining value is left unchanged.
        if (GlobalManager.adsTimer > DateTime.Now)
        {
            adscooltimespan = GlobalManager.adsTimer - DateTime.Now;
        }

        // The coroutine is started once and never stopped, so later calls only change the
        // remaining time it counts down.
        if(adscooltimecoroutine == null)
        {
            adscooltimecoroutine = StartCoroutine(CoAdsCoolTime());
        }
    }


    private IEnumerator CoAdsCoolTime()
    {
        while (true)
        {
            if (adscooltimespan > System.TimeSpan.Zero)
            {
                adscooltimespan -= System.TimeSpan.FromSeconds(1);
            }

            if (adscooltimespan <= System.TimeSpan.Zero)
            {
                adscooltimespan = System.TimeSpan.Zero;
            }
            yield return new WaitForSecondsRealtime(1.0f);
        }
    }

    public TimeSpan GetAdsCoolTime()
    {
        return adscooltimespan;
    }
}
