/*
 * Pause menu window: SetOptions pauses the scene and labels the sound button with the current
 * state. Resume unpauses and closes. Sound flips SoundController's setting and relabels the
 * button. Quit unpauses, unloads the level and shows the main menu before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseWindowCtrl : ClosableWindowCtrl
{
	public Button ResumeButton;
	public Button SoundButton;
	public Text SoundText;
	public Button QuitButton;

	void Awake()
	{
		ResumeButton.onClick.AddListener(() =>
		{
			SceneController.instance.Pause(false);
			Close();
		});
		SoundButton.onClick.AddListener(() =>
		{
			SoundController.instance.SoundOn(!SoundController.instance.isSoundOn);
			_RefreshSoundText();
		});
		QuitButton.onClick.AddListener(() =>
		{
			SceneController.instance.Pause(false);
			SceneController.instance.UnloadLevel();
			UIController.instance.ShowMainMenuWindow();
			Close();
		});
	}

	public override void SetOptions(ClosableWindowOptions options)
	{
		base.SetOptions(options);
		SceneController.instance.Pause(true);
		_RefreshSoundText();
	}

	void _RefreshSoundText()
	{
		SoundText.text = SoundController.instance.isSoundOn ? "SOUND ON" : "SOUND OFF";
	}
}
