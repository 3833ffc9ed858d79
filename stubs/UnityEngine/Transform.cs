// Stand-in for Unity: Transform, local and world pose in a parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal void SetLocal(Vector3 p, Quaternion r, Vector3 s) { _localPosition = p; _localRotation = r; _localScale = s; Engine.Moves++; }
		internal void AttachTo(Transform parent)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			Engine.Changes++;
			if (parent != null) parent.children.Add(this);
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// The world pose stays as it is, as in Unity.
				Vector3 p = position;
				Quaternion r = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				AttachTo(value);
				// Only position and rotation are kept here: Unity's parent setter also adjusts
				// localScale to keep the world scale, which this code leaves as it was.
				position = p;
				rotation = r;
				if (!wasActive && gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
			}
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in current.children) if (!c.destroyed && c.name == part) { next = c; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}
		public Transform FindChild(string name) { return Find(name); }
		public bool IsChildOf(Transform parent) { return this == parent || (_parent != null && _parent.IsChildOf(parent)); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; Engine.Moves++; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; Engine.Moves++; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; Engine.Moves++; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This multiplies the scales component by component and ignores rotations. Unity takes
		/// lossyScale from the world matrix, so the two differ when a rotated parent has
		/// non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// Right and up are read-only here, while Unity's can be set.
		/// </summary>
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(v.x / _localScale.x, v.y / _localScale.y, v.z / _localScale.z);
		}

		// In the object's own space, as Unity's default.
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulerAngles) { localRotation = _localRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }
	}
}
