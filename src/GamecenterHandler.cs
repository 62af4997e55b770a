/*
 * Fetches leaderboard pages from the cloud leaderboard manager or from the local high score store
 * and turns them into newline-separated name and score strings. Each result is queued as a
 * ReturnData tagged with family+seed+page. Update waits until waitTime has passed, shows only the
 * entry whose id matches lastRequestedBoard, then empties the queue. The class also keeps the
 * sign-in flag, which is true if either its own flag or Google Play authentication is set. On
 * sign-in changes and on app resume it asks the local store to resubmit pending scores, and it
 * reports stored streak and achievement totals to named boards. The static instance is assigned in
 * Start, so static callers such as SubmitScores need Start to have run.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

using TMPro;

public class GamecenterHandler : MonoBehaviour {
	/// <summary>
	/// Set in Start, not Awake; SubmitScores and NoodleGPGSHandler reach the scene object through
	/// it.
	/// </summary>
	public static GamecenterHandler instance;

	public bool simConnectedInEditor;

	[Space(20)]

	public GameObject notConnectedAdvisory;

	public cgChessBoardScript manager;

	public TextMeshPro namesDisplay;
	public TextMeshPro scoresDisplay;
	public GameLeaderboardObject leaderboardsDisplay;

	public ServerContactIdle idler;

	public LocalHighscoreListManager localScores;

	public bool loggedIntoGameCenter;
	public bool friendsListLoaded;

	/// <summary>
	/// Set while building a result when the board holds entries beyond the current page; read when
	/// page buttons are refreshed.
	/// </summary>
	public bool morePages;

	/// <summary>
	/// Id of the board the player is waiting for; Update shows only a queued entry with this id,
	/// then empties it.
	/// </summary>
	public string lastRequestedBoard;
	/// <summary>
	/// Queue filled by the request methods, often from async callbacks, and drained by Update.
	/// </summary>
	public List<ReturnData> scoreReturnData;

	/// <summary>
	/// Results are held back until Time.time passes this; each new request pushes it half a second
	/// ahead.
	/// </summary>
	public float waitTime;

	/// <summary>
	/// One formatted page: names and scores are parallel newline-separated columns, and id is
	/// family+seed+page, matched against lastRequestedBoard.
	/// </summary>
	public struct ReturnData{
		public string names;
		public string scores;
		public string combined;
		public string id;
	}

	public GameObject gcButton;

	public void setupGCShowingButtons(){
		// The scores button is also only shown while the ranked mode is active.
		if(loggedIntoGameCenter || NoodleGPGSHandler.isLoggedIn()){
			gcButton.SetActive(true);
			if(manager.modeName.text == "ranked"){
				manager.scoresButton.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Merges friends' cloud scores into the local store, then queues page 0 of the merged local
	/// list, so the shown page mixes local and synced entries.
	/// </summary>
	public void getAndSyncLeaderboard(string family, string seed, string playerColor = "", int pageSize = 10){
		idler.show();

		waitTime = Time.time+0.5f;//+0.5f should reflect the server response time

		// Concatenating the int appends its digits, e.g. family "daily" and seed "42" give
		// "daily420", the same id getLocalPage builds for page 0.
		lastRequestedBoard = family+seed+0;
		morePages = false;

		// Starts at rank 1 and is limited to the friends list; on failure nothing is queued.
		localScores.cloudLeaderboardsManager.GetLeaderboard(seed, family, 1, LocalHighscoreListManager.NUM_FRIENDS_TO_LOAD, LocalHighscoreListManager.SCORE_PLATFORM_FOR_SYNC, LocalHighscoreListManager.Friends_List.getFriendsList(), (LeaderboardResults results) => {
			bool success = results.Success;
			
			// Records for retrieved friends and potentially self
			ArrayList records = results.Records;					
			
			if (success) {
				int iteration = 0;
				foreach (object refRecord in records) {
					iteration++;

					LeaderboardRecord lRecordRef = (LeaderboardRecord)refRecord;

					// The player's own record is stored under the local user key; every other
					// record is stored under the display name the friends list maps its UserId to.
					if(lRecordRef.UserId == LocalHighscoreListManager.serviceAlias){
						localScores.submitScore(lRecordRef.Score, LocalHighscoreListManager.CURRENT_LOCAL_USER, family, seed, lRecordRef.Provider);
					}else{
						localScores.submitScore(lRecordRef.Score, LocalHighscoreListManager.Friends_List.getDisplayName(lRecordRef.UserId), family, seed, lRecordRef.Provider);
					}

					if(LocalHighscoreListManager.verbose){
						Debug.Log("Added Record "+iteration+": "+lRecordRef.UserName+" - "+lRecordRef.Score);
					}
				}

				LocalHighscoreList fullBoard = localScores.getScores(family, seed);
				ReturnData retData = new ReturnData();
				retData.id = family+seed+0;

				if(fullBoard!=null){

					// Saved once after the whole batch is merged, not per record.
					fullBoard.myGroup.saveGroup();

					retData.scores = fullBoard.toStringScoresOnly(playerColor,0,pageSize);
					retData.names = fullBoard.toStringNamesOnly(playerColor,0,pageSize);

					// Example: with pageSize 10 and 12 merged scores, 12 > 10 so another page
					// exists.
					if(fullBoard.scores.Count>pageSize){
						morePages = true;
						leaderboardsDisplay.updatePageButtonsActive();
					}
				}else{
					retData.names = "no scores";
				}

				scoreReturnData.Add(retData);

			}

			// Runs on failure too, so the busy indicator never stays up; a failed sync queues
			// nothing.
			idler.hide();
		});
	}

	/// <summary>
	/// Builds a page from local scores only, with no network call, and queues it in the same format
	/// as the cloud paths.
	/// </summary>
	public void getLocalPage(string family, string seed, string playerColor = "", int page = 0, int pageSize = 10){
		waitTime = Time.time+0.5f;//+0.5f should reflect the server response time
		LocalHighscoreList scores = localScores.getScores(family, seed);
		
		lastRequestedBoard = family+seed+page;
		morePages = false;

		ReturnData retData = new ReturnData();
		retData.id = family+seed+page;

		if(scores!=null){
			retData.scores = scores.toStringScoresOnly(playerColor,page,pageSize);
			retData.names = scores.toStringNamesOnly(playerColor,page,pageSize);

			// Another page exists when entries remain past the end of this one, e.g. page 1 with
			// pageSize 10 needs more than 20 scores.
			if(scores.scores.Count>page*pageSize+pageSize){
				morePages = true;
				leaderboardsDisplay.updatePageButtonsActive();
			}
		}else{
			retData.names = "no scores";
		}

		scoreReturnData.Add(retData);
	}

	/// <summary>
	/// Fetches one page of the global board and formats it directly, without storing records
	/// locally.
	/// </summary>
	public void getAndDisplayLeaderboard(string family, string seed, string playerColor = "", int page = 0, int pageSize = 10) {
		idler.show();

		waitTime = Time.time+0.5f;//+0.5f should reflect the server response time
		// Returns without queuing data, so the "no internet" text stays until the next result
		// arrives.
		if(localScores.cloudLeaderboardsManager.loggedIn() == false && NoodleGPGSHandler.isLoggedIn() == false){
			namesDisplay.text = "no internet";
			idler.hide();
			return;
		}

		lastRequestedBoard = family+seed+page;

		// Asks for pageSize+1 records starting at rank page*pageSize+1, e.g. page 2 with size 10
		// asks for ranks 21–31; the extra record only signals that more pages exist.
		localScores.cloudLeaderboardsManager.GetLeaderboard(seed, family, page*pageSize+1, pageSize+1, LocalHighscoreListManager.SCORE_PLATFORM_FOR_SYNC, null, (LeaderboardResults results) => {
			
			bool success = results.Success;
			string message = results.Message;
			
			// Records for retrieved friends and potentially self
			ArrayList records = results.Records;					
			
			Debug.Log((success? "Success received" : "Failed!") + " with message: " + message);
			ReturnData retData = new ReturnData();
			retData.id = family+seed+page;

			morePages = false;
			
			if (success) {
				string cstring = string.Empty;
				string nstring = string.Empty;
				string sstring = string.Empty;
				
				int count = 0;

				Debug.Log("List len: "+records.Count);
				
				foreach (object refRecord in records) {
					// Accepts records until pageSize non-null ones are counted; any later record
					// only sets morePages.
					if(count<=pageSize-1){
						LeaderboardRecord lRecordRef = (LeaderboardRecord)refRecord;
					
						// A null record is skipped and not counted.
						if(lRecordRef == null){
							continue;
						}
						count++;
						
						// A separator goes before every entry but the first, detected by the
						// combined string being non-empty.
						if(cstring!=string.Empty){
							cstring += "\n";
							nstring += "\n";
							sstring += "\n";
						}

						Debug.Log(lRecordRef.UserId+" "+count+", "+pageSize+"----");

						if(lRecordRef.UserId == LocalHighscoreListManager.serviceAlias){
							// A non-empty playerColor wraps the player's own row in a TextMeshPro
							// color tag, e.g. "ff0000" gives "<#ff0000>You</color>".
							if(playerColor!=string.Empty){
								cstring += "<#"+playerColor+">You, "+lRecordRef.Score+"</color>";

								nstring += "<#"+playerColor+">You</color>";
								sstring += "<#"+playerColor+">"+lRecordRef.Score+"</color>";
							}else{
								cstring += "You, "+lRecordRef.Score;
								nstring += "You";
								sstring += lRecordRef.Score;
							}
						}else{
							cstring += LocalHighscoreListManager.Friends_List.getDisplayName(lRecordRef.UserId)+", "+lRecordRef.Score;
							nstring += LocalHighscoreListManager.Friends_List.getDisplayName(lRecordRef.UserId);
							sstring += lRecordRef.Score;
						}
					}else{
						morePages = true;
					}
				}
				Debug.Log("Printing "+family+" "+seed+" scores:\n"+cstring);

				retData.names = nstring;
				retData.scores = sstring;

				// An empty successful result is shown as "no scores".
				if(retData.names == string.Empty){
					retData.names = "no scores";
				}

				leaderboardsDisplay.updatePageButtonsActive();
			} else {
				// A failed request queues a "no internet" page with empty scores.
				retData.names = "no internet";
			}

			scoreReturnData.Add(retData);

			idler.hide();
		});
	}

	void Awake(){
		loggedIntoGameCenter = false;
		friendsListLoaded = false;
		// Created here so requests made before Update runs have a queue to add to.
		scoreReturnData = new List<ReturnData>();
		waitTime = 0f;
	}

	// Use this for initialization
	void Start () {
		instance = this;

		if(NoodleGPGSHandler.ShouldAutoLogin())
		{
			NoodleGPGSHandler.OpenGooglePlaySignIn();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Entries that arrive while waitTime is still ahead are held and batched with later ones.
		if(scoreReturnData != null && scoreReturnData.Count > 0 && Time.time > waitTime){
			Debug.Log(lastRequestedBoard+"_____"+scoreReturnData.Count);
			// The first queued entry with the awaited id wins; later duplicates are dropped by the
			// Clear below.
			foreach(ReturnData data in scoreReturnData){
				if(data.id == lastRequestedBoard){
					Debug.Log(data.id+" / / / / "+lastRequestedBoard);
					scoresDisplay.text = data.scores;
					namesDisplay.text = data.names;
					lastRequestedBoard = string.Empty;
					break;
				}
			}

			// Clearing the queue, and the request id once its board is shown, means late callbacks
			// for that board are never shown, while a board still awaited is shown when it comes.
			scoreReturnData.Clear();
			Debug.Log("Set - "+lastRequestedBoard);
		}
	}

	public void initGamecenter(){
		if(loggedIntoGameCenter == false
		   && NoodleGPGSHandler.isLoggedIn() == false) {
		}
	}
	
	void OnApplicationPause(bool pauseStatus){
		// False means the app is resuming, when pending scores are retried if signed in.
		if(pauseStatus == false){
			if(loggedIntoGameCenter == true || NoodleGPGSHandler.isLoggedIn() == true){
				localScores.checkForScoresToReSubmit();
			}
		}
	}
	
	void OnFriendsListLoaded(SA.Common.Models.Result result){
        Debug.Log("OnFriendsListLoaded");
		//loop through the players, set up their names
		if(result.IsSucceeded) {
			
			Debug.Log("OnFriendsListLoadedSuccess");
			
			// Records each friend's alias with display name so leaderboard rows can show readable
			// names.
			foreach(string id in GameCenterManager.FriendsList){													
				GK_Player pRef = GameCenterManager.GetPlayerById(id);
				Debug.Log("Found Friend: "+ pRef.Alias + " / " + pRef.DisplayName);
				LocalHighscoreListManager.AddNameToFriendsList(pRef.Alias, pRef.DisplayName);
			}
			friendsListLoaded = true;
		} else {
			Debug.Log("load friends error: " + result.Error.Message);
		}
	}
	
	void OnAuthFinished(SA.Common.Models.Result res)
	{
		if(res.IsSucceeded) {
			// On success the friends list, stored scores and achievements are pushed before the
			// buttons are shown.
			setLoggedIntoGamecenter(true);
			
			GameCenterManager.RetrieveFriends();
			
			SubmitScores ();
			manager.achievements.checkAchievementsSubmitted();

			setupGCShowingButtons();
		}else{
			Debug.Log("Player auth failed");
			setLoggedIntoGamecenter(false);
		}
	}

	/// <summary>
	/// Each stored best is read with a -1 default, so a key never written is not reported; every
	/// found value goes to its named board.
	/// </summary>
	public static void SubmitScores()
	{	
		var weeklyStreakScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("longestWeeklyStreak", -1);
		if (weeklyStreakScore != -1)
		{
            NoodleLeaderBoard.ReportScore(weeklyStreakScore, "weeklyWinStreak");
        }

		weeklyStreakScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("longestWeeklyProStreak", -1);
		if (weeklyStreakScore != -1)
		{
            NoodleLeaderBoard.ReportScore(weeklyStreakScore, "weeklyProWinStreak");
        }

		var totalWins = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("weeklyTotalStreakWins", -1);
		if (totalWins != -1)
		{
            NoodleLeaderBoard.ReportScore(totalWins, "weeklyMostWins");
        }

		var dailyStreakScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("longestDailyStreak", -1);
		if (dailyStreakScore != -1)
		{
			NoodleLeaderBoard.ReportScore(dailyStreakScore, "dailyWinStreak");
		}

		var dailyproStreakScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("longestDailyProStreak", -1);
		if (dailyproStreakScore != -1)
		{
			NoodleLeaderBoard.ReportScore(dailyproStreakScore, "dailyProWinStreak");
		}

		var dailyTotalWins = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("dailyTotalStreakWins", -1);
		if (dailyTotalWins != -1)
		{
            NoodleLeaderBoard.ReportScore(dailyTotalWins, "dailyMostWins");
        }

		var maxDifference = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highscoreSpread", -1);
		if (maxDifference != -1)
		{
			NoodleLeaderBoard.ReportScore(maxDifference, "RankedModeHighscore");
		}

		// Uses the static instance, so this needs GamecenterHandler.Start to have run; a count of
		// zero is not reported.
		var numCompleteAchievements = instance.manager.achievements.getNumComplete();
		if (numCompleteAchievements != 0){
			NoodleLeaderBoard.ReportScore(numCompleteAchievements, "AchievementsAchieved");
		}
	}
	
	void OnScoreSubmited(GK_LeaderboardResult result) {
	}

	public void setLoggedIntoGamecenter(bool loggedIn){
		if(loggedIn == true 
			|| NoodleGPGSHandler.isLoggedIn() == true) {
			// The Google Play display name is used as both alias and name, with "android" as the
			// platform.
			LocalHighscoreListManager.SetServiceInfo(NoodleGPGSHandler.getDisplayName(), NoodleGPGSHandler.getDisplayName(), "android");
			notConnectedAdvisory.SetActive(false);
		}
		
		// Passing false still leaves the flag true while Google Play reports an authenticated
		// user.
		loggedIntoGameCenter = loggedIn == true || NoodleGPGSHandler.isLoggedIn() == true;
		LocalHighscoreListManager.loggedIntoService = loggedIntoGameCenter;
		// Runs on every call, whether the result is signed in or not.
		localScores.checkForScoresToReSubmit();
	}

}
