/*
 * Plays scripted tutorials. CheckTutorialNeededAndPlay takes the first tutorial item of a level
 * that has not been won yet, unless that item is already stored as played. PlayTutorial sets
 * isTutorialPlaying, which makes the stage's Init skip its waves, and after one second dispatches
 * on eventName to the soldiers, artillery or swipe flow. Each flow is a chain of steps advanced by
 * a button listener, a ground tap or the camera reaching the right edge; each handler removes
 * itself and starts the next step, keeping it in _tutorialCoroutine so it can be stopped. Finished
 * flows stop the tutorial and mark it played in LocalStore, and OnLevelUnloaded tears down
 * whatever is still hooked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
	public static TutorialController instance;

	/// <summary>
	/// Read by StageItemBaseCtrl.Init to decide whether units and waves start.
	/// </summary>
	public bool isTutorialPlaying;

	/// <summary>
	/// Holds only the most recently started step, so this is the only coroutine that stopping can
	/// reach.
	/// </summary>
	private IEnumerator _tutorialCoroutine;

	private ItemButtonCtrl _soldierButton;
	private TrenchActionButtonCtrl _trenchActionButton;
	/// <summary>
	/// Counts presses on the soldier button; the fifth press advances the soldiers flow.
	/// </summary>
	private int _soldierButtonClickCount;

	private SceneItemBaseCtrl _machineGunGuy;
	private ItemButtonCtrl _artilleryButton;
	private ItemButtonCtrl _officerButton;

	void Awake()
	{
		TutorialController.instance = this;
		this.isTutorialPlaying = false;
	}

	public void StartTutorial()
	{
	}

	public bool CheckTutorialNeededAndPlay(int level)
	{
		// A level already won never replays its tutorial.
		if (SceneController.instance.levelWins >= level) {
			return false;
		}

		List<Data.TutorialItemData> tutorialItems = Items.instance.GetTutorialItems (level);
		if (tutorialItems.Count > 0) {
			// Only the first tutorial item of a level is considered, even when more are returned.
			Data.TutorialItemData item = tutorialItems [0];
			if (this._IsTutorialPlayedAlready(item.itemId))
			{
				return false;
			}
			this.PlayTutorial (item);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes the button and camera listeners so a later level does not advance a finished tutorial.
	/// </summary>
	public void OnLevelUnloaded()
	{
		this._StopTutorialCoroutines ();
		this.isTutorialPlaying = false;
		CameraController.instance.OnTapGround -= this.OnTapGroundEvent;
		CameraController.instance.OnCameraReachedRight -= this.OnCameraReachedRightEvent;

		if (TutorialMessageWindowCtrl.instance != null) {
			TutorialMessageWindowCtrl.instance.Close ();
		}

		if (TutorialArrowCtrl.instance != null) {
			GameObject.Destroy (TutorialArrowCtrl.instance.gameObject);
		}

		if (this._soldierButton != null) {
			this._soldierButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickSoldierButtonListener);
		}

		if (this._trenchActionButton != null) {
			this._trenchActionButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickTrenchActionButtonListener);
		}
	}

	private bool _IsTutorialPlayedAlready(int itemId)
	{
		return LocalStore.instance.IsTutorialPlayed (itemId);
	}

	private void _StopTutorialCoroutines()
	{
		if (this._tutorialCoroutine != null) {
			StopCoroutine (this._tutorialCoroutine);
		}
	}

	public void PlayTutorial(Data.TutorialItemData tutorialItem)
	{
		this.isTutorialPlaying = true;

		UIController.instance.ShowTutorialWindow (tutorialItem.itemId);

		// A still-running earlier step is stopped before the new flow starts.
		this._StopTutorialCoroutines ();

		this._tutorialCoroutine = this._PlayTutorial (tutorialItem);
		StartCoroutine (this._tutorialCoroutine);
	}

	public void StopTutorial()
	{
		this.isTutorialPlaying = false;
		this._StopTutorialCoroutines ();
	}

	IEnumerator _PlayTutorial(Data.TutorialItemData tutorialItem)
	{
		yield return new WaitForSeconds (1f);

		// An eventName that matches no case just ends the coroutine, and isTutorialPlaying stays
		// true.
		switch (tutorialItem.eventName) {
		case "TUTORIAL_SOLDIERS":
			this._PlayTutorialSoldiersStep1 ();
			break;

		case "TUTORIAL_ARTILLERY":
			this._PlayTutorialArtilleryStep1 ();
			break;

		case "TUTORIAL_SWIPE":
			this._PlayTutorialSwipeStep1 ();
			break;
		}
	}

	void _PlayTutorialSoldiersStep1()
	{
		GameOverlayWindowCtrl.instance.BoosterPackPanel.SetActive (false);

		this._soldierButtonClickCount = 0;

		// Buttons are found by their path in the overlay hierarchy, so renaming those objects
		// breaks the lookup.
		this._soldierButton = GameObject.Find ("GameOverlayWindow(Clone)/BottomContainer/ButtonSoldier").GetComponent<ItemButtonCtrl>();
		UIController.instance.ShowTutorialMessageWindow ("FIRST DEPLOY SOME SOLDIERS!", 0f);
		UIController.instance.ShowTutorialArrow (this._soldierButton.gameObject, 0f);
		this._soldierButton.GetComponent<Button> ().onClick.AddListener (this.OnClickSoldierButtonListener);
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (this._soldierButton);

		// Trench action buttons are hidden until the second soldiers step shows them.
		GameOverlayWindowCtrl.instance.TrenchActionButtonsContainer.gameObject.SetActive (false);
	}

	IEnumerator _PlayTutorialSoldiersStep2 ()
	{
		// StartCoroutine runs this body up to the first yield right away, so the listener is
		// removed on the fifth click itself and later clicks do nothing.
		this._soldierButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickSoldierButtonListener);
		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (null);
		yield return new WaitForSeconds (2.0f);
		for (int i = 0; i < 3; i++) {
			// Three SOLDIER units are spawned through DropEnemy, 0.2 s apart.
			SceneController.instance.DropEnemy ((int)Data.SceneItemIDs.SOLDIER);
			yield return new WaitForSeconds (0.2f);
		}
		GameOverlayWindowCtrl.instance.TrenchActionButtonsContainer.gameObject.SetActive (true);

		// The first clone under the container that matches this path becomes the tutorial's
		// target.
		this._trenchActionButton = GameObject.Find ("TrenchActionButtonsContainer/TrenchActionButton(Clone)").GetComponent<TrenchActionButtonCtrl>();
		this._trenchActionButton.GetComponent<Button> ().onClick.AddListener (this.OnClickTrenchActionButtonListener);
		UIController.instance.ShowTutorialMessageWindow ("NOW MOVE TO NEXT TRENCH!", 0f);
		UIController.instance.ShowTutorialArrow (this._trenchActionButton.gameObject, 90f);
	}

	IEnumerator _PlayTutorialSoldiersStep3 ()
	{
		this._trenchActionButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickTrenchActionButtonListener);
		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		yield return new WaitForSeconds (0.1f);
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (null);
		GameOverlayWindowCtrl.instance.BoosterPackPanel.SetActive (true);
		this.StopTutorial ();
		LocalStore.instance.MarkTutorialAsPlayed ((int)Data.TutorialIDs.TUTORIAL_SOLDIERS);
	}

	public void OnClickSoldierButtonListener()
	{
		this._soldierButtonClickCount++;
		if (this._soldierButtonClickCount >= 5) {
			// Assigning inside the call stores the new step, so a later stop targets it.
			StartCoroutine (this._tutorialCoroutine = this._PlayTutorialSoldiersStep2 ());
		}
	}

	public void OnClickTrenchActionButtonListener()
	{
		StartCoroutine (this._tutorialCoroutine = this._PlayTutorialSoldiersStep3 ());
	}

	void _PlayTutorialArtilleryStep1()
	{
		GameOverlayWindowCtrl.instance.BoosterPackPanel.SetActive (false);

		// The dropped unit is kept so the tap step can point the arrow at it.
		this._machineGunGuy = SceneController.instance.DropEnemy ((int)Data.SceneItemIDs.MACHINEGUNGUY);

		this._artilleryButton = GameObject.Find ("GameOverlayWindow(Clone)/BottomContainer/ButtonArtillery").GetComponent<ItemButtonCtrl>();
		UIController.instance.ShowTutorialMessageWindow ("YOU CAN USE ARTILLERY FOR DISTANT ATTACK! LET'S USE ONE.", 0f);
		UIController.instance.ShowTutorialArrow (this._artilleryButton.gameObject, 90f);
		this._artilleryButton.GetComponent<Button> ().onClick.AddListener (this.OnClickArtilleryButtonListener);
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (this._artilleryButton);

		GameOverlayWindowCtrl.instance.TrenchActionButtonsContainer.gameObject.SetActive (false);
	}

	IEnumerator _PlayTutorialArtilleryStep2()
	{
		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (null);
		yield return new WaitForSeconds (1f);

		this._officerButton = GameObject.Find ("GameOverlayWindow(Clone)/BottomContainer/ButtonOfficer").GetComponent<ItemButtonCtrl>();
		UIController.instance.ShowTutorialMessageWindow ("OOPS! THERE IS NO OFFICERS! LET'S DEPLOY AN OFFICER FIRST, HE WILL OPERATE ARTILLERY.", 0f);
		UIController.instance.ShowTutorialArrow (this._officerButton.gameObject, 0f);
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (this._officerButton);
		this._officerButton.GetComponent<Button> ().onClick.AddListener (this.OnClickOfficerButtonListener);
	}

	IEnumerator _PlayTutorialArtilleryStep3()
	{
		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (null);
		yield return new WaitForSeconds (1.5f);

		UIController.instance.ShowTutorialMessageWindow ("NOW YOU READY TO USE ARTILLERY", 0f);
		UIController.instance.ShowTutorialArrow (this._artilleryButton.gameObject, 90f);
		// The second artillery press uses a separate listener, which leads to the tap step instead
		// of repeating the officer step.
		this._artilleryButton.GetComponent<Button> ().onClick.AddListener (this.OnClickArtilleryButtonFinalListener);
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (this._artilleryButton);
		GameOverlayWindowCtrl.instance.TrenchActionButtonsContainer.gameObject.SetActive (false);
	}

	IEnumerator _PlayTutorialArtilleryStep4()
	{
		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (null);
		yield return new WaitForSeconds (1f);

		UIController.instance.ShowTutorialMessageWindow ("TAP HERE!", 0f);
		UIController.instance.ShowTutorialArrow (this._machineGunGuy.gameObject, 0f);

		// The stage's own OnTapGround may also receive this tap; this handler only advances the
		// tutorial.
		CameraController.instance.OnTapGround += OnTapGroundEvent;
	}

	IEnumerator _PlayTutorialArtilleryStep5()
	{
		yield return new WaitForSeconds (3f);
		this.StopTutorial ();

		// isTutorialPlaying was cleared just before this by StopTutorial, so Init now starts the
		// garrisons, waves and intro messages.
		SceneController.instance.stage.Init ();

		GameOverlayWindowCtrl.instance.TrenchActionButtonsContainer.gameObject.SetActive (true);

		LocalStore.instance.MarkTutorialAsPlayed ((int)Data.TutorialIDs.TUTORIAL_ARTILLERY);
	}

	public void OnClickArtilleryButtonListener()
	{
		this._artilleryButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickArtilleryButtonListener);
		StartCoroutine (this._tutorialCoroutine = this._PlayTutorialArtilleryStep2 ());
	}

	public void OnClickOfficerButtonListener()
	{
		this._officerButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickOfficerButtonListener);
		StartCoroutine (this._tutorialCoroutine = this._PlayTutorialArtilleryStep3 ());
	}

	public void OnClickArtilleryButtonFinalListener()
	{
		this._artilleryButton.GetComponent<Button> ().onClick.RemoveListener (this.OnClickArtilleryButtonFinalListener);
		StartCoroutine (this._tutorialCoroutine = this._PlayTutorialArtilleryStep4 ());
	}

	public void OnTapGroundEvent(CameraController.CameraEvent evt)
	{
		// The handler removes itself first, so only the first ground tap advances the flow.
		CameraController.instance.OnTapGround -= OnTapGroundEvent;
		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		StartCoroutine (this._tutorialCoroutine = this._PlayTutorialArtilleryStep5 ());
	}

	void _PlayTutorialSwipeStep1()
	{
		// The flag is cleared around Init so the stage starts its units and waves, then set again
		// so the swipe flow counts as playing.
		this.isTutorialPlaying = false;
		SceneController.instance.stage.Init ();
		this.isTutorialPlaying = true;

		GameOverlayWindowCtrl.instance.BoosterPackPanel.SetActive (false);

		GameObject screenRightPointer = GameObject.Find ("GameOverlayWindow(Clone)/MiddleContainer/ScreenRightPointer");
		UIController.instance.ShowTutorialMessageWindow ("SWIPE THE SCREEN TO VIEW THE WHOLE BATTLEFIELD", 0f);
		UIController.instance.ShowTutorialArrow (screenRightPointer, 90f);
		GameOverlayWindowCtrl.instance.DeactivateAllItemButtons (null);

		CameraController.instance.OnCameraReachedRight += this.OnCameraReachedRightEvent;
	}

	void OnCameraReachedRightEvent()
	{
		CameraController.instance.OnCameraReachedRight -= this.OnCameraReachedRightEvent;

		this.StopTutorial ();

		TutorialMessageWindowCtrl.instance.Close ();
		TutorialArrowCtrl.instance.Close ();
		GameOverlayWindowCtrl.instance.BoosterPackPanel.SetActive (false);
		// Switching the panel off and on fires OnDisable and OnEnable on its components before it
		// is shown again.
		GameOverlayWindowCtrl.instance.BoosterPackPanel.SetActive (true);

		LocalStore.instance.MarkTutorialAsPlayed ((int)Data.TutorialIDs.TUTORIAL_SWIPE);
	}
}
