/*
 * Follows units walking along the stage's x axis and reads their position and render state after
 * fixed waits: soldiers stop at a trench, officers stand behind the held trench, reaching the end
 * wins, and an enemy reaching the start loses. State reads a unit's current render state, and
 * Result reads the result window's text, or null before that window exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WalkTests : GameTest
{
	const string TrenchButton = Overlay + "TrenchActionButtonsContainer/TrenchActionButton(Clone)";

	static Data.State State(SceneItemBaseCtrl unit) => unit.RenderHelper.prefab._currentState;

	static string Result() => GameObject.Find("ResultWindow(Clone)/TextResult")?.GetComponent<Text>().text;

	[Fact]
	public void DroppedSoldierWalksToTrench0AndStopsOnItWithItsButton()
	{
		Random.InitState(1);
		StartLevel(1);
		Click(Bottom + "ButtonSoldier");
		SceneItemBaseCtrl soldier = Units(false, 56)[0];
		Program.Wait(1);
		// One second after the drop the soldier is between x -3.5 and -2.5 and still walking; no
		// trench button shows until it arrives at x 0.
		Assert.InRange(soldier.currentPositionX, -3.5f, -2.5f);
		Assert.Equal(Data.State.WALK, State(soldier));
		Assert.False(IsShown(TrenchButton));

		Program.Wait(3);
		Assert.Equal(0f, soldier.currentPositionX);
		Assert.Equal(Data.State.IDLE, State(soldier));
		Assert.Equal(0, GameObject.Find(TrenchButton).GetComponent<TrenchActionButtonCtrl>().trenchIndex);
	}

	[Fact]
	public void OfficerStopsItsGuardDistanceBehindTheHeldTrench()
	{
		Random.InitState(1);
		StartLevel(1);
		Click(Bottom + "ButtonOfficer");
		SceneItemBaseCtrl officer = Units(false, 57)[0];
		Program.Wait(3);
		// With no trench held the officer stops at -2; once trench 1 at x 8 is held it stands at
		// 6, two units behind.
		Assert.Equal(-2f, officer.currentPositionX);
		Assert.Equal(Data.State.IDLE, State(officer));

		Click(Bottom + "ButtonSoldier");
		Program.Wait(3);
		Assert.Equal(-2f, officer.currentPositionX);
		Click(TrenchButton);
		Program.Wait(6.5f);
		Assert.Equal(1, SceneController.instance.stage.occuppiedTrench);
		Assert.Equal(6f, officer.currentPositionX);
		Assert.Equal(Data.State.IDLE, State(officer));
	}

	[Fact]
	public void SoldierReachingTheEndWinsTheLevel()
	{
		Random.InitState(1);
		StartLevel(1);
		Program.Wait(4);
		Click(Bottom + "ButtonSoldier");
		SceneItemBaseCtrl soldier = Units(false, 56)[0];
		// Walking is stopped before SetPosition and restarted after it, so the walk continues from
		// x 37.
		soldier.WalkHelper.StopWalk();
		soldier.SetPosition(new Vector3(37, 0, 0));
		soldier.WalkHelper.StartWalk();
		Program.Wait(0.9f);
		Assert.Null(Result());

		Program.Wait(0.2f);
		// Victory comes between 0.9 and 1.1 s later, saves level_wins 1, and freezes enemy
		// positions for the next 4 s.
		Assert.Equal("VICTORY", Result());
		Assert.Equal(1, PlayerPrefs.GetInt("level_wins"));
		string enemies = string.Join(" ", Units(true, 56).ConvertAll(enemy => enemy.currentPositionX));
		Program.Wait(4);
		Assert.Equal(enemies, string.Join(" ", Units(true, 56).ConvertAll(enemy => enemy.currentPositionX)));
	}

	[Fact]
	public void EnemyReleasedFromItsTrenchWalksOnThroughTrench0ToTheStartAndLoses()
	{
		Random.InitState(1);
		StartLevel(1);
		SceneItemBaseCtrl enemy = SceneController.instance.DropEnemy(56, SceneController.instance.stage.WaypointsHelper.Trenches[1].position);
		// Telling the enemy it reached trench 1 releases it to walk on: it is at x 8 after 2.9 s,
		// then passes through trench 0 to x -6, which causes a defeat.
		enemy.OnEnemyUnitReachedTrench(1);
		Program.Wait(2.9f);
		Assert.Equal(8f, enemy.currentPositionX);

		Program.Wait(15);
		Assert.Equal(0, enemy.currentTrenchIndex);
		Assert.Equal(-6f, enemy.currentPositionX);
		Assert.Equal("DEFEAT", Result());
	}
}
