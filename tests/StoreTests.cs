/*
 * Seeds PlayerPrefs, starts the game and checks what LocalStore reads back, how today's ad count
 * resets when the saved date is a different day, and what ResetDatabase leaves for the next start.
 */
using System;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	[Fact]
	public void TutorialFlagsTodaysAdViewsAndResetDatabaseReadBackThroughLocalStore()
	{
		PlayerPrefs.SetInt("level_wins", 3);
		PlayerPrefs.SetInt("special_coin_count", 9);
		PlayerPrefs.SetInt("booster_attack_2x_count", 5);
		PlayerPrefs.SetInt("tutorial_112", 1);
		PlayerPrefs.SetInt("tutorial_118", 2);
		PlayerPrefs.SetString("last_ad_viewed_date", "2000-01-01");
		PlayerPrefs.SetInt("ad_view_count", 4);
		Start();
		LocalStore store = LocalStore.instance;
		Assert.Equal((3, 9, 5), (store.levelWins, store.specialCoinCount, SceneController.instance.boosterAttack2XCount));
		Assert.True(store.IsTutorialPlayed(112));
		Assert.False(store.IsTutorialPlayed(117));
		// A stored 2 does not count as played; only 1 does.
		Assert.False(store.IsTutorialPlayed(118));
		store.MarkTutorialAsPlayed(117);
		Assert.True(store.IsTutorialPlayed(117));

		// The saved date is not today, so today's count is 0 while the stored 4 stays until the
		// next view replaces it with 1 and saves today's date.
		Assert.Equal(0, store.GetTodaysAdViewedCount());
		Assert.Equal(4, PlayerPrefs.GetInt("ad_view_count"));
		store.RegisterNewAdViewCount();
		Assert.Equal(1, PlayerPrefs.GetInt("ad_view_count"));
		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("last_ad_viewed_date"));
		store.RegisterNewAdViewCount();
		Assert.Equal(2, store.GetTodaysAdViewedCount());

		LocalStore.ResetDatabase();
		Assert.Equal(0, store.GetTodaysAdViewedCount());
		Assert.False(store.IsTutorialPlayed(112));
		Assert.False(store.IsTutorialPlayed(117));
		PlayerLoop.Reset();
		Start();
		store = LocalStore.instance;
		// After the reset, LocalStore reports 0 wins and -1 for each unset count, while
		// SceneController fills in 20 coins and 1 attack booster and saves the latter.
		Assert.Equal((0, -1, -1, -1, -1), (store.levelWins, store.specialCoinCount, store.boosterAttack2xCount,
			store.boosterProduction2xCount, store.boosterShieldCount));
		Assert.Equal((20, 1), (SceneController.instance.specialCoinCount, SceneController.instance.boosterAttack2XCount));
		Assert.Equal(1, PlayerPrefs.GetInt("booster_attack_2x_count"));
	}
}
