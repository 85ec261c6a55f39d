/*
 * On wake, builds one numbered button per level from the level button template. Levels up to one
 * past levelWins are clickable, so with 2 wins, levels 1 to 3 are open.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsWindowCtrl : ClosableWindowCtrl
{
	public GameObject LevelButton;
	public GameObject LevelsContainer;
	public Button BackButton;

	void Awake()
	{
		BackButton.onClick.AddListener(Close);

		int count = Items.instance.GetLevelItems().Count;
		for (int level = 1; level <= count; level++)
		{
			// The copy gives each listener its own level number, since a for loop's variable is
			// shared by every closure that captures it.
			int n = level;
			GameObject levelButton = Utils.CreateInstance(LevelButton, LevelsContainer, true);
			levelButton.name = "ButtonLevel" + n;
			levelButton.GetComponentInChildren<Text>().text = "LEVEL " + n;

			Button button = levelButton.GetComponent<Button>();
			button.interactable = n <= SceneController.instance.levelWins + 1;
			button.onClick.AddListener(() => _OnClickLevel(n));
		}
	}

	void _OnClickLevel(int level)
	{
		Close();
		MainMenuWindowCtrl.instance.Close();
		SceneController.instance.LoadLevel(level);
	}
}
