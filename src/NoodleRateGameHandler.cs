/*
 * Asks for a store review through the Android plugin, but only after other code sets shouldShow.
 */
using Prime31;

public class NoodleRateGameHandler
{
	public static bool shouldShow = false;
	
	public static void show ()
	{
		if (shouldShow) {
			EtceteraAndroid.askForReviewNow ("Please Rate", "Really Bad Chess", false);
		}
	}
}
