/*
 * Builds one template per window under Prefabs and stores each on UIController. Window<T> names
 * the node after the type with "Ctrl" removed, such as "MainMenuWindow", and gives it a "Title"
 * label. Buttons and labels are then added as children and assigned to the window's fields, which
 * the windows' Awake methods read.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	static void BuildWindows(Transform prefabs, UIController ui)
	{
		ui.CompanyLogoWindow = Window<CompanyLogoWindowCtrl>(prefabs, "COMPANY LOGO");
		ui.SplashScreenWindow = Window<SplashScreenWindowCtrl>(prefabs, "LOADING");

		MainMenuWindowCtrl mainMenu = Window<MainMenuWindowCtrl>(prefabs, "MAIN MENU");
		mainMenu.PlayButton = ButtonNode("ButtonPlay", mainMenu.transform, "PLAY");
		ui.MainMenuWindow = mainMenu;

		LevelsWindowCtrl levels = Window<LevelsWindowCtrl>(prefabs, "LEVELS");
		levels.LevelsContainer = Node("LevelsContainer", levels.transform);
		// The level button template sits under Prefabs rather than inside the window;
		// LevelsWindowCtrl clones it into LevelsContainer once per level.
		levels.LevelButton = ButtonNode("LevelButton", prefabs, "LEVEL").gameObject;
		levels.BackButton = ButtonNode("ButtonBack", levels.transform, "BACK");
		ui.LevelsWindow = levels;

		PauseWindowCtrl pause = Window<PauseWindowCtrl>(prefabs, "PAUSED");
		pause.ResumeButton = ButtonNode("ButtonResume", pause.transform, "RESUME");
		pause.SoundButton = ButtonNode("ButtonSound", pause.transform, "SOUND ON");
		// Passing true lets GetComponentInChildren find the caption even though the template
		// hierarchy is inactive.
		pause.SoundText = pause.SoundButton.GetComponentInChildren<Text>(true);
		pause.QuitButton = ButtonNode("ButtonQuit", pause.transform, "QUIT");
		ui.PauseWindow = pause;

		ResultWindowCtrl result = Window<ResultWindowCtrl>(prefabs, "RESULT");
		result.ResultText = Label("TextResult", result.transform, "");
		result.StatsText = Label("TextStats", result.transform, "");
		result.OkButton = ButtonNode("ButtonOk", result.transform, "OK");
		ui.ResultWindow = result;

		BoosterPackPurchaseWindowCtrl purchase = Window<BoosterPackPurchaseWindowCtrl>(prefabs, "BOOSTER PACK");
		purchase.NameText = Label("TextName", purchase.transform, "");
		purchase.DescriptionText = Label("TextDescription", purchase.transform, "");
		purchase.CostText = Label("TextCost", purchase.transform, "");
		purchase.CoinsText = Label("TextCoins", purchase.transform, "");
		purchase.BuyButton = ButtonNode("ButtonBuy", purchase.transform, "BUY");
		purchase.WatchAdButton = ButtonNode("ButtonWatchAd", purchase.transform, "WATCH AD");
		purchase.CloseButton = ButtonNode("ButtonClose", purchase.transform, "CLOSE");
		ui.BoosterPackPurchaseWindow = purchase;

		TutorialWindowCtrl tutorial = Window<TutorialWindowCtrl>(prefabs, "TUTORIAL");
		tutorial.DescriptionText = Label("TextDescription", tutorial.transform, "");
		tutorial.OkButton = ButtonNode("ButtonOk", tutorial.transform, "OK");
		ui.TutorialWindow = tutorial;

		// Both tutorial windows get the title "TUTORIAL", but their node names differ because they
		// come from different types.
		TutorialMessageWindowCtrl message = Window<TutorialMessageWindowCtrl>(prefabs, "TUTORIAL");
		message.MessageText = Label("TextMessage", message.transform, "");
		ui.TutorialMessageWindow = message;

		GameObject arrow = Node("TutorialArrow", prefabs);
		arrow.AddComponent<RectTransform>();
		ui.TutorialArrow = arrow.AddComponent<TutorialArrowCtrl>();
	}

	static T Window<T>(Transform prefabs, string title) where T : ClosableWindowCtrl
	{
		T window = Node(typeof(T).Name.Replace("Ctrl", ""), prefabs).AddComponent<T>();
		window.Title = Label("Title", window.transform, title);
		return window;
	}
}
