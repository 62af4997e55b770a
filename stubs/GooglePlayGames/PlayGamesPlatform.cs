// Stand-in for the Google Play Games plug-in: signs in a local player and keeps scores and achievement progress in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		private bool signedIn;
		private string defaultLeaderboard;
		private Dictionary<string, long> scores = new Dictionary<string, long> ();
		private Dictionary<string, double> progress = new Dictionary<string, double> ();

		private PlayGamesPlatform () {
			EngineLoop.resetting += () => {
				signedIn = false;
				scores.Clear ();
				progress.Clear ();
			};
		}

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) {
			Instance = new PlayGamesPlatform ();
		}

		public static PlayGamesPlatform Activate () {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return this; }
		}

		public bool authenticated {
			get { return signedIn; }
		}

		public void Authenticate (Action<bool> callback) {
			EngineLoop.Post (() => {
				signedIn = true;
				Debug.Log ("[Play Games] signed in as " + GetUserDisplayName ());
				callback (true);
			});
		}

		public void SignOut () {
			signedIn = false;
			Debug.Log ("[Play Games] signed out");
		}

		public string GetUserDisplayName () {
			return signedIn ? Environment.UserName : string.Empty;
		}

		public string GetUserId () {
			return signedIn ? "local:" + Environment.UserName : string.Empty;
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			if (signedIn) {
				long best;
				scores [board] = scores.TryGetValue (board, out best) ? Math.Max (best, score) : score;
				Debug.Log ("[Play Games] score " + score + " reported to " + board);
			}
			bool success = signedIn;
			EngineLoop.Post (() => callback (success));
		}

		public void ReportProgress (string achievementID, double value, Action<bool> callback) {
			if (signedIn) {
				double done;
				progress [achievementID] = progress.TryGetValue (achievementID, out done) ? Math.Max (done, value) : value;
				Debug.Log ("[Play Games] achievement " + achievementID + " at " + value + "%");
			}
			bool success = signedIn;
			EngineLoop.Post (() => callback (success));
		}

		public void LoadAchievements (Action<IAchievement[]> callback) {
			IAchievement[] achievements = signedIn ? progress.Select (p => (IAchievement)new Achievement (p.Key, p.Value >= 100)).ToArray () : new IAchievement[0];
			EngineLoop.Post (() => callback (achievements));
		}

		// null shows every leaderboard.
		public void SetDefaultLeaderboardForUI (string leaderboardId) {
			defaultLeaderboard = leaderboardId;
		}

		public void ShowLeaderboardUI () {
			if (!signedIn) {
				Debug.Log ("[Play Games] leaderboards need a signed-in player");
				return;
			}
			int shown = 0;
			foreach (KeyValuePair<string, long> board in scores) {
				if (defaultLeaderboard == null || defaultLeaderboard == board.Key) {
					Debug.Log ("[Play Games] leaderboard " + board.Key + ": " + GetUserDisplayName () + " " + board.Value);
					shown++;
				}
			}
			if (shown == 0) {
				Debug.Log ("[Play Games] leaderboards: no scores yet");
			}
		}

		private class Achievement : IAchievement {
			public string id { get; private set; }
			public bool completed { get; private set; }

			public Achievement (string id, bool completed) {
				this.id = id;
				this.completed = completed;
			}
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build () {
				return new PlayGamesClientConfiguration ();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Events {
	// Only the namespace is used.
	internal class Namespace {
	}
}
