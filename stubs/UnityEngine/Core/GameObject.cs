// Stand-in for the Unity engine: GameObject (activation, components, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		bool _dying;

		public int layer;

		public GameObject(string name) : this(name, new Transform()) { }

		internal GameObject(string name, Transform transform)
		{
			_name = name;
			_transform = transform;
			transform._gameObject = this;
			_components.Add(transform);
			PlayerLoop.Objects.Add(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) Propagate(!was);
		}

		internal void Propagate(bool active)
		{
			foreach (Component c in _components.ToArray())
			{
				if (active != activeInHierarchy) return;
				if (c._destroyed) continue;
				if (active) c.Activated(); else c.Deactivated();
			}
			foreach (Transform child in _transform._children.ToArray())
				if (child._gameObject._activeSelf && !child._destroyed) child._gameObject.Propagate(active);
		}

		internal override void DestroyNow()
		{
			if (_dying) return;
			_dying = true;
			if (activeInHierarchy)
			{
				_activeSelf = false;
				Propagate(false);
			}
			Kill();
			_transform.Attach(null);
		}

		void Kill()
		{
			_dying = true;
			foreach (Component c in _components.ToArray()) c.Destroying();
			foreach (Transform child in _transform._children.ToArray()) child._gameObject.Kill();
			foreach (Component c in _components) c._destroyed = true;
			_destroyed = true;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) return _transform.ToRect();
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (activeInHierarchy) c.Activated();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
				if (c is T t) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (Component c in _components)
				if (c is T t) l.Add(t);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(l, includeInactive, true);
			return l.Count > 0 ? l[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(l, includeInactive, false);
			return l.ToArray();
		}

		void Collect<T>(List<T> l, bool includeInactive, bool first)
		{
			foreach (Component c in _components)
				if (c is T t) l.Add(t);
			foreach (Transform child in _transform._children)
			{
				if (first && l.Count > 0) return;
				if (includeInactive || child._gameObject._activeSelf) child._gameObject.Collect(l, includeInactive, first);
			}
		}

		/// <summary>
		/// Walks every ancestor, active or not; Unity's default GetComponentInParent skips
		/// components on inactive GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				T c = t._gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string[] parts = (rootOnly ? name.Substring(1) : name).Split('/');
			foreach (GameObject go in PlayerLoop.Objects)
			{
				if (go._destroyed || go._name != parts[0] || (rootOnly && go._transform._parent != null) || !go.activeInHierarchy) continue;
				Transform found = Transform.Walk(go._transform, parts, 1);
				if (found != null) return found._gameObject;
			}
			return null;
		}
	}
}
