/*
 * Builds the in-level overlay template under Prefabs and hands it, with the message log item
 * template, to UIController. The ten item buttons come from the parallel arrays names and ids,
 * which must keep the same length and order. A separate TrenchActionButton template is cloned per
 * trench at run time by GameOverlayWindowCtrl.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scene
{
	static void BuildOverlay(Transform prefabs, UIController ui)
	{
		GameObject window = Node("GameOverlayWindow", prefabs);
		GameOverlayWindowCtrl overlay = window.AddComponent<GameOverlayWindowCtrl>();

		Transform bottom = Node("BottomContainer", window.transform).transform;
		overlay.BoosterPackPanel = Node("BoosterPackPanel", window.transform);
		string[] names = { "Soldier", "Officer", "Sniper", "MachineGunGuy", "Flamethrower", "Mask", "Artillery", "Production2X", "Shield", "Attack2X" };
		int[] ids = { 56, 57, 58, 59, 60, 68, 76, 106, 107, 108 };
		overlay.ItemButtons = new ItemButtonCtrl[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			// Ids of 106 and above go to BoosterPackPanel and get a Count label starting at "0";
			// the rest go to BottomContainer. Each button is named "Button" plus its name, such as
			// "ButtonSoldier", and shows the upper-cased name as its caption.
			bool booster = ids[i] >= 106;
			Button button = ButtonNode("Button" + names[i], booster ? overlay.BoosterPackPanel.transform : bottom, names[i].ToUpper());
			ItemButtonCtrl item = button.gameObject.AddComponent<ItemButtonCtrl>();
			item.itemId = ids[i];
			if (booster)
				item.CountText = Label("Count", button.transform, "0");
			overlay.ItemButtons[i] = item;
		}

		overlay.TrenchActionButtonsContainer = Node("TrenchActionButtonsContainer", window.transform).transform;
		Node("ScreenRightPointer", Node("MiddleContainer", window.transform).transform);

		GameObject money = Node("MoneyPanel", window.transform);
		overlay.MoneyPanel = money.AddComponent<ProgressPanelCtrl>();
		overlay.MoneyPanel.ProgressFiller = Node("Filler", money.transform).AddComponent<RectTransform>();
		overlay.MoneyPanel.Text = Node("Text", money.transform).AddComponent<TextMeshProUGUI>();
		overlay.SpecialCoinCountText = Label("SpecialCoinCount", window.transform, "0");
		overlay.PauseButton = ButtonNode("ButtonPause", window.transform, "PAUSE");

		overlay.ArtilleryRangeCircle = Node("ArtilleryRangeCircle", window.transform).AddComponent<RectTransform>();
		// The range circle and target marker start hidden; GameOverlayWindowCtrl turns them on in
		// artillery mode and when a target is shown.
		overlay.ArtilleryRangeCircle.gameObject.SetActive(false);
		overlay.TargetItem = Node("TargetItem", window.transform).AddComponent<RectTransform>();
		overlay.TargetItem.gameObject.SetActive(false);

		GameObject trenchButton = Node("TrenchActionButton", prefabs);
		trenchButton.AddComponent<RectTransform>();
		trenchButton.AddComponent<Button>();
		Label("Text", trenchButton.transform, "ATTACK!");
		overlay.TrenchActionButton = trenchButton.AddComponent<TrenchActionButtonCtrl>();

		GameObject messageLogItem = Node("MessageLogItem", prefabs);
		messageLogItem.AddComponent<MessageLogItemCtrl>().MessageText = messageLogItem.AddComponent<Text>();

		ui.GameOverlayWindow = overlay;
		ui.MessageLogItem = messageLogItem;
	}
}
