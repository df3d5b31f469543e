// Stand-in for the Vibration plugin (the device's vibrator): logs what the device would do.
using UnityEngine;

public static class Vibration
{
	public static void Vibrate (long milliseconds)
	{
		Debug.Log ("Vibration: vibrate " + milliseconds + " ms");
	}

	public static void Vibrate (long[] pattern, int repeat)
	{
		Debug.Log ("Vibration: vibrate pattern " + string.Join (",", pattern) + " ms, repeat from " + repeat);
	}

	public static void Cancel ()
	{
		Debug.Log ("Vibration: cancel");
	}
}
