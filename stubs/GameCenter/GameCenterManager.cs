// Stand-in for the iOS Game Center plug-in: this build is Android, so no player and no friends.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterManager {
	public static event Action OnGameCenterViewDismissed;
	public static List<string> FriendsList = new List<string> ();

	public static GK_Player GetPlayerById (string id) {
		return null;
	}

	public static void RetrieveFriends () {
		Debug.Log ("[Game Center] not on Android");
	}
}

public class GK_Player {
	public string Alias;
	public string DisplayName;
}

public class GK_LeaderboardResult {
}

namespace SA.Common.Models {
	public class Error {
		public string Message;
	}

	public class Result {
		public bool IsSucceeded;
		public Error Error;
	}
}
