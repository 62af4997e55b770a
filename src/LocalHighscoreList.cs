using System;
using System.Collections.Generic;

/// <summary>
/// One board's scores, best first, a name each; the player's own are kept under
/// LocalHighscoreListManager.CURRENT_LOCAL_USER.
/// </summary>
[Serializable]
public class LocalHighscoreList {
	public string seed;
	public List<LocalHighscore> scores = new List<LocalHighscore>();

	[NonSerialized]
	public LocalHighscoreListGroup myGroup;

	public string toStringNamesOnly(string playerColor, int page, int pageSize){
		return toStringPage(playerColor, page, pageSize, true);
	}

	public string toStringScoresOnly(string playerColor, int page, int pageSize){
		return toStringPage(playerColor, page, pageSize, false);
	}

	/// <summary>
	/// A row a line with no trailing newline, as GamecenterHandler builds a cloud page: the
	/// player's row reads "You", wrapped in the colour tag when a colour is given.
	/// </summary>
	string toStringPage(string playerColor, int page, int pageSize, bool names){
		List<string> rows = new List<string>();
		for(int i=page*pageSize; i<scores.Count && i<page*pageSize+pageSize; ++i){
			bool player = scores[i].name == LocalHighscoreListManager.CURRENT_LOCAL_USER;
			string row = names ? (player ? "You" : scores[i].name) : scores[i].score.ToString();
			if(player && playerColor != string.Empty){
				row = "<#"+playerColor+">"+row+"</color>";
			}
			rows.Add(row);
		}
		return string.Join("\n", rows);
	}
}
