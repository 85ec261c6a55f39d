// Stand-in for the Unity engine: Transform (hierarchy and TRS), RectTransform, Space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Vector3 localScale { set => _localScale = value; }
		public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Transform parent => _parent;
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			// Nothing here stops a transform from being parented under itself or one of its
			// descendants; Unity refuses such a parent.
			if (ReferenceEquals(parent, _parent)) return;
			bool was = _gameObject.activeInHierarchy;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			Attach(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				_localScale = parent == null ? s : Divide(s, parent.lossyScale);
			}
			if (was != _gameObject.activeInHierarchy) _gameObject.Propagate(!was);
		}

		internal void Attach(Transform parent)
		{
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(System.Math.Clamp(index, 0, _parent._children.Count), this);
		}

		internal static Transform Walk(Transform t, string[] parts, int i)
		{
			if (i == parts.Length) return t;
			foreach (Transform c in t._children)
			{
				if (c._gameObject._name != parts[i] || !c._gameObject._activeSelf) continue;
				Transform found = Walk(c, parts, i + 1);
				if (found != null) return found;
			}
			return null;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			p = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(_localRotation) * (p - _localPosition), _localScale);
		}

		public Vector3 TransformVector(Vector3 v)
		{
			v = _localRotation * Vector3.Scale(_localScale, v);
			return _parent == null ? v : _parent.TransformVector(v);
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.World ? translation : TransformDirection(translation);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		internal static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);

		internal RectTransform ToRect()
		{
			if (this is RectTransform r) return r;
			var rt = new RectTransform { _gameObject = _gameObject, _parent = _parent, _localPosition = _localPosition, _localRotation = _localRotation, _localScale = _localScale };
			if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = rt;
			rt._children.AddRange(_children);
			foreach (Transform c in _children) c._parent = rt;
			_gameObject._components[0] = rt;
			_gameObject._transform = rt;
			_destroyed = true;
			return rt;
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 _sizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
	}
}
