using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Keeps which achievements are complete, recorded by appleID, and reports them to Google Play.
/// </summary>
public class AchievementHandler : MonoBehaviour {
	public static AchievementHandler instance;

	public AchievementInfo[] achievements;

	void Awake(){
		instance = this;
		foreach(AchievementInfo info in achievements){
			info.complete = ObscuredPrefs.GetBool("achievement "+info.appleID, false);
		}
	}

	public void achieve(string appleID){
		foreach(AchievementInfo info in achievements){
			if(info.appleID == appleID){
				info.complete = true;
				ObscuredPrefs.SetBool("achievement "+appleID, true);
			}
		}
	}

	public int getNumComplete(){
		int count = 0;
		foreach(AchievementInfo info in achievements){
			if(info.complete){
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Reports every complete achievement while signed in to Google Play.
	/// </summary>
	public void checkAchievementsSubmitted(){
		if(NoodleGPGSHandler.isLoggedIn()){
			foreach(AchievementInfo info in achievements){
				if(info.complete){
					NoodleGPGSHandler.Achieve(info.androidID);
				}
			}
		}
	}

	public static void SyncAchievementsToGPGS(){
		instance.checkAchievementsSubmitted();
	}
}
