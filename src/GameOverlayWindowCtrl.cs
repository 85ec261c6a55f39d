/*
 * Runs the in-level screen. Each frame it redraws the money panel and item buttons, and it hides
 * the target marker once its time has passed. Trench buttons are kept one per trench index,
 * created by ShowTrenchActionButton, destroyed by HideTrenchActionButton and cleared by
 * OnLevelLoaded. All screen positions come from Camera.main.WorldToScreenPoint, and
 * OnUpdateScenePan repeats them after the camera moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-level screen. World-anchored items (trench buttons, the artillery range circle, the
/// target marker) are placed at screen points and placed again when the camera pans.
/// </summary>
public class GameOverlayWindowCtrl : ClosableWindowCtrl
{
	public static GameOverlayWindowCtrl instance;

	public GameObject BoosterPackPanel;
	public Transform TrenchActionButtonsContainer;
	public ItemButtonCtrl[] ItemButtons;
	public ProgressPanelCtrl MoneyPanel;
	public Text SpecialCoinCountText;
	public Button PauseButton;
	public TrenchActionButtonCtrl TrenchActionButton;
	public RectTransform ArtilleryRangeCircle;
	public RectTransform TargetItem;

	/// <summary>
	/// Keyed by trench index, so a trench never gets two buttons.
	/// </summary>
	private Dictionary<int, TrenchActionButtonCtrl> _trenchActionButtons = new Dictionary<int, TrenchActionButtonCtrl>();
	private Vector3 _targetPosition;
	private float _targetHideTime;

	void Awake()
	{
		instance = this;
		this.PauseButton.onClick.AddListener(() => UIController.instance.ShowPauseWindow());
	}

	/// <summary>
	/// Money also comes from the refill timer and from kills, so the panel is refreshed each frame.
	/// </summary>
	void Update()
	{
		this.RefreshMoneyPanelAndItemButtons();

		if (this.TargetItem.gameObject.activeSelf && Time.time >= this._targetHideTime) {
			this.TargetItem.gameObject.SetActive(false);
		}
	}

	public void OnLevelLoaded()
	{
		foreach (TrenchActionButtonCtrl button in this._trenchActionButtons.Values) {
			Destroy(button.gameObject);
		}
		// Destroy only takes effect at the end of the frame, so the entries are dropped here to
		// keep them from being placed or reused.
		this._trenchActionButtons.Clear();

		this.ArtilleryRangeCircle.gameObject.SetActive(false);
		this.TargetItem.gameObject.SetActive(false);
		this.BoosterPackPanel.SetActive(true);
		this.TrenchActionButtonsContainer.gameObject.SetActive(true);

		this.RefreshMoneyPanelAndItemButtons();
		this.RefreshSpecialCoinCountText();
	}

	public void RefreshMoneyPanelAndItemButtons()
	{
		SceneController scene = SceneController.instance;
		this.MoneyPanel.SetText(scene.currentMoney + "/" + scene.moneyMax);
		// Progress is money divided by the cap as a float: 30 of 120 gives 0.25, and the text
		// reads "30/120".
		this.MoneyPanel.SetProgress((float)scene.currentMoney / scene.moneyMax);
		this._RefreshItemButtons();
	}

	public void RefreshSpecialCoinCountText()
	{
		this.SpecialCoinCountText.text = SceneController.instance.specialCoinCount.ToString();
	}

	public void RefreshBoosterPackItemButtonsCount()
	{
		this._RefreshItemButtons();
	}

	public void OnUnitKilled()
	{
		this._RefreshItemButtons();
	}

	void _RefreshItemButtons()
	{
		foreach (ItemButtonCtrl button in this.ItemButtons) {
			button.Refresh();
		}
	}

	public void DeactivateAllItemButtons(ItemButtonCtrl except)
	{
		foreach (ItemButtonCtrl button in this.ItemButtons) {
			// Only except stays interactable, and passing null disables every button.
			// ItemButtonCtrl.Refresh leaves this state alone while a tutorial plays.
			button.SetInteractable(button == except);
		}
	}

	public void ShowTrenchActionButton(int trenchIndex)
	{
		// A repeat call for a trench that already has a button does nothing.
		if (this._trenchActionButtons.ContainsKey(trenchIndex)) {
			return;
		}

		// TutorialController finds it as "TrenchActionButtonsContainer/TrenchActionButton(Clone)".
		TrenchActionButtonCtrl button = Utils.CreateInstance(this.TrenchActionButton.gameObject, this.TrenchActionButtonsContainer.gameObject, true).GetComponent<TrenchActionButtonCtrl>();
		button.trenchIndex = trenchIndex;
		this._trenchActionButtons[trenchIndex] = button;
		this._PlaceTrenchActionButton(button);
	}

	public void HideTrenchActionButton(int trenchIndex)
	{
		TrenchActionButtonCtrl button;
		if (this._trenchActionButtons.TryGetValue(trenchIndex, out button)) {
			Destroy(button.gameObject);
			this._trenchActionButtons.Remove(trenchIndex);
		}
	}

	void _PlaceTrenchActionButton(TrenchActionButtonCtrl button)
	{
		// trenchIndex must fall within the stage's Trenches array, 0 to 4 in the built scene.
		Vector3 trench = SceneController.instance.stage.WaypointsHelper.Trenches[button.trenchIndex].position;
		button.transform.position = Camera.main.WorldToScreenPoint(trench);
	}

	public void OnArtilleryMode()
	{
		// The circle is shown only while an officer controls artillery; without one, the reset
		// below returns early.
		this.ArtilleryRangeCircle.gameObject.SetActive(SceneController.instance.artilleryControllingOfficer != null);
		this.ResetArtilleryRangeCirclePosition();
	}

	public void OnExitArtilleryMode()
	{
		this.ArtilleryRangeCircle.gameObject.SetActive(false);
	}

	/// <summary>
	/// The circle's size is the user artillery's radius measured in screen pixels at the officer.
	/// </summary>
	public void ResetArtilleryRangeCirclePosition()
	{
		SceneItemBaseCtrl officer = SceneController.instance.artilleryControllingOfficer;
		if (officer == null) {
			return;
		}

		Vector3 center = Camera.main.WorldToScreenPoint(officer.transform.position);
		Vector3 edge = Camera.main.WorldToScreenPoint(officer.transform.position + Vector3.right * Items.instance.GetSceneItemById((int)Data.SceneItemIDs.USER_ARTILLERY).radius);
		// The diameter is twice the pixel distance from the officer to a point one radius to its
		// right: an edge 250 pixels right of center gives a 500-pixel circle.
		float diameter = 2f * (edge.x - center.x);
		this.ArtilleryRangeCircle.position = center;
		this.ArtilleryRangeCircle.sizeDelta = new Vector2(diameter, diameter);
	}

	public void ShowTargetItem(Vector3 position, float time)
	{
		// The world position is kept so pans can project the marker again; calling this again
		// restarts the hide timer.
		this._targetPosition = position;
		this._targetHideTime = Time.time + time;
		this.TargetItem.gameObject.SetActive(true);
		this.TargetItem.position = Camera.main.WorldToScreenPoint(position);
	}

	public void OnUpdateScenePan()
	{
		// Pan inertia can outlast the level, whose stage is gone by then.
		if (SceneController.instance.stage == null) {
			return;
		}

		foreach (TrenchActionButtonCtrl button in this._trenchActionButtons.Values) {
			this._PlaceTrenchActionButton(button);
		}
		this.ResetArtilleryRangeCirclePosition();
		// The marker is placed again even while hidden, so it is in the right place when next
		// shown.
		this.TargetItem.position = Camera.main.WorldToScreenPoint(this._targetPosition);
	}
}
