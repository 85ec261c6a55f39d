/*
 * Button that on click asks the scene to open the trench at trenchIndex, then has the overlay hide
 * this trench's button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrenchActionButtonCtrl : MonoBehaviour
{
	public int trenchIndex;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(this.OnClick);
	}

	void OnClick()
	{
		SceneController.instance.OpenTrench(this.trenchIndex);
		GameOverlayWindowCtrl.instance.HideTrenchActionButton(this.trenchIndex);
	}
}
