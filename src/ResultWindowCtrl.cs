/*
 * End-of-level result window: SetOptions needs a ResultWindowOptions, since any other options type
 * makes the cast throw. It shows VICTORY or DEFEAT plus the scene's total expense and death count.
 * OK unloads the level, shows the main menu and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultWindowOptions : ClosableWindowOptions {
	public bool victory;
}

public class ResultWindowCtrl : ClosableWindowCtrl
{
	public Text ResultText;
	public Text StatsText;
	public Button OkButton;

	void Awake()
	{
		OkButton.onClick.AddListener(() =>
		{
			SceneController.instance.UnloadLevel();
			UIController.instance.ShowMainMenuWindow();
			Close();
		});
	}

	public override void SetOptions(ClosableWindowOptions options)
	{
		base.SetOptions(options);
		ResultText.text = ((ResultWindowOptions)options).victory ? "VICTORY" : "DEFEAT";
		StatsText.text = "EXPENSE " + SceneController.instance.totalExpense + " DEATHS " + SceneController.instance.deathCount;
	}
}
