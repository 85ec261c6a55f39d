// Stand-in for the Unity engine: the player loop the host drives one frame at a time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal bool cancelled;
		}

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> Unstarted = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		static readonly List<(Object obj, double due)> Destroys = new List<(Object, double)>();
		static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();

		public static void Post(Action action) => Posted.Enqueue(action);

		public static void Frame(float deltaTime)
		{
			while (Posted.TryDequeue(out Action action))
				Run(action);
			Time.Advance(deltaTime);
			Input.Derive();

			foreach (MonoBehaviour b in Unstarted.ToArray())
			{
				if (b._destroyed) Unstarted.Remove(b);
				else if (b.isActiveAndEnabled)
				{
					Unstarted.Remove(b);
					b._started = true;
					b.Send("Start");
				}
			}

			Behaviours.RemoveAll(b => b._destroyed);
			// Only Start and Update are sent by this loop; Unity would also send FixedUpdate and
			// LateUpdate, which never run here.
			foreach (MonoBehaviour b in Behaviours.ToArray())
				if (b._started && !b._destroyed && b.isActiveAndEnabled) b.Send("Update");

			foreach (Coroutine c in Coroutines.ToArray())
				if (!c.done && c.Ready()) c.Step();
			Coroutines.RemoveAll(c => c.done);

			foreach (Invocation i in Invokes.ToArray())
				for (int n = 0; n < 100 && !i.cancelled && i.due <= Time._time + 1e-6; n++)
				{
					if (i.rate < 0) i.cancelled = true;
					else i.due = i.rate > 0 ? i.due + i.rate : Time._time + 1e-9;
					i.owner.Send(i.method);
				}
			Invokes.RemoveAll(i => i.cancelled);

			var due = Destroys.FindAll(d => d.due <= Time._time + 1e-6);
			Destroys.RemoveAll(d => d.due <= Time._time + 1e-6);
			foreach (var d in due)
				Run(() => Object.DestroyImmediate(d.obj));
			Objects.RemoveAll(g => g._destroyed);
		}

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void ScheduleDestroy(Object obj, float t) =>
			Destroys.Add((obj, t > 0 ? Time._time + t : double.NegativeInfinity));

		public static void Reset()
		{
			foreach (GameObject go in Objects)
			{
				go._destroyed = true;
				foreach (Component c in go._components) c._destroyed = true;
			}
			Objects.Clear();
			Behaviours.Clear();
			Unstarted.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			Destroys.Clear();
			Posted.Clear();
			Time.Reset();
			Input.Reset();
			Screen.width = 1280;
			Screen.height = 720;
			EventSystems.EventSystem.hostPointerOverUI = false;
			AudioListener.volume = 1f;
			PlayerPrefs.Reload();
		}
	}
}
