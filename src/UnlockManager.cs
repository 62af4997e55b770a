/*
 * Keeps shop purchases in ObscuredPrefs: unlockContent sets the "fullUnlock" flag and hides the
 * unlock button, and addUndos raises the saved undo count by 100, from 0 if none is saved.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

using TMPro;

/// <summary>
/// The shop: its buttons and prices, and what was bought.
/// </summary>
public class UnlockManager : MonoBehaviour {
	public bool ready;

	public TextMeshPro UndoCost;
	public TextMeshPro FullCost;
	public TextMeshPro restoreButtonText;

	public TWButton undoButton;
	public TWButton fullButton;
	public TWButton restoreButton;

	public ServerContactIdle idler;

	public void unlockContent(bool purchased, bool announce){
		ObscuredPrefs.SetBool("fullUnlock", true);
		fullButton.gameObject.SetActive(false);
	}

	public void addUndos(){
		ObscuredPrefs.SetInt("undos", ObscuredPrefs.GetInt("undos", 0)+100);
	}
}
