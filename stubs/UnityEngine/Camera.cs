// Stand-in for Unity: Camera (a perspective projection over the Screen) and Light.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f; // vertical, in degrees
		public float nearClipPlane = 0.3f;

		// The Camera on the live active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

		// Half-height of the view at distance 1 along forward.
		float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		// Pixels from the bottom-left; z is the distance along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Math.Abs(l.z) < 1e-6f ? (l.z < 0 ? -1e-6f : 1e-6f) : l.z;
			float nx = l.x / (z * TanHalf * aspect), ny = l.y / (z * TanHalf);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float z = position.z;
			float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
			float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
			Vector3 l = new Vector3(nx * z * TanHalf * aspect, ny * z * TanHalf, z);
			return transform.position + transform.rotation * l;
		}

		// The ray from the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
