// Stand-in for the Unity engine: Object (name, Unity-null, Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		internal string _name;
		internal bool _destroyed;

		public string name
		{
			get => this is Component c ? c._gameObject._name : _name;
			set { if (this is Component c) c._gameObject._name = value; else _name = value; }
		}

		public override int GetHashCode() => _id;
		public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;

		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null) return (a is null || a._destroyed) && (b is null || b._destroyed);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) PlayerLoop.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
		internal virtual void DestroyNow() => _destroyed = true;

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in PlayerLoop.Objects)
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go._components)
					if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
			(T)Clone(original, parent, worldPositionStays);

		static Object Clone(Object original, Transform parent, bool stays)
		{
			GameObject src = original as GameObject ?? ((Component)original)._gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			foreach (var pair in map)
				if (pair.Key is Component c)
				{
					if (c is Behaviour b) ((Behaviour)pair.Value)._enabled = b._enabled;
					CopyFields(c, pair.Value, map, 0);
				}
			copy._name = src._name + "(Clone)";
			Transform t = copy._transform, s = src._transform;
			t.Attach(parent);
			if (parent == null || stays)
			{
				t.position = s.position;
				t.rotation = s.rotation;
				t.localScale = parent == null ? s.lossyScale : Transform.Divide(s.lossyScale, parent.lossyScale);
			}
			if (copy.activeInHierarchy) copy.Propagate(true);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			Transform st = src._transform;
			var go = new GameObject(src._name, (Transform)Activator.CreateInstance(st.GetType(), true));
			go._activeSelf = src._activeSelf;
			go.layer = src.layer;
			Transform t = go._transform;
			t._localPosition = st._localPosition;
			t._localRotation = st._localRotation;
			t._localScale = st._localScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src._components)
			{
				if (c == st) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._gameObject = go;
				go._components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st._children)
				CopyTree(child._gameObject, map)._transform.Attach(t);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type type = src.GetType(); type != null; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType))
						f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static bool Serializable(Type t)
		{
			// Nested arrays and lists pass this check and get copied here; Unity's serializer does
			// not serialize nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			// Any struct counts as copyable here; Unity copies custom struct fields only when the
			// struct is marked Serializable.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
					&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy; Unity's serializer gives a null field of a
			// Serializable class a new default instance instead.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			if (type.IsArray)
			{
				var a = (Array)v;
				Type e = type.GetElementType();
				Array r = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), e, map, depth), i);
				return r;
			}
			if (v is IList list)
			{
				var r = (IList)Activator.CreateInstance(type);
				Type e = type.GetGenericArguments()[0];
				foreach (object x in list) r.Add(CopyValue(x, e, map, depth));
				return r;
			}
			if (type.IsValueType || type == typeof(string)) return v;
			if (depth >= 10) return null;
			Type vt = v.GetType();
			object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
