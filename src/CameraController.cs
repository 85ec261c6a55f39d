/*
 * Pans an orthographic camera sideways when the user drags over colliders on the "RaycastCollider"
 * layer, keeps drifting after release and clamps to two marker transforms; it also reports taps on
 * the ground. Each unpaused frame, when the pointer isn't over UI, UpdateGroundTap runs and then
 * UpdateScenePan. UpdateScenePan refreshes the touch state, starts a pan once the drag passes a
 * threshold and moves the camera by the world-space gap between hit points. When no pan is active,
 * the last delta decays as inertia. Every move is followed by ClampCamera and notifies the overlay
 * window and the stage.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// This class controls the camera pan with roots from the old upgrade / combat flow.
/// </summary>
public class CameraController : MonoBehaviour
{
	public class CameraEvent
	{
		public Vector3 point;
	}

	public static CameraController instance;

    public Camera MainCamera = null;
    public EventSystem EventSystem = null;

    public Transform CameraClampLeft = null;
    public Transform CameraClampRight = null;

    public float mouseSensitivity = 1f;

    public UnityAction<CameraEvent> OnTapGround = null;
		
	public UnityAction OnCameraReachedRight = null;

    private Vector3 _lastPosition = Vector3.zero;
    private Vector3 _tapRaycastStartPosition = Vector3.zero;

    private bool _isPanningScene = false;
    private bool _isPanningSceneStarted = false;
    private int _previousTouchCount = 0;
    private bool _touchCountChanged = false;
    private Vector2 _touchPosition = Vector2.zero;
    private bool _canPan = false;
    private Vector3 _previousPanPoint = Vector3.zero;
    private Vector3 _panVelocity = Vector3.zero;
    private bool _groundTapIsUsingUI = false;
    /// <summary>
    /// Returned when the ray hits nothing; a comparison against it detects a miss.
    /// </summary>
    private Vector3 positiveInfinityVector = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (SceneController.instance.isPaused)
        {
			return;
        }
		
		if (!IsUsingUI())
        {
            UpdateGroundTap();
            UpdateScenePan();
        }
		
		if (!_isPanningScene)
        {
            UpdatePanInertia();
        }
	}

	public bool IsUsingUI()
    {
		// Checks both the mouse pointer and the touch with id 0, so either one over UI blocks taps
		// and panning.
		return EventSystem.IsPointerOverGameObject() || EventSystem.IsPointerOverGameObject(0);
    }

    public void UpdateScenePan()
    {
		_RefreshTouchValues();

        // With three or more touches the frame is skipped and the pan state is left as it was.
        if (Input.touchCount > 2)
        {
            return;
        }

        if (_touchCountChanged)
        {
            // A new press, or a change in finger count, records the hit point that the drag
            // threshold is measured from.
            _tapRaycastStartPosition = _TryGetRaycastPosition(_touchPosition);
        }

        if (_canPan)
        {
            Vector3 currentRaycastPosition = _TryGetRaycastPosition(_touchPosition);

            if (_touchCountChanged)
            {
                var changeTouchCountScenePanEvent = new CameraEvent { point = currentRaycastPosition };
                // Resetting the reference point here keeps the first delta after a finger count
                // change from jumping.
                OnChangeTouchCountScenePan(changeTouchCountScenePanEvent);
            }

            // The pan only begins once the hit point has moved 0.2 world units from the press, so
            // small jitters stay taps.
            if (!_isPanningSceneStarted && Vector3.Distance(_tapRaycastStartPosition, currentRaycastPosition) >= 0.2f)
            {
                _isPanningSceneStarted = true;
                _previousPanPoint = currentRaycastPosition;
            }

            if (_isPanningSceneStarted)
            {
                var scenePanEvent = new CameraEvent { point = currentRaycastPosition };
                _isPanningScene = true;
                OnScenePan(scenePanEvent);
            }
        }
        else
        {
            _isPanningScene = false;
            // On release the last delta stays in _panVelocity for UpdatePanInertia to decay.
            if (_isPanningSceneStarted)
            {
                _isPanningSceneStarted = false;
                OnStopScenePan(null);
            }
        }
    }

    private Vector3 _TryGetRaycastPosition(Vector2 touch)
	{
		RaycastHit hit;
		if (_TryGetRaycastHit(touch, out hit))
		{
            return hit.point;
		}
		return positiveInfinityVector;
	}

	private bool _TryGetRaycastHit(Vector2 touch, out RaycastHit hit)
	{
		Ray ray = MainCamera.ScreenPointToRay(touch);
		return Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask("RaycastCollider"));
	}

	private void _RefreshTouchValues()
	{
		_touchCountChanged = false;

		// A held mouse button counts as one touch, and a first touch in the Ended phase counts as
		// zero so the release is seen on that frame.
		int touchCount = 0;
		bool isDesktop = true;
        if (Input.touchCount == 0)
        {
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
			{
				touchCount = 1;
				isDesktop = true;
            }
			else
			{
				touchCount = 0;
            }
        }
        else
        {
            isDesktop = false;
            if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                touchCount = 0;
            }
            else
            {
                touchCount = Input.touchCount;
            }
        }

		// Only a change to a non-zero count is flagged: going from 2 fingers to 1 is flagged, a
		// release is not.
		if (touchCount != _previousTouchCount && touchCount != 0)
		{
			_touchCountChanged = true;
		}

		if (isDesktop)
		{
            _touchPosition = Input.mousePosition;
		}
		else
		{
            _touchPosition = Input.GetTouch(0).position;
		}

		_canPan = touchCount > 0;

		_previousTouchCount = touchCount;
	}

    public void OnChangeTouchCountScenePan(CameraEvent evt)
    {
        _previousPanPoint = evt.point;
    }
    
    public void OnScenePan(CameraEvent evt)
	{
		// The reference point is fixed for the whole drag, so the camera moves until the grabbed
		// point is under the finger again: grabbed at x 4 with the finger now hitting x 3, the
		// camera moves +1 and the same screen point hits x 4 again.
		Vector3 delta = _previousPanPoint - evt.point;
		delta.y = 0f;
        delta.z = 0f;

        // If either point is the no-hit sentinel, the delta is infinite or NaN, and the move is
        // skipped.
        if (Single.IsNaN(delta.x) || Single.IsInfinity(delta.x))
        {
            //camera was jumping
            Debug.LogError("camera jumped!");
            return;
        }

        MainCamera.transform.localPosition += delta;
        _panVelocity = delta;

        ClampCamera();

        if (GameOverlayWindowCtrl.instance != null)
        {
            GameOverlayWindowCtrl.instance.OnUpdateScenePan();
        }
        if (SceneController.instance != null && SceneController.instance.stage != null)
        {
            SceneController.instance.stage.OnUpdateScenePan();
        }
	}

	public void OnStopScenePan(CameraEvent evt)
    {
		
    }

	public void UpdatePanInertia()
	{
		// Drift below 0.05 units snaps to zero; otherwise a Lerp with t = 2·deltaTime removes
		// about 3% per frame at 60 fps (t ≈ 0.033).
		if (_panVelocity.magnitude < 0.05f)
		{
			_panVelocity = Vector3.zero;
		}
		if (_panVelocity != Vector3.zero)
        {
			_panVelocity = Vector3.Lerp(_panVelocity, Vector3.zero, Time.deltaTime * 2f);
            MainCamera.transform.localPosition += _panVelocity;
            ClampCamera();

            if (GameOverlayWindowCtrl.instance != null)
            {
                GameOverlayWindowCtrl.instance.OnUpdateScenePan();
            }
            if (SceneController.instance != null && SceneController.instance.stage != null)
            {
                SceneController.instance.stage.OnUpdateScenePan();
            }
		}
	}

    public void ClampCamera()
    {
        if (SceneController.instance.stage == null)
        {
            return;
        }

        // World units per screen pixel: orthographicSize 5 on a 1000-pixel-high screen gives 0.01.
        float pixelSize = 2f * MainCamera.orthographicSize / Screen.height;

        //LEFT
        Vector3 clampLeftPoint = MainCamera.WorldToScreenPoint(CameraClampLeft.position);
        // If the left marker appears at screen x 50, there are 50 × 0.01 = 0.5 units of empty
        // space, and the camera moves that far along its right axis.
        if (clampLeftPoint.x > 0)
        {
            //move back left
            float offset = clampLeftPoint.x * pixelSize;
            Vector3 clampLeftOffset = new Vector3(offset, 0, 0);

            //transform into camera space
            clampLeftOffset = MainCamera.transform.TransformVector(clampLeftOffset);
            // Only X is kept, so clamping never changes the camera's height or depth.
            clampLeftOffset.z = clampLeftOffset.y = 0;

            MainCamera.transform.localPosition += clampLeftOffset;
        }

        //RIGHT
        Vector3 clampRightPoint = MainCamera.WorldToScreenPoint(CameraClampRight.position);
        if (clampRightPoint.x < Screen.width)
        {
            //move back right
            float rightOffset = (clampRightPoint.x - Screen.width) * pixelSize;
            Vector3 clampRightOffset = new Vector3(rightOffset, 0, 0);

            //transform into camera space
            clampRightOffset = MainCamera.transform.TransformVector(clampRightOffset);
            clampRightOffset.z = clampRightOffset.y = 0;

            MainCamera.transform.localPosition += clampRightOffset;

			if (OnCameraReachedRight != null)
			{
				OnCameraReachedRight();
			}
        }
    }

	//manual clamp for 'fit to screen' large scene items
    public void ClampLeft()
    {
        Vector3 cameraPos = MainCamera.transform.localPosition;
        cameraPos.x = 0;

        MainCamera.transform.localPosition = cameraPos;
    }

	public void UpdateGroundTap()
	{
		// Because this runs before UpdateScenePan, the flags and _touchPosition are still from the
		// previous frame, so the release that ends a drag is not taken as a tap.
		if (_isPanningScene)
		{
			return;
		}
		if (_isPanningSceneStarted)
		{
			return;
		}
		if (!Input.GetMouseButtonUp(0))
		{
			return;
		}

		Vector3 currentRaycastPosition = _TryGetRaycastPosition(_touchPosition);
		// A release over nothing on the raycast layer raises no event.
		if (currentRaycastPosition != positiveInfinityVector)
		{
			var evt = new CameraEvent { point = currentRaycastPosition };
            if (OnTapGround != null)
            {
                OnTapGround(evt);
            }
        }
    }

    /// <summary>
    /// A new level starts at local X 0 with no drift carried over.
    /// </summary>
    public void OnLevelLoaded()
    {
        ClampLeft();
        _panVelocity = Vector3.zero;
    }
}
