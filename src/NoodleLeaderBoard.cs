using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using System.Collections.Generic;
using System;

/// <summary>
/// Maps the game's short leaderboard names to platform leaderboard IDs and reports scores through
/// Unity's Social API. The table is built on the first ReportScore call and reused afterwards. A
/// board name missing from the table makes the dictionary lookup throw KeyNotFoundException, and
/// the success flag of each report is ignored.
/// </summary>
public class NoodleLeaderBoard
{
	private static Dictionary<string, string> names = null;
	private static Action<bool> mv = null;
	
	private static void init ()
	{
		names = new Dictionary<string, string> ();
		names.Add ("RankedModeHighscore",  "LEADERBOARD_ID_RANKED_MODE_HIGHSCORE");
		names.Add ("dailyMostWins",        "LEADERBOARD_ID_DAILY_MOST_WINS");
		names.Add ("weeklyMostWins",       "LEADERBOARD_ID_WEEKLY_MOST_WINS");
		names.Add ("dailyWinStreak",       "LEADERBOARD_ID_DAILY_WIN_STREAK");
		names.Add ("weeklyWinStreak",      "LEADERBOARD_ID_WEEKLY_WIN_STREAK");
		names.Add ("dailyProWinStreak",    "LEADERBOARD_ID_DAILY_PRO_WIN_STREAK");
		names.Add ("weeklyProWinStreak",   "LEADERBOARD_ID_WEEKLY_PRO_WIN_STREAK");
		names.Add ("AchievementsAchieved", "LEADERBOARD_ID_ACHIEVEMENTS_ACHIEVED");
		names.Add ("dailyProMostWins",     "LEADERBOARD_ID_DAILY_PRO_MOST_WINS");
		names.Add ("weeklyProMostWins",    "LEADERBOARD_ID_WEEKLY_PRO_MOST_WINS");
	}

	public static void ReportScore (long score, string board)
	{
		// A null table means init has not run yet; after the first call this check is skipped.
		if (NoodleLeaderBoard.names == null) {
			init ();
		}
		Social.ReportScore (score, names [board], (bool success) => {
		});
	}
}
