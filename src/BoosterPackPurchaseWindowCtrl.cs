/*
 * Shows a booster pack's name, description and cost with the player's coin count, and buys it
 * either outright or after a reward ad. SetOptions must run before any button is pressed, since
 * _Purchase reads _options. A successful purchase closes the window and drops the pack, with
 * OnSuccess passed on to DropBoosterPacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterPackPurchaseWindowOptions : ClosableWindowOptions {
	public int itemId;
	public System.Action OnSuccess;
}

public class BoosterPackPurchaseWindowCtrl : ClosableWindowCtrl
{
	public Text NameText;
	public Text DescriptionText;
	public Text CostText;
	public Text CoinsText;
	public Button BuyButton;
	public Button WatchAdButton;
	public Button CloseButton;

	private BoosterPackPurchaseWindowOptions _options;

	void Awake()
	{
		BuyButton.onClick.AddListener(() => _Purchase(false));
		WatchAdButton.onClick.AddListener(() => AdController.instance.ShowRewardAd(() =>
		{
			// The ad view is recorded before the purchase is attempted, so it counts even if
			// PurchaseBoosterPack refuses.
			LocalStore.instance.RegisterNewAdViewCount();
			_Purchase(true);
		}));
		CloseButton.onClick.AddListener(Close);
	}

	public override void SetOptions(ClosableWindowOptions options)
	{
		base.SetOptions(options);
		_options = (BoosterPackPurchaseWindowOptions)options;

		Data.BoosterPackItemData item = Items.instance.GetBoosterPackItem(_options.itemId);
		NameText.text = item.name;
		DescriptionText.text = item.description;
		CostText.text = "COST " + item.cost;
		CoinsText.text = "COINS " + SceneController.instance.specialCoinCount;
	}

	/// <summary>
	/// Closes before using the pack, since a refused drop shows this window again with new options.
	/// </summary>
	void _Purchase(bool withAd)
	{
		// The local copy keeps the id and callback even if the drop replaces _options.
		BoosterPackPurchaseWindowOptions options = _options;
		if (SceneController.instance.PurchaseBoosterPack(options.itemId, withAd))
		{
			Close();
			SceneController.instance.DropBoosterPacks(options.itemId, options.OnSuccess);
		}
	}
}
