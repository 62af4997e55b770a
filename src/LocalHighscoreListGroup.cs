/*
 * Stores a family's lists as one JSON string in PlayerPrefs under "highscores " plus the family,
 * and finds or creates a list by seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A family's boards, a list a seed, kept together in PlayerPrefs.
/// </summary>
[Serializable]
public class LocalHighscoreListGroup {
	public string family;
	public List<LocalHighscoreList> lists = new List<LocalHighscoreList>();

	public static LocalHighscoreListGroup loadGroup(string family){
		string json = PlayerPrefs.GetString("highscores "+family, string.Empty);
		// myGroup is not serialized, so after loading, family and each list's back-link are set
		// again.
		LocalHighscoreListGroup group = json == string.Empty ? new LocalHighscoreListGroup() : JsonUtility.FromJson<LocalHighscoreListGroup>(json);
		group.family = family;
		foreach(LocalHighscoreList list in group.lists){
			list.myGroup = group;
		}
		return group;
	}

	public void saveGroup(){
		PlayerPrefs.SetString("highscores "+family, JsonUtility.ToJson(this));
	}

	public LocalHighscoreList getList(string seed, bool create){
		LocalHighscoreList list = lists.Find(l => l.seed == seed);
		// With create false an unknown seed gives null; a new list is not saved until saveGroup.
		if(list == null && create){
			list = new LocalHighscoreList();
			list.seed = seed;
			list.myGroup = this;
			lists.Add(list);
		}
		return list;
	}
}
