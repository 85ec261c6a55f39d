/*
 * Plays the three tutorials through clicks, drags and taps. For each step it checks the message,
 * the position and angle of the single arrow, and which controls are blocked, and at the end it
 * checks the saved tutorial flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
	static string Message()
	{
		GameObject text = GameObject.Find("TutorialMessageWindow(Clone)/TextMessage");
		// Returns null when no tutorial message window exists, so AssertPlayed can confirm the
		// window is gone.
		return text == null ? null : text.GetComponent<Text>().text;
	}

	static void AssertStep(string message, Vector3 arrowAt, float angle)
	{
		Assert.Equal(message, Message());
		TutorialArrowCtrl arrow = Assert.Single(Object.FindObjectsOfType<TutorialArrowCtrl>());
		Assert.Equal(arrowAt, arrow.transform.position);
		// The arrow's z rotation is compared to 3 decimal places; the steps use 0 and 90.
		Assert.Equal(angle, arrow.transform.localEulerAngles.z, 3);
	}

	static void AssertPlayed(int tutorial)
	{
		// A played tutorial saves 1 under tutorial_<id>, stops playing, and leaves no message or
		// arrow behind.
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_" + tutorial));
		Assert.False(TutorialController.instance.isTutorialPlaying);
		Assert.Null(Message());
		Assert.Empty(Object.FindObjectsOfType<TutorialArrowCtrl>());
	}

	static Vector3 At(string path)
	{
		return GameObject.Find(path).transform.position;
	}

	[Fact]
	public void SoldiersTutorialOnLevel1TakesFiveSoldiersThenTheTrenchButton()
	{
		StartLevel(1, true);
		Program.Wait(1.1f);
		AssertStep("FIRST DEPLOY SOME SOLDIERS!", At(Bottom + "ButtonSoldier"), 0);
		Assert.Equal("Deploy soldiers and move them from trench to trench", GameObject.Find("TutorialWindow(Clone)/TextDescription").GetComponent<Text>().text);
		Click("TutorialWindow(Clone)/ButtonOk");
		Assert.False(IsShown("TutorialWindow(Clone)"));
		// While the step is shown, the officer button, the shield booster and the pause window are
		// all blocked.
		Assert.False(Program.Click(Bottom + "ButtonOfficer"));
		Assert.False(IsShown(Boosters + "ButtonShield"));
		Click(Overlay + "ButtonPause");
		Assert.False(IsShown("PauseWindow(Clone)"));

		// Four soldiers keep the message on screen; the fifth ends the step.
		for (int i = 0; i < 4; i++)
			Click(Bottom + "ButtonSoldier");
		Assert.NotNull(Message());
		Click(Bottom + "ButtonSoldier");
		Assert.Null(Message());
		Assert.Equal(5, Units(false, 56).Count);

		Program.Wait(3);
		const string trench = "TrenchActionButtonsContainer/TrenchActionButton(Clone)";
		// After 3 s the trench step points at the trench button with the arrow turned 90 degrees,
		// and three enemies of id 56 are present.
		AssertStep("NOW MOVE TO NEXT TRENCH!", At(trench), 90);
		Assert.Equal(3, Units(true, 56).Count);
		Click(trench);
		Program.Wait(0.2f);
		AssertPlayed(112);
		Assert.True(IsShown(Boosters + "ButtonShield"));
		Click(Bottom + "ButtonOfficer");
	}

	[Fact]
	public void ArtilleryTutorialOnLevel2CallsAnOfficerThenFiresAtTheMachineGunGuyAndStartsTheWaves()
	{
		PlayerPrefs.SetInt("level_wins", 1);
		StartLevel(2, true);
		Program.Wait(1.1f);
		// Level 2 opens with one enemy of id 59 and none of id 56 until the tutorial ends.
		SceneItemBaseCtrl machineGunGuy = Assert.Single(Units(true, 59));
		Assert.Empty(Units(true, 56));
		AssertStep("YOU CAN USE ARTILLERY FOR DISTANT ATTACK! LET'S USE ONE.", At(Bottom + "ButtonArtillery"), 90);
		Assert.False(Program.Click(Bottom + "ButtonSoldier"));

		Click(Bottom + "ButtonArtillery");
		Assert.Null(Message());
		// Each step blocks every control except the one it points at, including the button that
		// was just pressed.
		Assert.False(Program.Click(Bottom + "ButtonArtillery"));
		Program.Wait(1);
		AssertStep("OOPS! THERE IS NO OFFICERS! LET'S DEPLOY AN OFFICER FIRST, HE WILL OPERATE ARTILLERY.", At(Bottom + "ButtonOfficer"), 0);
		Assert.False(Program.Click(Bottom + "ButtonArtillery"));
		Click(Bottom + "ButtonOfficer");
		Assert.Single(Units(false, 57));

		Program.Wait(1.5f);
		AssertStep("NOW YOU READY TO USE ARTILLERY", At(Bottom + "ButtonArtillery"), 90);
		Assert.False(Program.Click(Bottom + "ButtonOfficer"));
		Click(Bottom + "ButtonArtillery");
		Program.Wait(1);
		// Dragging left scrolls the camera so the enemy's screen x falls within 0 to 1280 for the
		// TAP HERE step.
		Program.Drag(1200, 300, 100, 300);
		Program.Wait(2);
		Vector3 target = Camera.main.WorldToScreenPoint(machineGunGuy.transform.position);
		Assert.InRange(target.x, 0, 1280);
		AssertStep("TAP HERE!", target, 0);

		int money = SceneController.instance.currentMoney;
		// The tap costs 30 and adds one player unit of id 76; 3.1 s later the tutorial is saved
		// and enemies of id 56 begin to arrive.
		Program.Tap(target.x, 180);
		Assert.Null(Message());
		Assert.Single(Units(false, 76));
		Assert.Equal(money - 30, SceneController.instance.currentMoney);
		Program.Wait(3.1f);
		AssertPlayed(117);
		Assert.NotEmpty(Units(true, 56));
	}

	[Fact]
	public void SwipeTutorialOnLevel3EndsWhenTheCameraReachesTheRightEnd()
	{
		PlayerPrefs.SetInt("level_wins", 2);
		StartLevel(3, true);
		Program.Wait(1.1f);
		AssertStep("SWIPE THE SCREEN TO VIEW THE WHOLE BATTLEFIELD", At(Overlay + "MiddleContainer/ScreenRightPointer"), 90);
		Assert.NotEmpty(Units(true, 56));
		Assert.False(Program.Click(Bottom + "ButtonSoldier"));
		Assert.False(IsShown(Boosters + "ButtonShield"));

		// A 300-pixel drag does not reach the right end, so the tutorial keeps playing.
		Program.Drag(1200, 300, 900, 300);
		Program.Wait(1);
		Assert.True(TutorialController.instance.isTutorialPlaying);
		float cameraX = Camera.main.transform.position.x;
		// A vertical drag leaves the camera's x unchanged.
		Program.Drag(600, 300, 600, 3000);
		Assert.Equal(cameraX, Camera.main.transform.position.x);
		// Two long drags reach the right end, which ends tutorial 118 and unlocks the boosters and
		// the soldier button.
		Program.Drag(1200, 300, 100, 300);
		Program.Drag(1200, 300, 100, 300);
		AssertPlayed(118);
		Assert.True(IsShown(Boosters + "ButtonShield"));
		Click(Bottom + "ButtonSoldier");
	}

	[Fact]
	public void SwipeTutorialLeftByADefeatIsNotEndedByTheNextLevelsSwipe()
	{
		PlayerPrefs.SetInt("level_wins", 2);
		StartLevel(3, true);
		Program.Wait(1.1f);
		// A defeat leaves the tutorial unsaved, and the swipes on level 1 must not mark it as
		// played.
		SceneController.instance.Defeated();
		Click("ResultWindow(Clone)/ButtonOk");
		Click("MainMenuWindow(Clone)/ButtonPlay");
		Click("LevelsWindow(Clone)/LevelsContainer/ButtonLevel1");
		Program.Drag(1200, 300, 100, 300);
		Program.Drag(1200, 300, 100, 300);
		Assert.Equal(0, PlayerPrefs.GetInt("tutorial_118"));
	}
}
