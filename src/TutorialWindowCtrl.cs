/*
 * Tutorial window: SetOptions reads the itemId from TutorialWindowOptions, fetches that tutorial
 * item from Items and shows its description; OK just closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindowOptions : ClosableWindowOptions {
	public int itemId;
}

public class TutorialWindowCtrl : ClosableWindowCtrl
{
	public Text DescriptionText;
	public Button OkButton;

	void Awake()
	{
		OkButton.onClick.AddListener(Close);
	}

	public override void SetOptions(ClosableWindowOptions options)
	{
		base.SetOptions(options);
		DescriptionText.text = Items.instance.GetTutorialItem(((TutorialWindowOptions)options).itemId).description;
	}
}
