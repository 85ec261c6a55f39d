/*
 * Acts as the scene-wide entry point that opens each game window through WindowController and
 * manages the message log and tutorial arrows. Every window request here passes noQueue true, so
 * windows appear at once instead of entering the queue, and all but the levels window pass a fixed
 * singleton key so repeated calls reactivate one stored instance. The static instance is set in
 * Awake, so callers must not use it before this object has awakened. While a tutorial plays, the
 * pause window and message log are suppressed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class UIController : MonoBehaviour
{
	public static UIController instance;

	public CompanyLogoWindowCtrl CompanyLogoWindow;
	public SplashScreenWindowCtrl SplashScreenWindow;
	public GameOverlayWindowCtrl GameOverlayWindow;
	public ResultWindowCtrl ResultWindow;
	public MainMenuWindowCtrl MainMenuWindow;
	public LevelsWindowCtrl LevelsWindow;
	public PauseWindowCtrl PauseWindow;
	public GameObject MessageLogItem;
	public BoosterPackPurchaseWindowCtrl BoosterPackPurchaseWindow;
	public TutorialWindowCtrl TutorialWindow;
	public TutorialMessageWindowCtrl TutorialMessageWindow;
	public TutorialArrowCtrl TutorialArrow;

	public GameObject Design;

	public GameObject MessageLogContainer;

	public GameObject FPSCounter;

	void Awake()
	{
		instance = this;
		Design.SetActive(false);
		// The FPS counter is visible only when the configured environment string equals
		// "development"; any other value hides it.
		FPSCounter.SetActive(__Config.env == "development");
	}

	public void Init()
	{
	}

	public void ShowGameOverlayWindow()
	{
		WindowController.instance.ShowWindow(GameOverlayWindow, new ClosableWindowOptions() { noQueue = true, singleton = "game_overlay_window" });
	}

	public void ShowResultWindow(bool victory)
	{
		WindowController.instance.ShowWindow(ResultWindow, new ResultWindowOptions() { noQueue = true, singleton = "result_window", victory = victory });
	}

	public void ShowCompanyLogoWindow()
	{
		WindowController.instance.ShowWindow(CompanyLogoWindow, new ClosableWindowOptions() { noQueue = true, singleton = "company_logo_window" });
	}

	public void ShowSplashScreenWindow()
	{
		WindowController.instance.ShowWindow(SplashScreenWindow, new ClosableWindowOptions() { noQueue = true, singleton = "splash_screen_window" });
	}

	public void ShowMainMenuWindow()
	{
		WindowController.instance.ShowWindow(MainMenuWindow, new ClosableWindowOptions() { noQueue = true, singleton = "main_menu_window" });
	}

	public void ShowBoosterPackPurchaseWindow(int itemId, System.Action OnSuccess)
	{
		WindowController.instance.ShowWindow(BoosterPackPurchaseWindow, new BoosterPackPurchaseWindowOptions() { noQueue = true, singleton = "boster_pack_purchase_window", itemId = itemId, OnSuccess = OnSuccess });
	}

	public void ShowLevelsWindow()
	{
		// No singleton key here, so each call creates a fresh levels window under the overlay
		// instead of reusing one.
		WindowController.instance.ShowWindow(LevelsWindow, new ClosableWindowOptions() { noQueue = true });
	}

	public void OnLevelLoaded()
	{
		// The overlay window is shown first, so it is created or reactivated before its static
		// instance is told the level has loaded.
		ShowGameOverlayWindow();
		GameOverlayWindowCtrl.instance.OnLevelLoaded();
	}

	public void OnLevelUnloaded()
	{
		GameOverlayWindowCtrl.instance.Close();
	}

	public void OnUnitReachedTrench(SceneItemBaseCtrl unit)
	{
		// Only units whose data has runAndHit set get a trench action button; other units are
		// ignored.
		if (!unit.itemData.runAndHit)
		{
			return;
		}

		GameOverlayWindowCtrl.instance.ShowTrenchActionButton(unit.currentTrenchIndex);
	}

	public void ShowPauseWindow()
	{
		// Pausing is blocked while a tutorial plays, so the call silently does nothing then.
		if (TutorialController.instance.isTutorialPlaying)
		{
			return;
		}

		WindowController.instance.ShowWindow(PauseWindow, new ClosableWindowOptions() { noQueue = true, singleton = "pause_window" });
	}

	public void ShowMessageLog(string message, Color color, bool topPriority = false)
	{
		if (TutorialController.instance.isTutorialPlaying)
		{
			return;
		}

		// The log holds at most three items. At three, the item at index 2 is destroyed before the
		// new one is added, at once, so a second message in the same frame counts three again.
		if (MessageLogContainer.transform.childCount == 3)
		{
			DestroyImmediate(MessageLogContainer.transform.GetChild(2).gameObject);
		}

		var messageLogItemInstance = Utils.CreateInstance(MessageLogItem, MessageLogContainer, true);

		var messageLogItemInstanceCtrl = messageLogItemInstance.GetComponent<MessageLogItemCtrl>();

		// Top priority messages move to the first sibling slot; otherwise the item keeps whatever
		// position CreateInstance gives it.
		if (topPriority)
		{
			messageLogItemInstanceCtrl.transform.SetAsFirstSibling();
		}

		messageLogItemInstanceCtrl.SetMessage(message, color);
	}

	public void ShowTutorialWindow(int itemId)
	{
		WindowController.instance.ShowWindow(TutorialWindow, new TutorialWindowOptions() { noQueue = true, singleton = "tutorial_window", itemId = itemId });
	}

	public void ShowTutorialMessageWindow(string message, float delay)
	{
		// Returns at once; the window opens later from a coroutine run by this component, so it
		// depends on this object staying active.
		StartCoroutine(_ShowTutorialMessageWindow(message, delay));
	}

	IEnumerator _ShowTutorialMessageWindow(string message, float delay)
	{
		// WaitForSeconds counts scaled time, so with Time.timeScale at zero the window would not
		// open until time resumes.
		yield return new WaitForSeconds(delay);

		WindowController.instance.ShowWindow(TutorialMessageWindow, new TutorialMessageWindowOptions() { noQueue = true, singleton = "tutorial_message_window", message = message });
	}

	public void ShowTutorialArrow(GameObject target, float angle)
	{
		// Each call adds a new arrow under the window overlay; this method keeps no reference to
		// it and removes no earlier arrows.
		var tutorialArrowInstance = Utils.CreateInstance(TutorialArrow.gameObject, WindowController.instance.Overlay, true);

		var tutorialArrowInstanceCtrl = tutorialArrowInstance.GetComponent<TutorialArrowCtrl>();

		tutorialArrowInstanceCtrl.SetTarget(target);
		tutorialArrowInstanceCtrl.SetAngle(angle);
	}
}
