using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The local highscore lists, a group of boards a family: merges in cloud scores, and sends the
/// player's scores that have not reached the cloud yet.
/// </summary>
public class LocalHighscoreListManager : ScoreValidatorClass {
	public static int NUM_FRIENDS_TO_LOAD = 100;
	public static string SCORE_PLATFORM_FOR_SYNC = "ALL";
	public static string CURRENT_LOCAL_USER = "CURRENT_LOCAL_USER";

	public static string serviceName = string.Empty;
	public static string serviceAlias = string.Empty;
	public static string servicePlatform = string.Empty;
	public static bool verbose = false;
	public static bool loggedIntoService = false;
	public static FriendsList Friends_List = new FriendsList();

	public LeaderboardsManager cloudLeaderboardsManager;

	private Dictionary<string, LocalHighscoreListGroup> groups = new Dictionary<string, LocalHighscoreListGroup>();

	void Awake(){
		// The modes' saved boards are loaded up front, so their unsent scores can be re-submitted.
		foreach(string family in new string[]{NoodleGPGSHandler.RANKED_NAME, NoodleGPGSHandler.FREEPLAY_NAME, NoodleGPGSHandler.VERSUS_NAME, NoodleGPGSHandler.WEEKLY_NAME, NoodleGPGSHandler.DAILY_NAME}){
			getGroup(family);
		}
	}

	public static void AddNameToFriendsList(string alias, string displayName){
		Friends_List.add(alias, displayName);
	}

	public static void SetServiceInfo(string name, string alias, string platform){
		serviceName = name;
		serviceAlias = alias;
		servicePlatform = platform;
	}

	LocalHighscoreListGroup getGroup(string family){
		LocalHighscoreListGroup group;
		if(!groups.TryGetValue(family, out group)){
			group = LocalHighscoreListGroup.loadGroup(family);
			groups.Add(family, group);
		}
		return group;
	}

	public LocalHighscoreList getScores(string family, string seed){
		return getGroup(family).getList(seed, false);
	}

	/// <summary>
	/// Keeps each name's best score, best first; the player's new best is not posted yet.
	/// </summary>
	public void submitScore(int score, string name, string family, string seed, string provider){
		LocalHighscoreList list = getGroup(family).getList(seed, true);
		LocalHighscore entry = list.scores.Find(s => s.name == name);
		if(entry != null && entry.score >= score){
			return;
		}
		if(entry == null){
			entry = new LocalHighscore(score, name, provider);
		}else{
			list.scores.Remove(entry);
			entry.score = score;
			entry.platform = provider;
		}
		entry.posted = name != CURRENT_LOCAL_USER;
		int rank = list.scores.FindIndex(s => s.score < score);
		list.scores.Insert(rank < 0 ? list.scores.Count : rank, entry);
	}

	public void checkForScoresToReSubmit(){
		if(!loggedIntoService || !cloudLeaderboardsManager.loggedIn()){
			return;
		}
		foreach(LocalHighscoreListGroup group in groups.Values){
			foreach(LocalHighscoreList list in group.lists){
				foreach(LocalHighscore s in list.scores){
					if(s.name == CURRENT_LOCAL_USER && !s.posted){
						cloudLeaderboardsManager.SubmitScore(list.seed, group.family, serviceAlias, serviceName, servicePlatform, s.score);
					}
				}
			}
		}
	}

	public override void scoreSuccessfullySubmitted(ScoreValidationObject scoreObject){
		LocalHighscoreListGroup group = getGroup(scoreObject.leaderboard_family);
		LocalHighscoreList list = group.getList(scoreObject.leaderboard_id, false);
		// A score of a board that isn't kept here, such as the LeaderboardsManager's own test board.
		if(list == null){
			return;
		}
		foreach(LocalHighscore s in list.scores){
			if(s.name == CURRENT_LOCAL_USER && s.score == scoreObject.score){
				s.posted = true;
			}
		}
		group.saveGroup();
	}
}
