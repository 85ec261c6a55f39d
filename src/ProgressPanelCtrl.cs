/*
 * Shows a text label and a horizontal progress bar whose filler width is the clamped fraction
 * times fillerFullWidth.
 */
using UnityEngine;
using TMPro;

public class ProgressPanelCtrl : MonoBehaviour
{
	public RectTransform ProgressFiller;
	public TextMeshProUGUI Text;

	public float fillerFullWidth = 225.0f;

	void Awake ()
	{
		
	}

	public void SetText(string text)
	{
		this.Text.text = text;
	}

	public void SetProgress(float val)
	{
		// Out-of-range values are clamped before scaling: 0.5 gives 112.5 of the default 225, and
		// 1.7 gives the full 225.
		val = Mathf.Clamp (val, 0f, 1.0f);

		float width = this.fillerFullWidth * val;
		Vector2 size = this.ProgressFiller.sizeDelta;
		size.x = width;
		this.ProgressFiller.sizeDelta = size;
	}
}
