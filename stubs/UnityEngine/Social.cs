// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface IAchievement {
		string id { get; }
		bool completed { get; }
	}

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void LoadAchievements (Action<IAchievement[]> callback);
	}
}

namespace UnityEngine {
	public static class Social {
		/// <summary>
		/// Unity's default platform in the editor and standalone builds is a local one that signs
		/// the user in and accepts reports; this stub starts with one that never authenticates and
		/// answers every call with false or an empty array.
		/// </summary>
		public static ISocialPlatform Active { get; set; } = new NoPlatform ();

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Active.ReportScore (score, board, callback);
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress (achievementID, progress, callback);
		}

		public static void LoadAchievements (Action<IAchievement[]> callback) {
			Active.LoadAchievements (callback);
		}

		// Until a platform activates: nobody is signed in and every call answers false.
		private class NoPlatform : ISocialPlatform, ILocalUser {
			public ILocalUser localUser {
				get { return this; }
			}

			public bool authenticated {
				get { return false; }
			}

			public void Authenticate (Action<bool> callback) {
				EngineLoop.Post (() => callback (false));
			}

			public void ReportScore (long score, string board, Action<bool> callback) {
				EngineLoop.Post (() => callback (false));
			}

			public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
				EngineLoop.Post (() => callback (false));
			}

			public void LoadAchievements (Action<IAchievement[]> callback) {
				EngineLoop.Post (() => callback (new IAchievement[0]));
			}
		}
	}
}
