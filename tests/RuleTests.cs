/*
 * Checks game rules by placing units directly and calling hit, victory and booster methods, then
 * reading SceneController and stage state. Messages reads the texts of the log, and Add places a
 * unit of a given id on either side at an x position. Some tests set level_wins or booster counts
 * in PlayerPrefs before starting, to unlock level 2 or to seed owned boosters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
	const string TrenchButton = "TrenchActionButtonsContainer/TrenchActionButton(Clone)";

	static List<string> Messages()
	{
		// Returns the text of every log entry, in child order.
		return UIController.instance.MessageLogContainer.GetComponentsInChildren<Text>().Select(t => t.text).ToList();
	}

	static SceneItemBaseCtrl Add(int itemId, bool enemy, float x)
	{
		var position = new Vector3(x, 0, 0);
		// When enemy is true the unit comes from DropEnemy; otherwise AddSceneItem places it with
		// false.
		return enemy ? SceneController.instance.DropEnemy(itemId, position) : SceneController.instance.AddSceneItem(itemId, false, position);
	}

	[Fact]
	public void ProductionBoosterDoublesTheRefillWhichStopsAtMoneyMax()
	{
		StartLevel(1);
		SceneController scene = SceneController.instance;
		int money = scene.currentMoney;
		// The base refill is 5 a second, and the booster doubles it to 10.
		Program.Wait(1);
		Assert.Equal(money + 5, scene.currentMoney);
		Click(Boosters + "ButtonProduction2X");
		money = scene.currentMoney;
		Program.Wait(1);
		Assert.Equal(money + 10, scene.currentMoney);
		// Three below the cap, a doubled second would add 10, but money stops at moneyMax.
		scene.currentMoney = scene.moneyMax - 3;
		Program.Wait(1);
		Assert.Equal(scene.moneyMax, scene.currentMoney);
	}

	[Fact]
	public void MaskBlocksGasShieldBlocksHitsOnThePlayerAndAttackBoosterDoublesHitsOnEnemies()
	{
		// level_wins 1 unlocks level 2, and one owned shield booster lets the shield button work
		// without a purchase.
		PlayerPrefs.SetInt("level_wins", 1);
		PlayerPrefs.SetInt("booster_shield_2x_count", 1);
		StartLevel(2);
		SceneController scene = SceneController.instance;
		Click(Bottom + "ButtonSoldier");
		SceneItemBaseCtrl player = Units(false, 56)[0];
		SceneItemBaseCtrl enemy = Add(56, true, 30);
		// The particle on the only GasPrefabCtrl prefab is cleared before the building of id 66 is
		// added at x 38.
		scene.sceneItemPrefabs.OfType<GasPrefabCtrl>().Single().Particle = null;
		SceneItemBaseCtrl gas = scene.AddAttackBuilding(66, true, new Vector3(38, 0, 0));
		player.OnReceiveHit(enemy);
		enemy.OnReceiveHit(player);
		player.OnReceiveHit(gas);
		// From 100 each, an enemy hit takes 20 and gas takes 8, so the player is at 72; one player
		// hit leaves the enemy at 80.
		Assert.Equal((72f, 80f), (player.healthPoints, enemy.healthPoints));

		int money = scene.currentMoney;
		// Before OnGasAttackStarted the mask is refused with a message and costs nothing; the
		// click after it costs 15.
		Click(Bottom + "ButtonMask");
		Assert.Contains("No Gas Attack!", Messages());
		Assert.False(player.isMaskActivated);
		scene.OnGasAttackStarted();
		Click(Bottom + "ButtonMask");
		Assert.True(player.isMaskActivated);
		Assert.Equal(money - 15, scene.currentMoney);
		player.OnReceiveHit(gas);
		// With the mask on, the gas hit does nothing, but an enemy hit still takes 20 (72 to 52).
		Assert.Equal(72f, player.healthPoints);
		player.OnReceiveHit(enemy);
		Assert.Equal(52f, player.healthPoints);

		Click(Boosters + "ButtonAttack2X");
		enemy.OnReceiveHit(player);
		player.OnReceiveHit(enemy);
		// With the attack booster the player's hit takes 40 (80 to 40), while the enemy's hit
		// still takes 20 (52 to 32).
		Assert.Equal((32f, 40f), (player.healthPoints, enemy.healthPoints));
		Click(Boosters + "ButtonShield");
		player.OnReceiveHit(enemy);
		// The shield blocks the enemy hit, so health stays at 32.
		Assert.Equal(32f, player.healthPoints);
	}

	[Fact]
	public void ArtilleryIsRefusedWithoutAnOfficerAndDirectedByOne()
	{
		StartLevel(1);
		SceneController scene = SceneController.instance;
		Click(Bottom + "ButtonArtillery");
		// The refusal message is checked after 0.6 s of frames.
		Program.Wait(0.6f);
		Assert.Contains("No Officer!", Messages());
		Assert.False(scene.isOnArtilleryMode);
		Click(Bottom + "ButtonOfficer");
		Click(Bottom + "ButtonArtillery");
		Program.Wait(0.6f);
		Assert.True(scene.isOnArtilleryMode);
		SceneItemBaseCtrl first = Units(false, 57)[0];
		Assert.Same(first, scene.artilleryControllingOfficer);

		// Tapping at the officer's screen x and y 180 fires and leaves artillery mode.
		Program.Tap(Camera.main.WorldToScreenPoint(first.transform.position).x, 180);
		Assert.False(scene.isOnArtilleryMode);
		Click(Bottom + "ButtonOfficer");
		SceneItemBaseCtrl second = Units(false, 57).Single(o => o != first);
		// The second officer stands one unit to the right of the first.
		second.SetPosition(first.transform.position + Vector3.right);
		Click(Bottom + "ButtonArtillery");
		Program.Wait(0.6f);
		SceneItemBaseCtrl enemy = Add(56, true, 30);
		// Hitting the first officer until it is destroyed hands control to the second without
		// leaving artillery mode.
		while (!first.isDestroyed)
			first.OnReceiveHit(enemy);
		Assert.True(scene.isOnArtilleryMode);
		Assert.Same(second, scene.artilleryControllingOfficer);
	}

	[Fact]
	public void WavesPickAttackUnitsByTheirWeights()
	{
		UnityEngine.Random.InitState(5);
		foreach (int tutorial in new[] { 112, 117, 118 })
			PlayerPrefs.SetInt("tutorial_" + tutorial, 1);
		// All three tutorials are marked as played, so level 1 runs without one.
		Start();
		Data.LevelItemData level = Items.instance.GetLevelItem(1);
		level.attackUnits = new List<int> { 56, 60, 58 };
		// With weights 3, 1 and 0, about 36 × 1/4 = 9 of the 36 units should be id 60; the range 4
		// to 14 leaves room for the seed, and id 58 never comes.
		level.attackUnitsLimits = new List<int> { 3, 1, 0 };
		level.unitsCountPerWave = level.maximumUnitsCountOnLevel = 36;
		Click("MainMenuWindow(Clone)/ButtonPlay");
		Click("LevelsWindow(Clone)/LevelsContainer/ButtonLevel1");
		Program.Wait(9);
		// The level already holds three enemies of id 56, so they are subtracted to count only the
		// wave.
		int soldiers = Units(true, 56).Count - 3, flamethrowers = Units(true, 60).Count;
		Assert.Equal(36, soldiers + flamethrowers);
		Assert.Empty(Units(true, 58));
		Assert.InRange(flamethrowers, 4, 14);
	}

	[Fact]
	public void TrenchOpensWhileOpenedOrOnceTheTrenchTwoAheadIsHeld()
	{
		UnityEngine.Random.InitState(1);
		StartLevel(1);
		StageItemBaseCtrl stage = SceneController.instance.stage;
		Click(Bottom + "ButtonSoldier");
		Program.Wait(2.5f);
		SceneItemBaseCtrl first = Units(false, 56)[0];
		// The first soldier has stopped at x 0 and holds trench 0, which is not open while it is
		// held.
		Assert.Equal((0f, 0), (first.transform.position.x, stage.occuppiedTrench));
		Assert.False(stage.IsTrenchOpen(0));

		Click(TrenchButton);
		// Clicking the trench button opens trench 0; the next soldier follows the first to x 8,
		// and after that trench 0 is closed again.
		Assert.True(stage.IsTrenchOpen(0));
		Click(Bottom + "ButtonSoldier");
		Program.Wait(5);
		Assert.Equal(new[] { 8f, 8f }, Units(false, 56).Select(u => u.transform.position.x));
		Assert.False(stage.IsTrenchOpen(0));

		Click(TrenchButton);
		Program.Wait(3);
		// Holding trench 2 reopens trench 0, so a new soldier walks past it to x 8, while trench 2
		// itself is not open.
		Assert.Equal(2, stage.occuppiedTrench);
		Assert.True(stage.IsTrenchOpen(0));
		Assert.False(stage.IsTrenchOpen(2));
		List<SceneItemBaseCtrl> held = Units(false, 56);
		Click(Bottom + "ButtonSoldier");
		Program.Wait(5);
		Assert.Equal(8f, Units(false, 56).Except(held).Single().transform.position.x);
	}

	[Fact]
	public void SplashHitsEveryTargetInItsRadiusAndASingleAttackOnlyTheNearest()
	{
		StartLevel(1);
		// Enemies stand at 1, -1.5, -3 and -4.5 facing two player units at -4, and one frame of
		// attacks follows.
		SceneItemBaseCtrl[] enemies = new[] { 1f, -1.5f, -3f, -4.5f }.Select(x => Add(56, true, x)).ToArray();
		Add(60, false, -4);
		Add(56, false, -4);
		PlayerLoop.Frame(Program.FrameTime);
		// The enemy at -3 loses 35 (a 15 splash plus a 20 single hit), the one at -1.5 loses only
		// the splash, and those at 1 and -4.5 are untouched.
		Assert.Equal(new[] { 100f, 85f, 65f, 100f }, enemies.Select(e => e.healthPoints));
	}

	[Fact]
	public void HeldTrenchFallsBackWhenItsLastUnitDies()
	{
		StartLevel(1);
		Click(Bottom + "ButtonSoldier");
		Click(Bottom + "ButtonSoldier");
		Program.Wait(2.5f);
		StageItemBaseCtrl stage = SceneController.instance.stage;
		Assert.Equal(0, stage.occuppiedTrench);
		SceneItemBaseCtrl enemy = Units(true, 56)[0];
		foreach (SceneItemBaseCtrl unit in Units(false, 56))
		{
			Assert.Equal(0, stage.occuppiedTrench);
			Assert.True(IsShown(Overlay + TrenchButton));
			// Five hits of 20 destroy a unit with 100 health; the trench stays held and its button
			// stays shown while any of its units lives.
			for (int hit = 0; hit < 5; hit++)
				unit.OnReceiveHit(enemy);
			PlayerLoop.Frame(Program.FrameTime);
		}
		// Once the last unit is dead the hold falls back to -1 and the button hides.
		Assert.Equal(-1, stage.occuppiedTrench);
		Assert.False(IsShown(Overlay + TrenchButton));
		Assert.Empty(Units(false, 56));
	}

	[Fact]
	public void VictorySavesLevelWinsOnlyForAHigherLevel()
	{
		PlayerPrefs.SetInt("level_wins", 2);
		StartLevel(1);
		// level_wins 2 is kept when level 1 is won, and is raised to 3 only by winning level 3.
		SceneController.instance.Victory();
		Assert.Equal(2, PlayerPrefs.GetInt("level_wins"));
		Assert.Equal(2, SceneController.instance.levelWins);
		Click("ResultWindow(Clone)/ButtonOk");
		Click("MainMenuWindow(Clone)/ButtonPlay");
		Click("LevelsWindow(Clone)/LevelsContainer/ButtonLevel3");
		SceneController.instance.Victory();
		Assert.Equal(3, PlayerPrefs.GetInt("level_wins"));
		Assert.Equal(3, SceneController.instance.levelWins);
	}

	[Fact]
	public void BoosterPacksCountDownOncePerUseAndSaveTheirCounts()
	{
		PlayerPrefs.SetInt("level_wins", 1);
		PlayerPrefs.SetInt("booster_attack_2x_count", 2);
		StartLevel(2);
		SceneController scene = SceneController.instance;
		// With no saved count, production reads 1 and shield reads 0, and the production count is
		// written to PlayerPrefs at start.
		Assert.Equal((1, 2, 0), (scene.boosterProduction2XCount, scene.boosterAttack2XCount, scene.boosterShieldCount));
		Assert.Equal(1, PlayerPrefs.GetInt("booster_production_2x_count"));

		Click(Boosters + "ButtonAttack2X");
		// The second click does not spend another booster while one is active.
		Click(Boosters + "ButtonAttack2X");
		Assert.True(scene.isAttack2XBoosterPackActive);
		Assert.Equal(1, scene.boosterAttack2XCount);
		Assert.Equal(1, PlayerPrefs.GetInt("booster_attack_2x_count"));
		Assert.False(IsShown("BoosterPackPurchaseWindow(Clone)"));

		Click(Boosters + "ButtonShield");
		Assert.False(scene.isShieldBoosterPackActive);
		Assert.Equal(0, scene.boosterShieldCount);
		// The default of -1 shows that a 0 was saved rather than left missing.
		Assert.Equal(0, PlayerPrefs.GetInt("booster_shield_2x_count", -1));
		Assert.True(IsShown("BoosterPackPurchaseWindow(Clone)"));

		// Restarting reloads the counts from PlayerPrefs.
		PlayerLoop.Reset();
		Start();
		Assert.Equal((1, 1, 0), (SceneController.instance.boosterProduction2XCount, SceneController.instance.boosterAttack2XCount, SceneController.instance.boosterShieldCount));
	}
}
