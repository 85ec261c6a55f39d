/*
 * Shows one message-log entry by writing the given text and color into its MessageText component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageLogItemCtrl : MonoBehaviour
{
	public Text MessageText;

	public void SetMessage(string message, Color color)
	{
		this.MessageText.text = message;
		this.MessageText.color = color;
	}
}
