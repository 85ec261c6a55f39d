// Stand-in for the Unity engine: MonoBehaviour (messages, coroutines, Invoke) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool _awoken, _started, _onEnabled;

		internal override void Activated()
		{
			if (!_awoken)
			{
				_awoken = true;
				PlayerLoop.Behaviours.Add(this);
				PlayerLoop.Unstarted.Add(this);
				Send("Awake");
			}
			if (_enabled && !_onEnabled && !_destroyed && _gameObject.activeInHierarchy)
			{
				_onEnabled = true;
				Send("OnEnable");
			}
		}

		internal override void Deactivated()
		{
			StopAllCoroutines();
			Disable();
		}

		void Disable()
		{
			if (!_onEnabled) return;
			_onEnabled = false;
			Send("OnDisable");
		}

		internal override void EnabledChanged()
		{
			if (!_enabled) Disable();
			else if (_awoken && _gameObject.activeInHierarchy) Activated();
		}

		internal override void Destroying()
		{
			if (_awoken) Send("OnDestroy");
			StopAllCoroutines();
			CancelInvoke();
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (Methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return Methods[(type, name)] = m;
		}

		internal void Send(string name)
		{
			MethodInfo m = Method(GetType(), name);
			if (m == null) return;
			object result;
			try { result = m.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); return; }
			// Any message returning an IEnumerator becomes a coroutine here, Update included;
			// Unity runs only certain messages such as Start that way and reports an error for a
			// coroutine Update.
			if (result is IEnumerator routine) StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			PlayerLoop.Coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in PlayerLoop.Coroutines)
				if (c.owner == this && c.routine == routine) c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in PlayerLoop.Coroutines)
				if (c.owner == this) c.done = true;
		}

		/// <summary>
		/// A zero repeatRate here reinvokes every frame and a negative one runs once, while Unity
		/// runs a zero rate once and throws for a negative one.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);

		void AddInvoke(string methodName, float time, float rate) =>
			PlayerLoop.Invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, due = Time._time + time, rate = rate });

		public void CancelInvoke() => CancelInvoke(null);

		public void CancelInvoke(string methodName)
		{
			foreach (PlayerLoop.Invocation i in PlayerLoop.Invokes)
				if (i.owner == this && (methodName == null || i.method == methodName)) i.cancelled = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal double until;
		internal int frame;

		internal bool Ready()
		{
			if (frame >= Time.frameCount) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time._time >= until - 1e-6;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case Coroutine inner: return inner.done;
				default: return true;
			}
		}

		internal void Step()
		{
			frame = Time.frameCount;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, owner); more = false; }
			if (!more || done) { done = true; return; }
			wait = routine.Current;
			if (wait is WaitForSeconds w) until = Time._time + w.seconds;
			else if (wait is IEnumerator inner && !(wait is CustomYieldInstruction)) wait = owner.StartCoroutine(inner);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
}
