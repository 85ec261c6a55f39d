// Stand-in for the Unity engine: Component and Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject._transform;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal virtual void Destroying() { }

		internal override void DestroyNow()
		{
			// A Transform is silently kept here; Unity also refuses to destroy one, but logs an
			// error.
			if (_destroyed || this is Transform) return;
			Deactivated();
			Destroying();
			_destroyed = true;
			_gameObject._components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set { if (_enabled != value) { _enabled = value; EnabledChanged(); } }
		}

		public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;

		internal virtual void EnabledChanged() { }
	}
}
