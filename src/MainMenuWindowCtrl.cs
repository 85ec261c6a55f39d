/*
 * Main menu window: Play opens the levels window, and each SetOptions call runs PlayBGMIfNotExists
 * on the sound controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuWindowCtrl : ClosableWindowCtrl
{
	public static MainMenuWindowCtrl instance;

	public Button PlayButton;

	void Awake()
	{
		instance = this;
		PlayButton.onClick.AddListener(() => UIController.instance.ShowLevelsWindow());
	}

	public override void SetOptions(ClosableWindowOptions options)
	{
		base.SetOptions(options);
		SoundController.instance.PlayBGMIfNotExists();
	}
}
