// Stand-in for the publisher's news client: prints what it would show.
using System;
using UnityEngine;

public static class NoodleNewsClient {
	public static void StartSession (string store) {
		Debug.Log ("[News] session started for the " + store + " store");
	}

	public static void ShowCreative () {
		Debug.Log ("[News] creative shown");
	}

	public static void ShowMoreGames () {
		Debug.Log ("[News] more games shown");
	}

	// Made once and kept.
	public static string GetSupportIdentifier () {
		string id = PlayerPrefs.GetString ("NoodleNewsClient.supportId");
		if (id == string.Empty) {
			id = Guid.NewGuid ().ToString ("N").Substring (0, 8).ToUpper ();
			PlayerPrefs.SetString ("NoodleNewsClient.supportId", id);
		}
		return id;
	}
}
