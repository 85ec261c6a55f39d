// Stand-in for the Unity engine: Time, Input (set by the host), Screen and SleepTimeout.
namespace UnityEngine
{
	public static class Time
	{
		internal static double _time, _realtime;

		public static float time => (float)_time;
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => (float)_realtime;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			_time += deltaTime;
			_realtime += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			_time = _realtime = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 _mouse;
		static bool _pressed, _wasPressed, _down, _up;
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition => _mouse;
		/// <summary>
		/// Only button 0 is ever reported here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && _pressed;
		public static bool GetMouseButtonDown(int button) => button == 0 && _down;
		public static bool GetMouseButtonUp(int button) => button == 0 && _up;
		public static int touchCount => _touches.Length;
		public static Touch GetTouch(int index) => _touches[index];

		public static void SetMouse(Vector3 position, bool pressed)
		{
			_mouse = position;
			_pressed = pressed;
		}

		public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];

		internal static void Derive()
		{
			_down = _pressed && !_wasPressed;
			_up = !_pressed && _wasPressed;
			_wasPressed = _pressed;
		}

		internal static void Reset()
		{
			_mouse = Vector3.zero;
			_pressed = _wasPressed = _down = _up = false;
			_touches = new Touch[0];
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
