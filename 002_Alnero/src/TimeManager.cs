/*
 * Gives an approximate Unix time in seconds. It captures the local clock once, on the first
 * GetTime after start or after Reset, and adds the Time.time elapsed since then. GetTimeFraction
 * returns just the fractional second of that elapsed time, so 12.7 s gives 0.7.
 */
using UnityEngine;


public static class TimeManager
{
    private static double m_UnixTime = 0;
    private static float m_InitialisedUnityTime;
    private static bool m_bInitialised;

    public static double GetTime()
    {
        if (!m_bInitialised)
        {
            Init();
        }

        double UnixTime = m_UnixTime;

        double TimeSince = Time.time - m_InitialisedUnityTime;

        UnixTime += TimeSince;

        return UnixTime;
    }

    public static void Reset()
    {
        m_bInitialised = false;
    }

    public static float GetTimeFraction()
    { 
        float TimeSince = Time.time - m_InitialisedUnityTime;

        TimeSince = TimeSince % 1.0f;

        return TimeSince;
    }

    private static void Init()
    {
        System.DateTime EpochTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        m_UnixTime = (System.DateTime.Now - EpochTime).TotalSeconds;
        m_InitialisedUnityTime = Time.time;
        m_bInitialised = true;
    }
} 
