/*
 * Sends an item button's click to SceneController according to the item's kind, and keeps the
 * button's state current. Booster buttons show their remaining count and unlock by level; other
 * items are enabled when money covers their cost.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A unit (56-60), special item (68, 76) or booster pack (106-108) button; only booster buttons
/// have a CountText.
/// </summary>
public class ItemButtonCtrl : MonoBehaviour
{
	public int itemId;
	public Text CountText;

	private Button _button;

	void Awake()
	{
		this._button = GetComponent<Button>();
		this._button.onClick.AddListener(this.OnClick);
	}

	bool _IsBoosterPack()
	{
		// Every id at or above PRODUCTION_2X counts as a booster, so booster ids must stay the
		// highest.
		return this.itemId >= (int)Data.BoosterPackItemIDs.PRODUCTION_2X;
	}

	void OnClick()
	{
		if (this._IsBoosterPack()) {
			// The overlay's count refresh is passed as the callback, so the booster's count
			// updates after the drop.
			SceneController.instance.DropBoosterPacks(this.itemId, GameOverlayWindowCtrl.instance.RefreshBoosterPackItemButtonsCount);
		} else if (this.itemId == (int)Data.SceneItemIDs.MASK || this.itemId == (int)Data.SceneItemIDs.USER_ARTILLERY) {
			SceneController.instance.DropSpecialItem(this.itemId);
		} else {
			SceneController.instance.DropUnit(this.itemId);
		}
	}

	int _GetBoosterPackCount()
	{
		switch (this.itemId) {
		case (int)Data.BoosterPackItemIDs.PRODUCTION_2X:
			return SceneController.instance.boosterProduction2XCount;
		case (int)Data.BoosterPackItemIDs.SHIELD:
			return SceneController.instance.boosterShieldCount;
		// Any booster id other than Production2X and Shield reads the Attack2X count.
		default:
			return SceneController.instance.boosterAttack2XCount;
		}
	}

	/// <summary>
	/// A playing tutorial owns the interactable state (GameOverlayWindowCtrl.DeactivateAllItemButtons).
	/// </summary>
	public void Refresh()
	{
		bool interactable;
		if (this._IsBoosterPack()) {
			this.CountText.text = this._GetBoosterPackCount().ToString();
			interactable = SceneController.instance.currentLevel >= Items.instance.GetBoosterPackItem(this.itemId).unlockLevel;
		} else {
			// An item costing 50 is disabled at 49 money and enabled at 50.
			interactable = SceneController.instance.currentMoney >= Items.instance.GetSceneItemById(this.itemId).cost;
		}

		if (!TutorialController.instance.isTutorialPlaying) {
			this._button.interactable = interactable;
		}
	}

	public void SetInteractable(bool interactable)
	{
		this._button.interactable = interactable;
	}
}
