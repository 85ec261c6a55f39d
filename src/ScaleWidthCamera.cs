using UnityEngine;

/// <summary>
/// Simple class that handles camera zoom based on givinen width.
/// </summary>
[ExecuteInEditMode]
public class ScaleWidthCamera : MonoBehaviour
{
	public Camera camera;
	public int targetWidth = 640;
	public float pixelsToUnits = 100;

	void Start()
	{
		Refresh();
	}

	void Update()
	{

	}

	/// <summary>
	/// With ExecuteInEditMode this refreshes the camera whenever an inspector value changes in the
	/// editor.
	/// </summary>
	void OnValidate()
	{
		Refresh();
	}

	public void Refresh()
	{
		// Screen height in target pixels at the same aspect. A 1080x1920 screen gives
		// 640/1080*1920 ≈ 1138, so the orthographic size is 1138/100/2 = 5.69.
		int currentHeight = Mathf.RoundToInt((float)targetWidth / Screen.width * Screen.height);
		camera.orthographicSize = currentHeight / pixelsToUnits / 2f;
		camera.transform.localPosition = new Vector3(0, camera.orthographicSize / 2f, -10);
	}
}
