/*
 * Closable tutorial-message window that stores itself in the static instance on Awake; SetOptions
 * needs TutorialMessageWindowOptions and shows their message.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMessageWindowOptions : ClosableWindowOptions {
	public string message;
}

public class TutorialMessageWindowCtrl : ClosableWindowCtrl
{
	public static TutorialMessageWindowCtrl instance;

	public Text MessageText;

	void Awake()
	{
		instance = this;
	}

	public override void SetOptions(ClosableWindowOptions options)
	{
		base.SetOptions(options);
		MessageText.text = ((TutorialMessageWindowOptions)options).message;
	}
}
