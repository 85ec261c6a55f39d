using UnityEngine;

/// <summary>
/// Main handles controllers creation (UI, Scene), global inits and holds game callbacks (focus, pause etc).
/// </summary>
public class Main : MonoBehaviour
{
	public static Main instance = null;
	private static bool _created;

	void Awake()
	{
		_created = true;
		instance = this;

		// Both are built in Awake so their static instances exist before any Start. LoadConfigs
		// also needs Main.instance to run its coroutine.
		new Items();
		new LocalStore();

		_Init();
	}

	private void _Init()
	{
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void OnDestroy()
	{
	}

	void Start()
	{
		// UI and scene init wait for the config, and they never run if loading fails.
		Items.instance.LoadConfigs(() =>
		{
			UIController.instance.Init();
			SceneController.instance.Init();
		});
	}
}
