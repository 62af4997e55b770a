/*
 * Static haptic presets: four single pulses of decreasing length, and Notify, which plays a fixed
 * pattern.
 */
using UnityEngine;

public class NoodleVibrate {

	public static void VeryStrong ()
	{
		Vibration.Vibrate (16);
	}

	public static void Strong ()
	{
		Vibration.Vibrate (12);
	}

	public static void Mid ()
	{
		Vibration.Vibrate (8);
	}

	public static void Weak ()
	{
		Vibration.Vibrate (4);
	}

	public static void Notify ()
	{
		Vibration.Vibrate (new long[]{0, 10, 150, 10}, -1);
	}
}
