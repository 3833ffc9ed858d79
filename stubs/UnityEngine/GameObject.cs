// Stand-in for Unity: GameObject, a named, tagged holder of components in a hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		internal bool keptOnLoad;
		internal bool prefab;
		internal bool live;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			Attach(new Transform());
			if (register) Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			activeSelfRaw = value;
			Engine.Changes++;
			if (value && activeInHierarchy) Engine.AwakeTree(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Changes++;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			InitSerialized(c);
			Attach(c);
			if (live && activeInHierarchy && !Engine.Loading) Engine.AwakeComponent(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : Component
		{
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform)
			{
				var found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		/// <summary>
		/// A tag no object has gives null here (an empty array below); Unity throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.LiveObjects().Where(g => g.tag == tag).ToArray(); }
		/// <summary>
		/// Only the whole name matches here; Unity also accepts a hierarchy path with slashes.
		/// </summary>
		public static GameObject Find(string name) { return Engine.LiveObjects().FirstOrDefault(g => g.name == name); }

		/// <summary>
		/// Every type but Sphere and Capsule gets a BoxCollider and no MeshFilter is added; Unity
		/// gives Cylinder a CapsuleCollider and Plane and Quad a MeshCollider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			switch (type)
			{
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
				default: go.AddComponent<BoxCollider>(); break;
			}
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}
}
