/*
 * Sets Screen.sleepTimeout to never sleep, or back to the system setting.
 */
using UnityEngine;

public static class ScreenLock
{
	public static void StayAwake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static void AllowSleep()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
}
