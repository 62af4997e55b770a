/*
 * Exercises the shop scene's billing flow. Each test starts the scene, may mark a product as
 * bought with GoogleIAB.markBought, taps a shop button, then runs the engine loop briefly before
 * checking ObscuredPrefs and the UnlockManager UI. Taps on unmarked products are expected to log a
 * failure and leave prefs unchanged.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests {
	[Fact]
	public void PricesShowOnceBillingAnswers () {
		Scene.Start ();
		UnlockManager unlocks = Scene.Find<UnlockManager> ("unlocks");
		Assert.True (unlocks.ready);
		Assert.Equal ("• Unlock Full Features // <#94B77B>$0.99", unlocks.FullCost.text);
		Assert.Equal ("• +100 Undos // <#94B77B>$0.99", unlocks.UndoCost.text);
		Assert.False (unlocks.fullButton.disabled);
		Assert.Equal ("• Restore Unlock", unlocks.restoreButtonText.text);
	}

	[Fact]
	public void AnUnpaidUnlockFails () {
		Scene.Start ();
		Scene.Tap ("unlock");
		EngineLoop.Run (0.1f);
		Assert.True (Scene.Logged ("Purchase failed"));
		Assert.False (ObscuredPrefs.GetBool ("fullUnlock", false));
		Assert.True (Scene.Find<UnlockManager> ("unlocks").fullButton.gameObject.activeSelf);
	}

	[Fact]
	public void ABoughtUnlockUnlocksAndIsRestored () {
		Scene.Start ();
		GoogleIAB.markBought ("funlock");
		Scene.Tap ("unlock");
		EngineLoop.Run (0.1f);
		Assert.True (ObscuredPrefs.GetBool ("fullUnlock", false));
		Assert.False (Scene.Find<UnlockManager> ("unlocks").fullButton.gameObject.activeSelf);

		// Clearing the flag first proves that the restore, not the earlier purchase, sets it
		// again.
		ObscuredPrefs.SetBool ("fullUnlock", false);
		NoodleIAPHandler.instance.restore ();
		EngineLoop.Run (0.1f);
		Assert.True (ObscuredPrefs.GetBool ("fullUnlock", false));
	}

	[Fact]
	public void BoughtUndosAreConsumedAndAddedOnce () {
		Scene.Start ();
		GoogleIAB.markBought ("undopurchase");
		Scene.Tap ("buy undos");
		EngineLoop.Run (0.1f);
		Assert.Equal (100, ObscuredPrefs.GetInt ("undos", 0));
		// A second tap is expected to fail, so the count stays at 100 instead of reaching 200.
		Scene.Tap ("buy undos");
		EngineLoop.Run (0.1f);
		Assert.Equal (100, ObscuredPrefs.GetInt ("undos", 0));
		Assert.True (Scene.Logged ("Purchase failed"));
	}
}
