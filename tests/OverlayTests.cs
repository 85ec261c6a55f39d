/*
 * Drives the in-game overlay through clicks: the soldier button against money and the unit cap,
 * the length of the message log, the trench button's advance, and the booster buttons against
 * owned counts and level locks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OverlayTests : GameTest
{
	const string TrenchButton = Overlay + "TrenchActionButtonsContainer/TrenchActionButton(Clone)";

	[Fact]
	public void SoldierButtonSpendsItsCostUpToTheCapThenSaysReachedMaximum()
	{
		Random.InitState(1);
		StartLevel(1);
		SceneController scene = SceneController.instance;
		Click(Bottom + "ButtonSoldier");
		// With seed 1, after one soldier purchase the money panel reads 95 of 200.
		Assert.Equal("95/200", GameObject.Find(Overlay + "MoneyPanel/Text").GetComponent<TextMeshProUGUI>().text);
		Assert.Equal(Data.State.WALK, Assert.Single(Units(false, 56)).RenderHelper.prefab._currentState);

		// Ten soldiers in all cost the 100 that totalExpense shows, leaving 5, and the eleventh
		// click is not taken.
		for (int i = 0; i < 9; i++)
			Click(Bottom + "ButtonSoldier");
		Assert.Equal(10, Units(false, 56).Count);
		Assert.Equal(5, scene.currentMoney);
		Assert.False(Program.Click(Bottom + "ButtonSoldier"));

		// After a second of refill there is money again, so the next refusal comes from the cap of
		// 10: the message appears and nothing is spent.
		Program.Wait(1);
		int money = scene.currentMoney;
		Assert.DoesNotContain("Reached maximum!", Program.Show());
		Click(Bottom + "ButtonSoldier");
		Assert.Contains("Reached maximum!", Program.Show());
		Assert.Equal(money, scene.currentMoney);
		Assert.Equal(100, scene.totalExpense);
		Assert.Equal(10, Units(false, 56).Count);

		// The fourth and fifth messages come in the same frame.
		for (int i = 0; i < 6; i++)
		{
			UIController.instance.ShowMessageLog("Message " + i, Color.white);
			if (i != 3)
				PlayerLoop.Frame(Program.FrameTime);
		}
		// Six messages, two of them in the same frame, leave three entries in the container.
		Assert.Equal(3, UIController.instance.MessageLogContainer.transform.childCount);
	}

	[Fact]
	public void TrenchButtonSendsItsTrenchsSoldiersToTheNextTrench()
	{
		Random.InitState(1);
		StartLevel(1);
		Click(Bottom + "ButtonSoldier");
		Click(Bottom + "ButtonSoldier");
		Program.Wait(3);
		// The button hides while the soldiers move; they are between x 2 and 4 after one second
		// and at x 8 after four, where the button returns for trench 1.
		Click(TrenchButton);
		Assert.False(IsShown(TrenchButton));

		Program.Wait(1);
		Assert.All(Units(false, 56), soldier => Assert.InRange(soldier.currentPositionX, 2f, 4f));
		Program.Wait(3);
		Assert.All(Units(false, 56), soldier => Assert.Equal(8f, soldier.currentPositionX));
		Assert.Equal(1, GameObject.Find(TrenchButton).GetComponent<TrenchActionButtonCtrl>().trenchIndex);
	}

	[Fact]
	public void BoosterButtonsBuyWhenNoneOwnedUseOneOwnedAndLockBelowTheirLevel()
	{
		// Three production boosters are owned, so that button uses one instead of opening the
		// purchase window.
		PlayerPrefs.SetInt("booster_production_2x_count", 3);
		Random.InitState(1);
		StartLevel(1);
		SceneController scene = SceneController.instance;
		Click(Boosters + "ButtonShield");
		Assert.True(IsShown("BoosterPackPurchaseWindow(Clone)"));
		Assert.False(scene.isShieldBoosterPackActive);
		Click("BoosterPackPurchaseWindow(Clone)/ButtonClose");

		Program.Wait(0.5f);
		Click(Boosters + "ButtonProduction2X");
		Assert.False(IsShown("BoosterPackPurchaseWindow(Clone)"));
		Assert.Equal(2, PlayerPrefs.GetInt("booster_production_2x_count"));
		Assert.Equal("2", GameObject.Find(Boosters + "ButtonProduction2X/Count").GetComponent<Text>().text);
		int money = scene.currentMoney;
		Program.Wait(1);
		// The used booster raises the refill to 10 per second.
		Assert.Equal(money + 10, scene.currentMoney);

		// On level 1 the attack booster click is not taken.
		Assert.False(Program.Click(Boosters + "ButtonAttack2X"));
	}
}
