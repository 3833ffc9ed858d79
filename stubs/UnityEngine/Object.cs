// Stand-in for Unity: the base of every engine object, with Unity's null semantics, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Called on each new component after Instantiate has copied its fields.
		internal virtual void OnCloned(Object original, Func<Object, Object> map) { }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of the object's hierarchy is kept here; Unity keeps only root objects and
			// warns when given a child.
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Clone(go, go.transform.position, go.transform.rotation);
			if (original is Component c)
			{
				var clone = Clone(c.gameObject, c.transform.position, c.transform.rotation);
				return clone.GetComponents<Component>()[c.gameObject.components.IndexOf(c)];
			}
			// An object that is neither a GameObject nor a Component comes back uncloned here,
			// where Unity returns a copy.
			return original;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject go) return Clone(go, position, rotation);
			var made = Instantiate(original);
			if (made is Component c) { c.transform.position = position; c.transform.rotation = rotation; }
			return made;
		}

		// Clones a whole hierarchy; serialized fields are copied, references into the original hierarchy point at the clone's own.
		static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(original, null, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out var m) ? m : o;
			foreach (var pair in map)
			{
				if (!(pair.Key is Component src)) continue;
				var dst = (Component)pair.Value;
				CopyFields(src, dst, remap);
				dst.OnCloned(src, remap);
			}
			Engine.Register(root);
			return root;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, false);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.activeSelfRaw = original.activeSelfRaw;
			map[original] = copy;
			map[original.transform] = copy.transform;
			var t = copy.transform;
			t.SetLocal(original.transform.localPosition, original.transform.localRotation, original.transform.localScale);
			if (parent != null) t.AttachTo(parent);
			foreach (var c in original.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform child in original.transform) CloneTree(child.gameObject, t, map);
			return copy;
		}

		static void CopyFields(Component src, Component dst, Func<Object, Object> remap)
		{
			for (var type = src.GetType(); type != null && type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engineType && !IsSerializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), remap));
				}
			}
		}

		// As the inspector does when a script is added: serialized lists, arrays and [Serializable] classes start empty, not null.
		internal static void InitSerialized(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var t = f.FieldType;
					if (f.GetValue(c) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsNotSerialized || typeof(Object).IsAssignableFrom(t) || t == typeof(string) || !IsSerializable(t) || t.IsValueType) continue;
					f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true));
				}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType);
		}

		static object CopyValue(object value, Func<Object, Object> remap)
		{
			if (value == null) return null;
			if (value is Object o) return remap(o);
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (value is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), remap), i);
				return na;
			}
			if (value is IList list && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in list) nl.Add(CopyValue(item, remap));
				return nl;
			}
			// All fields of a nested serializable class are copied here, private ones included;
			// Unity copies only its serialized fields.
			if (t.IsSerializable && !(value is Delegate))
			{
				var copy = Activator.CreateInstance(t, true);
				for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
					foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(value), remap));
				return copy;
			}
			return value;
		}
	}
}
