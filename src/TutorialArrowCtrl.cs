using UnityEngine;

/// <summary>
/// An arrow in the overlay that follows its target: a UI object by its position, a world object
/// through the camera's screen point.
/// </summary>
public class TutorialArrowCtrl : MonoBehaviour
{
	public static TutorialArrowCtrl instance;

	private GameObject _target;
	private bool _isTargetUI;

	void Awake()
	{
		instance = this;
	}

	public void SetTarget(GameObject target)
	{
		_target = target;
		_isTargetUI = target.GetComponent<RectTransform>() != null || target.GetComponentInParent<ClosableWindowCtrl>() != null;
		Update();
	}

	public void SetAngle(float angle)
	{
		transform.localEulerAngles = new Vector3(0, 0, angle);
	}

	void Update()
	{
		if (_target == null)
			return;

		transform.position = _isTargetUI ? _target.transform.position : Camera.main.WorldToScreenPoint(_target.transform.position);
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
