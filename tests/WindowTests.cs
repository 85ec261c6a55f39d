/*
 * Walks through the window flow: main menu to level select, a full level-1 win through the result
 * window, the pause window's freeze, sound toggle, resume and quit, and the booster purchase
 * window paid with coins or an ad. TextAt reads a UI Text at a path, and PlayerXs reads the x of
 * each player-side unit of id 56.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowTests : GameTest
{
	const string Levels = "LevelsWindow(Clone)/LevelsContainer/ButtonLevel";
	const string Pause = "PauseWindow(Clone)";
	const string Purchase = "BoosterPackPurchaseWindow(Clone)";

	static string TextAt(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	static float[] PlayerXs()
	{
		return Units(false, 56).Select(u => u.transform.position.x).ToArray();
	}

	[Fact]
	public void Level1LoadsLevel2WaitsForItsWinAndTheResultGoesBackToTheMainMenu()
	{
		UnityEngine.Random.InitState(1);
		foreach (int tutorial in new[] { 112, 117, 118 })
			PlayerPrefs.SetInt("tutorial_" + tutorial, 1);
		Start();
		Click("MainMenuWindow(Clone)/ButtonPlay");
		Assert.Equal("LEVEL 2", TextAt(Levels + "2/Text"));
		// Level 2 is listed but cannot be clicked until level 1 is won.
		Assert.False(Program.Click(Levels + "2"));
		Click(Levels + "1");
		Assert.True(IsShown(Overlay + "ButtonPause"));
		Assert.False(IsShown("MainMenuWindow(Clone)"));
		Assert.False(IsShown("LevelsWindow(Clone)"));
		Assert.Equal(1, SceneController.instance.currentLevel);

		// Ten soldiers followed by five trench advances of six seconds each carry the player to
		// victory; the stats report an expense of 100 and the death count.
		for (int i = 0; i < 10; i++)
			Click(Bottom + "ButtonSoldier");
		Program.Wait(4);
		for (int trench = 0; trench < 5; trench++)
		{
			Click("TrenchActionButtonsContainer/TrenchActionButton(Clone)");
			Program.Wait(6);
		}
		Assert.Equal("VICTORY", TextAt("ResultWindow(Clone)/TextResult"));
		Assert.Equal("EXPENSE 100 DEATHS " + SceneController.instance.deathCount, TextAt("ResultWindow(Clone)/TextStats"));
		Assert.Equal(1, PlayerPrefs.GetInt("level_wins"));

		// OK closes the result window and the overlay, clears the stage and returns to the menu,
		// where level 2 now opens.
		Click("ResultWindow(Clone)/ButtonOk");
		Assert.False(IsShown("ResultWindow(Clone)"));
		Assert.False(IsShown("GameOverlayWindow(Clone)"));
		Assert.Null(SceneController.instance.stage);
		Click("MainMenuWindow(Clone)/ButtonPlay");
		Click(Levels + "2");
		Assert.Equal(2, SceneController.instance.currentLevel);
	}

	[Fact]
	public void PauseFreezesGameTimeResumeRunsItSoundTogglesAndQuitGoesToTheMainMenu()
	{
		StartLevel(1);
		for (int i = 0; i < 3; i++)
			Click(Bottom + "ButtonSoldier");
		Program.Wait(0.5f);
		Click(Overlay + "ButtonPause");
		int money = SceneController.instance.currentMoney;
		// Money and soldier positions are read just after pausing and must not change over two
		// paused seconds.
		float[] xs = PlayerXs();
		Program.Wait(2);
		Assert.Equal(money, SceneController.instance.currentMoney);
		Assert.Equal(xs, PlayerXs());

		// The sound toggle sets AudioListener.volume to 0 or 1 and relabels the button.
		Click(Pause + "/ButtonSound");
		Assert.False(SoundController.instance.isSoundOn);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("SOUND OFF", TextAt(Pause + "/ButtonSound/Text"));
		Click(Pause + "/ButtonSound");
		Assert.True(SoundController.instance.isSoundOn);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("SOUND ON", TextAt(Pause + "/ButtonSound/Text"));

		Click(Pause + "/ButtonResume");
		Assert.False(IsShown(Pause));
		Program.Wait(1);
		Assert.True(SceneController.instance.currentMoney > money);
		// After resuming, money grows and each soldier is further right than its paused position,
		// paired in list order.
		Assert.All(PlayerXs().Zip(xs), p => Assert.True(p.First > p.Second));

		Click(Overlay + "ButtonPause");
		// Quit closes the pause window and the overlay, clears the stage and leaves isPaused
		// false.
		Click(Pause + "/ButtonQuit");
		Assert.False(IsShown(Pause));
		Assert.False(IsShown("GameOverlayWindow(Clone)"));
		Assert.True(IsShown("MainMenuWindow(Clone)/ButtonPlay"));
		Assert.Null(SceneController.instance.stage);
		Assert.False(SceneController.instance.isPaused);
	}

	[Fact]
	public void BoostersBoughtWithCoinsOrAnAdAreUsedAtOnceAndTooFewCoinsKeepTheWindow()
	{
		PlayerPrefs.SetInt("special_coin_count", 10);
		// The player has ten coins and no owned production booster, so both buttons open the
		// purchase window.
		PlayerPrefs.SetInt("booster_production_2x_count", 0);
		StartLevel(1);
		SceneController scene = SceneController.instance;

		Click(Boosters + "ButtonShield");
		Assert.Equal("Shield", TextAt(Purchase + "/TextName"));
		Assert.Equal("COST 8", TextAt(Purchase + "/TextCost"));
		Assert.Equal("COINS 10", TextAt(Purchase + "/TextCoins"));
		// Buying a shield for 8 of the 10 coins leaves 2, which are saved and shown; the shield
		// starts at once without adding to the owned count.
		Click(Purchase + "/ButtonBuy");
		Assert.False(IsShown(Purchase));
		Assert.Equal(2, scene.specialCoinCount);
		Assert.Equal(2, PlayerPrefs.GetInt("special_coin_count"));
		Assert.Equal("2", TextAt(Overlay + "SpecialCoinCount"));
		Assert.True(scene.isShieldBoosterPackActive);
		Assert.Equal(0, scene.boosterShieldCount);
		Assert.Equal(0, PlayerPrefs.GetInt("booster_shield_2x_count", -1));

		Click(Boosters + "ButtonProduction2X");
		// Watching an ad registers one view for today and starts the booster without spending
		// coins.
		Click(Purchase + "/ButtonWatchAd");
		Assert.False(IsShown(Purchase));
		Assert.Equal(1, LocalStore.instance.GetTodaysAdViewedCount());
		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("last_ad_viewed_date"));
		Assert.Equal(2, scene.specialCoinCount);
		Assert.True(scene.isProduction2XBoosterPackActive);
		Assert.Equal(0, scene.boosterProduction2XCount);

		// After 10.5 s the shield has ended; a second purchase with only 2 coins fails with "No
		// Coins!" and the window stays open until it is closed.
		Program.Wait(10.5f);
		Assert.False(scene.isShieldBoosterPackActive);
		Click(Boosters + "ButtonShield");
		Click(Purchase + "/ButtonBuy");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.text == "No Coins!");
		Assert.True(IsShown(Purchase));
		Assert.Equal(2, scene.specialCoinCount);
		Assert.False(scene.isShieldBoosterPackActive);
		Click(Purchase + "/ButtonClose");
		Assert.False(IsShown(Purchase));
	}
}
