/*
 * Creates window instances from prefabs under the Overlay object and hands each its options.
 * Requests with noQueue set are shown at once; others, including null options, are appended to a
 * list and shown only if the list was empty. A non-null singleton key maps to one stored instance
 * that later requests reactivate instead of instantiating again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.UI;

public class WindowController : MonoBehaviour
{
	public static WindowController instance;

	protected Dictionary<string, GameObject> _singletons = new Dictionary<string, GameObject>();

	public GameObject Overlay;

	protected List<WindowControllerCacheItem> _windows = new List<WindowControllerCacheItem>();

	void Awake()
	{
		instance = this;
	}

	public void ShowWindow(ClosableWindowCtrl windowPrefab, ClosableWindowOptions options)
	{
		if (options == null || !options.noQueue)
		{
			_windows.Add(new WindowControllerCacheItem() { windowPrefab = windowPrefab, options = options });

			// A queued request is shown only when it is the sole list entry; for example, the
			// first of two calls shows, and the second stays stored in the list.
			if (_windows.Count == 1)
			{
				_ShowWindow(windowPrefab, options);
			}

			return;
		}

		_ShowWindow(windowPrefab, options);
	}

	protected GameObject _GetWindowInstance(ClosableWindowCtrl windowPrefab, ClosableWindowOptions options)
	{
		GameObject windowInstance;

		if (options != null && options.singleton != null)
		{
			// An existing key reuses and reactivates the stored object.
			if (_singletons.TryGetValue(options.singleton, out windowInstance))
			{
				windowInstance.SetActive(true);
			}
			else
			{
				windowInstance = Utils.CreateInstance(windowPrefab.gameObject, Overlay, true);
				_singletons[options.singleton] = windowInstance;
			}
		}
		else
		{
			windowInstance = Utils.CreateInstance(windowPrefab.gameObject, Overlay, true);
		}

		return windowInstance;
	}

	protected void _ShowWindow(ClosableWindowCtrl windowPrefab, ClosableWindowOptions options)
	{
		var windowInstance = _GetWindowInstance(windowPrefab, options);
		var windowInstanceCtrl = windowInstance.GetComponent<ClosableWindowCtrl>();
		windowInstanceCtrl.SetOptions(options);
	}

	public class WindowControllerCacheItem
	{
		public ClosableWindowCtrl windowPrefab;
		public ClosableWindowOptions options;
	}
}
