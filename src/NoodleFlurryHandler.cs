/*
 * Static wrappers that log game and ad events to Flurry as string dictionaries. GameEnded maps the
 * outcome code by mode: versus gives 0 draw, 1 black wins, 2 white wins, other modes give 0
 * surrender, 1 loss, 2 win, and any other code stays "unknown". Board rank is added only outside
 * versus. For example, GameEnded("ranked", 2, 5) logs mode "ranked", outcome "win" and board rank
 * "5".
 */
using System.Collections.Generic;
using Prime31;

public static class NoodleFlurryHandler{
	public static string flurryAPIKey = "YOUR_FLURRY_API_KEY";

	public static void StartFlurry(){
		FlurryAnalytics.startSession(NoodleFlurryHandler.flurryAPIKey, true);
	}

	public static void GameEnded(string mode, int outcome, int rank){

		string outcomeString = "unknown";

		if(mode == "versus"){
			switch (outcome){
				case 0 :
					outcomeString = "draw";
					break;
				
				case 1 :
					outcomeString = "black wins";
					break;
				
				case 2 :
					outcomeString = "white wins";
					break;
			}
		}else{
			switch (outcome){
				case 0 :
					outcomeString = "surrender";
					break;
				
				case 1 :
					outcomeString = "loss";
					break;
				
				case 2 :
					outcomeString = "win";
					break;
			}
		}

		Dictionary<string,string> eventDict = new Dictionary<string, string>();
		eventDict.Add("mode", mode);
		eventDict.Add("outcome", outcomeString);

        if (mode != "versus"){
            eventDict.Add("board rank", rank.ToString());
        }

        FlurryAnalytics.logEvent("Game Ended", eventDict);
	}

	public static void StartGame(string mode){
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("mode", mode);
        FlurryAnalytics.logEvent("Started New Game", dictionary);
	}

	public static void AdShown(string type){
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("type", type);
        FlurryAnalytics.logEvent("Ad Shown", dictionary);
	}

	public static void AdClicked(string type){
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("type", type);
        FlurryAnalytics.logEvent("Ad Clicked", dictionary);
	}
}
