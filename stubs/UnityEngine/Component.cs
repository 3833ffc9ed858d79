// Stand-in for Unity: Component, Behaviour and MonoBehaviour (coroutines and Invoke are run by Engine).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		[NonSerialized] internal bool engineStarted;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }
		public Light light { get { return go.light; } }
		public GUIText guiText { get { return go.guiText; } }

		// Called by the engine once, on the component's first frame live (before Start).
		internal virtual void OnEngineStart() { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		/// <summary>
		/// Setting this only stores the flag; unlike Unity, no OnEnable or OnDisable message
		/// follows.
		/// </summary>
		public virtual bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMessage(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, r => r.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, r => r.root == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, r => true); }

		/// <summary>
		/// When the name matches no script method, the Invoke is skipped silently when due, whereas
		/// Unity logs an error for it.
		/// </summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
