// Stand-in for Unity: Resources.Load, answering with prefabs the driver registered by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		/// <summary>Driver: makes Resources.Load(name) return this prefab.</summary>
		public static void Register(string name, Object prefab) => prefabs[name] = prefab;

		public static Object Load(string path) => path != null && prefabs.TryGetValue(path, out var o) ? o : null;
	}
}
